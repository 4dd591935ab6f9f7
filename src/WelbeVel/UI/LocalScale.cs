/*
 * Scales a button's Target transform with DOTween tweens for each pointer and state callback from
 * ButtonBehaviour, on unscaled time through SetUpdate(true). The resting scale comes from
 * GetNormalScale, which returns SelectedScale while the UIButton is selected. A press uses either
 * pressedScale or, when scaleByPercentage is below 1, a per-axis scale worked out from the Rect's
 * size so that both sides shrink by the same number of units. Target, Rect and UIButton must be
 * set before any callback, since only OnSelected checks Graphic and none checks Target.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace WelbeVel.UI
{
	public class LocalScale : ButtonBehaviour
    {
        #region Public fields

        public Vector3 normalScale = Vector3.one;
        public Vector3 highlightedScale = Vector3.one;
        public Vector3 pressedScale = new Vector3(0.9f, 0.9f, 0.9f);
        public Vector3 disabledScale = Vector3.one;
        public Vector3 SelectedScale = new Vector3(0.9f, 0.9f, 0.9f);
        public float scaleByPercentage = 0.95f;

        public float fadeDuration = 0.1f;
        public Ease easetype = Ease.Linear;
   
        /// <summary>
        /// Computed from Rect on first read and cached in ps, so later changes to the Rect's size
        /// or to scaleByPercentage are not picked up.
        /// </summary>
        private Vector3 percentageScale
        {
            get{
                if(ps == Vector3.zero)
                {
                    ps = SetRatio();
                }
                return ps;
            }
        }
        private Vector3 ps = Vector3.zero;
        #endregion

        #region Private methods
        /// <summary>
        /// The shorter side is scaled by scaleByPercentage and the longer by short/long * (1 - p) +
        /// p. Example: Rect 200x100 with p 0.95 gives x 100/200 * 0.05 + 0.95 = 0.975 and y 0.95,
        /// so the width loses 5 units (200 to 195) and the height loses 5 units (100 to 95). Z is
        /// always 1.
        /// </summary>
        private Vector3 SetRatio(){
            float x = Rect.sizeDelta.y;
            Vector2 y = Rect.sizeDelta;
            Vector3 ratioScale = new Vector3();     
			if (x > y.x)
            {
                float key = scaleByPercentage;
                float x2 = Rect.sizeDelta.x;
                Vector2 sizeDelta = Rect.sizeDelta;
                ratioScale = new Vector3(key, x2 / sizeDelta.y * (1f - scaleByPercentage) + scaleByPercentage, 1f);
            }
            else
            {
                float y3 = Rect.sizeDelta.y;
				Vector2 sizeDelta2 = Rect.sizeDelta;
				ratioScale = new Vector3(y3 / sizeDelta2.x * (1f - scaleByPercentage) + scaleByPercentage, scaleByPercentage, 1f);
            }
            return ratioScale;
        }
        #endregion

        protected Vector3 GetNormalScale()
        {
            if (UIButton.Selected)
            {
                return SelectedScale;
            }
            return normalScale;
        }

        public override void OnSelected()
        {
            if (this.Graphic == null)
            {
                return;
            }
            // While not interactable the scale is left alone, so the disabled scale stays.
            if (this.UIButton.Interactable == false)
            {
                return;
            }
            this.Target.DOScale(GetNormalScale(), this.fadeDuration).SetEase(easetype).SetUpdate(true);
        }

        public override void OnInteractable(bool value)
        {
            // Disabling tweens to disabledScale; enabling again tweens to the selection-aware
            // resting scale.
            this.Target.DOScale(!value ? this.disabledScale : GetNormalScale(), this.fadeDuration).SetEase(easetype).SetUpdate(true);
        }

        #region Pointer event methods

        public override void OnPointerClick(PointerEventData eventData)
        {
            if (this.UIButton.Interactable == false)
            {
                return;
            }
            this.Target.DOScale(GetNormalScale(), this.fadeDuration).SetEase(easetype).SetUpdate(true);
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (this.UIButton.Interactable == false)
            {
                return;
            }

            this.SetDown();
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
			if (this.UIButton.Interactable == false)
			{
				return;
			}
            this.Target.DOScale(highlightedScale, this.fadeDuration).SetEase(easetype).SetUpdate(true);
        }

        public override void OnPointerExit(PointerEventData eventData)
        {

            if (this.UIButton.Interactable == false)
            {
                return;
            }

            this.Target.DOScale(GetNormalScale(), this.fadeDuration).SetEase(easetype).SetUpdate(true);
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            if (this.UIButton.Interactable == false)
            {
                return;
            }

            this.SetUp();
        }
        #endregion

        #region SetState

        public void SetDown()
        {
            // A scaleByPercentage of 1 or more switches the press to the fixed pressedScale.
            if(scaleByPercentage < 1f){
                this.Target.DOScale(percentageScale, this.fadeDuration).SetEase(easetype).SetUpdate(true);
            }else{
                this.Target.DOScale(pressedScale, this.fadeDuration).SetEase(easetype).SetUpdate(true);
            }
        }

        public void SetUp()
        {
            this.Target.DOScale(GetNormalScale(), this.fadeDuration).SetEase(easetype).SetUpdate(true);
        }

        /// <summary>
        /// PressedState always uses pressedScale and UnpressedState always uses normalScale,
        /// ignoring both the percentage scale and the selection, unlike SetDown and SetUp.
        /// </summary>
        public void PressedState()
        {
            this.Target.DOScale(pressedScale, this.fadeDuration).SetEase(easetype).SetUpdate(true);
        }

        public void UnpressedState()
        {
            this.Target.DOScale(normalScale, this.fadeDuration).SetEase(easetype).SetUpdate(true);
        }

        #endregion
    }
}
