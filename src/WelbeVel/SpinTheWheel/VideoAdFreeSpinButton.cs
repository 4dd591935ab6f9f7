/*
 * Adds one spin to the linked wheel after a button press. The press does not add the spin
 * directly; it hands AddSpinNum to Cloth as a callback, and the count rises only when that
 * callback runs.
 */
using Archimed.Etttttry;
using IngameDebugConsole;
using UnityEngine;
using WelbeVel.UI;

namespace WelbeVel.SpinTheWheel
{
    [RequireComponent(typeof(UIButton))]
    public class VideoAdFreeSpinButton : MonoBehaviour
    {
        public SpinTheWheelBase SpinTheWheelObject;

        protected UIButton button;

        protected virtual void Awake()
        {
            button = GetComponent<UIButton>();
            button.onClick.AddListener(OnClick);
        }

        protected virtual void OnClick()
        {
            SingleData<UnityCallSDK>.Instance.Cloth(AddSpinNum);
        }

        public void AddSpinNum()
        {
            // This goes through the SpinCount setter, so badges update and the wheel state is
            // saved.
            SpinTheWheelObject.SpinCount++;
        }

    }
}
