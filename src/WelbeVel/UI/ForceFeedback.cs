/*
 * Makes the device vibrate through Handheld.Vibrate on pointer click, down or up, each gated by
 * its own flag; by default only click vibrates. The enter, exit and interactable callbacks are
 * empty, so they cause no vibration.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace WelbeVel.UI
{
    public class ForceFeedback : ButtonBehaviour
    {
        public bool onClick = true;
        public bool onUp;
        public bool onDown;

        #region Public methods

        public override void OnInteractable(bool value)
        {
        }
        #endregion

        #region Pointer event methods

        public override void OnPointerClick(PointerEventData eventData)
        {
            // With all three flags on, one press and release vibrates three times: on down, on up
            // and on click.
            if (onClick)
            {
                Handheld.Vibrate();
            } 
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (onDown)
            {
                Handheld.Vibrate();
            }
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            if (onUp)
            {
                Handheld.Vibrate();
            }
        }
        #endregion
    }
}
