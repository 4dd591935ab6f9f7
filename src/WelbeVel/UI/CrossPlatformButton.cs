/*
 * A Unity UI Button that mirrors its press and release into a CrossPlatformInputManager virtual
 * button keyed by the name of buttonInput, and replaces the built-in transition with a tint
 * applied to every Graphic under targetGraphic. Awake either registers a new virtual button or
 * reuses the one already registered under that name, so buttons sharing a buttonInput drive the
 * same virtual button. Pointer down calls Pressed and SetButtonDown; pointer up calls Released;
 * state changes pick a color from the colors block and cross-fade every cached Graphic to it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using UnityStandardAssets.CrossPlatformInput;

namespace WelbeVel.UI
{
    public class CrossPlatformButton : Button, IPointerDownHandler, IPointerUpHandler
    {
        #region Public fields

        public ButtonInputs buttonInput;
  
        #endregion
        #region Private fields
        private CrossPlatformInputManager.VirtualButton virtualButton;
        private Graphic[] m_graphics;
        #endregion
        /// <summary>
        /// Collected on first read and cached, so graphics added under targetGraphic later are not
        /// tinted. Reading it with no targetGraphic would throw, which is why ColorTween checks
        /// targetGraphic first.
        /// </summary>
        protected Graphic[] Graphics
        {
            get
            {
                if (m_graphics == null)
                {
                    m_graphics = targetGraphic.transform.GetComponentsInChildren<Graphic>();
				}

                return m_graphics;
            }
        }

        #region Lifecycle
        protected override void Awake()
        {
            // The key is buttonInput.ToString(), the enum member's name, and the same string is
            // used for every later lookup.
            if (!CrossPlatformInputManager.ButtonExists(buttonInput.ToString()))
            {
                virtualButton = new CrossPlatformInputManager.VirtualButton(buttonInput.ToString());
                CrossPlatformInputManager.RegisterVirtualButton(virtualButton);
			}
            else
            {
                virtualButton = CrossPlatformInputManager.VirtualButtonReference(buttonInput.ToString());
            }

            base.Awake();
        }
        #endregion
        #region Pointer event methods

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            if (buttonInput != ButtonInputs.None)
            {
                virtualButton.Pressed();
			}
            // SetButtonDown runs whatever buttonInput is, including None, using the same name as
            // the key.
            CrossPlatformInputManager.SetButtonDown(buttonInput.ToString());
        }
        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            if (buttonInput != ButtonInputs.None)
            {
                virtualButton.Released();
            }
        }
        #endregion
        protected override void DoStateTransition(SelectionState state, bool instant)
        {
            Color color;
            switch (state)
            {
                case SelectionState.Normal:
                    color = colors.normalColor;
                    break;
                case SelectionState.Highlighted:
                    color = colors.highlightedColor;
                    break;
                case SelectionState.Pressed:
                    color = colors.pressedColor;
                    break;
                case SelectionState.Disabled:
                    color = colors.disabledColor;
                    break;
                // Any state not listed above falls through to black.
                default:
                    color = Color.black;
                    break;
            }

            if (gameObject.activeInHierarchy)
            {
                // Only the ColorTint transition is handled; any other transition mode throws
                // NotSupportedException while the object is active in the hierarchy.
                switch (transition)
                {
                    case UnityEngine.UI.Selectable.Transition.ColorTint:
                        // colorMultiplier scales every channel, alpha included; a multiplier of 2
                        // turns a 0.4 gray into 0.8.
                        this.ColorTween(color * this.colors.colorMultiplier, instant);
                        break;
                    default:
                        throw new System.NotSupportedException();
                }
            }
        }

        private void ColorTween(Color targetColor, bool instant)
        {
            if (targetGraphic == null)
                return;

            for (int i = 0; i < Graphics.Length; ++i)
            {
                // Instant changes use a duration of zero; ignoreTimeScale and useAlpha are both
                // true, so alpha fades too and the fade is unaffected by timeScale.
                Graphics[i].CrossFadeColor(targetColor, instant ? 0 : colors.fadeDuration, true, true);
            }
        }
    }
}
