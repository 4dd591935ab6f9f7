using UnityEngine;
using UnityEngine.EventSystems;

namespace WelbeVel.UI
{
    public class ContinuingRotation : ButtonBehaviour
    {
        #region Public fields
        /// <summary>
        /// Each state's Enable chooses between spinning by Rotation every frame and holding the
        /// fixed Euler angle Rotation.
        /// </summary>
        public RotaionInfo Normal;
        public RotaionInfo Enter;
        public RotaionInfo Pressed;
        public RotaionInfo Disabled;
        public RotaionInfo Selected;
        #endregion

        #region Protected fields
        protected bool _pressed;

        /// <summary>
        /// Gets the normal rotation.
        /// </summary>
        /// <returns> The rotation.</returns>
        protected RotaionInfo GetNormalRotation()
        {
            // Disabled wins over every other state, and Pressed wins over Selected and Normal.
            if (!UIButton.Interactable)
            {
                return Disabled;
            }

            if (UIButton.Selected)
            {
                if (_pressed == true)
                {
                    return Pressed;
                }
                return Selected;
            }
            if (_pressed == true)
            {
                return Pressed;
            }

            return Normal;
        }

        #endregion
        #region Pointer event methods

        /// <summary>
        /// This method is called on pointer click.
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public override void OnPointerClick(PointerEventData eventData)
        {
            _pressed = false;
        }

        /// <summary>
        /// This method is called on pointer down.
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public override void OnPointerDown(PointerEventData eventData)
        {

            _pressed = true;
        }

        /// <summary>
        /// This method is called on pointer enter.
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public override void OnPointerEnter(PointerEventData eventData)
        {
            _pressed = false;

        }

        /// <summary>
        /// This method is called on pointer exit.
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public override void OnPointerExit(PointerEventData eventData)
        {
            _pressed = false;
        }

        /// <summary>
        /// This method is called on pointer up.
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public override void OnPointerUp(PointerEventData eventData)
        {
            _pressed = false;

        }
        #endregion
        public void Update()
        {
            // Runs every frame, so an enabled Rotation of (0,0,2) turns the target 2 degrees per
            // frame and the speed depends on frame rate.
            var r = GetNormalRotation();

            if (Target != null)
            {
                if (r.Enable == true)
                {
                    // Rotate adds to the current rotation; switching to a disabled state snaps to
                    // the absolute angle instead.
                    Target.transform.Rotate(r.Rotation);
                }
                else
                {
                    Target.transform.rotation = Quaternion.Euler(r.Rotation);
                }
            }
        }

        #region subclass

        [System.Serializable]
        public class RotaionInfo
        {
            public bool Enable;
            public Vector3 Rotation;
        }
        #endregion
    }
}
