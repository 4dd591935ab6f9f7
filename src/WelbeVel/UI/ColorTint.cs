/*
 * Tints a button's Graphic in response to the pointer and state callbacks inherited from
 * ButtonBehaviour, fading to one of the configured colors with a DOTween color tween. Each tween
 * uses fadeDuration, easetype and SetUpdate(true), so it runs on unscaled time and still plays
 * when Time.timeScale is zero. The resting color comes from GetNormalColor, which picks
 * SelectedColor while the owning UIButton reports Selected, so click, release and exit return to a
 * color that accounts for selection.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace WelbeVel.UI
{
    public class ColorTint : ButtonBehaviour
    {
        #region Public fields
        public Color normalColor = Color.white;
        public Color highlightedColor = Color.white;
        public Color pressedColor = Color.gray;
        public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Color SelectedColor = Color.gray;
        public float fadeDuration = 0.1f;
        public Ease easetype = Ease.Linear;
        #endregion

        #region Public methods
        public  override void OnInteractable(bool value)
        {
            if (Graphic == null)
            {
                return;
            }
            // Disabling fades to disabledColor; enabling again fades to the resting color instead
            // of normalColor, so a selected button gets its selected tint back.
            Graphic.DOColor(!value ?  disabledColor :GetNormalColor(), fadeDuration).SetEase(easetype).SetUpdate(true);
        }
        /// <summary>
        /// Reads UIButton without a null check, so UIButton must be assigned before any callback
        /// that reaches this method.
        /// </summary>
        protected  Color GetNormalColor()
        {
            if (UIButton.Selected)
            {
                return SelectedColor;
            }
            return normalColor;
        }
        #endregion

        #region Pointer event methods

        public override void OnSelected()
        {
            if (Graphic == null)
            {
                return;
            }
            // A non-interactable button keeps the disabled tint set by OnInteractable; every
            // pointer handler below returns early for the same reason.
            if (UIButton.Interactable == false)
            {
                return;
            }
            Graphic.DOColor(GetNormalColor(), fadeDuration).SetEase(easetype).SetUpdate(true);
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            if (Graphic == null)
            {
                return;
            }
            if (UIButton.Interactable == false)
            {
                return;
            }

            Graphic.DOColor(GetNormalColor(), fadeDuration).SetEase(easetype).SetUpdate(true);
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (Graphic == null)
            {
                return;
            }
            if (UIButton.Interactable == false)
            {
                return;
            }

            // SetDown and SetUp do not check Graphic for null, so code calling them directly must
            // make sure Graphic is set.
            SetDown();
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            if (Graphic == null)
            {
                return;
            }
            if (UIButton.Interactable == false)
            {
                return;
            }
            // Highlight ignores selection; leaving the button goes back through UnpressedState to
            // the selection-aware resting color.
            Graphic.DOColor(highlightedColor, fadeDuration).SetEase(easetype).SetUpdate(true);
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            if (Graphic == null)
            {
                return;
            }

            if (UIButton.Interactable == false)
            {
                return;
            }
            UnpressedState();
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            if (Graphic == null)
            {
                return;
            }
            if (UIButton.Interactable == false)
            {
                return;
            }
            SetUp();
        }
        #endregion

        #region States

        public void SetDown()
        {
            Graphic.DOColor(pressedColor, fadeDuration).SetEase(easetype).SetUpdate(true);
        }

        public void SetUp()
        {
            Graphic.DOColor(GetNormalColor(), fadeDuration).SetEase(easetype).SetUpdate(true);
        }

        /// <summary>
        /// PressedState fades like SetDown and UnpressedState fades like SetUp, for code that
        /// drives the visual state without pointer events.
        /// </summary>
        public void PressedState()
        {
            SetDown();
        }

        public void UnpressedState()
        {
            Graphic.DOColor(GetNormalColor(), fadeDuration).SetEase(easetype).SetUpdate(true);
        }

        #endregion

    }
}
