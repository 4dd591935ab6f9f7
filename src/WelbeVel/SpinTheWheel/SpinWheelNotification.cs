/*
 * Shows the wheel's remaining spin count on a text badge. The text is red-tinted at zero and can
 * hide the badge then. It finds the wheel in the scene if none is assigned, runs the daily
 * free-spin check in Awake and subscribes to OnSpinChanged while enabled. It therefore refreshes
 * on every change and also once each time it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.SpinTheWheel;

namespace WelbeVel.SpinTheWheel
{
    public class SpinWheelNotification : MonoBehaviour
    {

        public Text NotificationText;
        public GameObject NotificationObject;

        public Color NormalColor = Color.white;
        public Color EmptyColor = Color.red;

        public SpinTheWheelBase SpinTheWheelObject;

        public bool HideIfZero = false;

        protected virtual void Awake()
        {
            if (SpinTheWheelObject == null)
            {
                // FindObjectOfType returns null when no wheel exists in the scene, and the calls
                // below then throw.
                SpinTheWheelObject = GameObject.FindObjectOfType<SpinTheWheelBase>();
            }

            // The due daily spin is granted before OnEnable first draws the count, so the badge
            // starts current.
            SpinTheWheelObject.TryToAddFreeDailySpin();
        }

        protected virtual void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable keeps at most one handler per
            // enabled badge.
            SpinTheWheelObject.OnSpinChanged += UpdateNotification;

            UpdateNotification();
        }

        protected virtual void OnDisable()
        {
            SpinTheWheelObject.OnSpinChanged -= UpdateNotification;
        }


        protected virtual void UpdateNotification()
        {
            if (NotificationText != null)
            {
                NotificationText.text = SpinTheWheelObject.SpinCount.ToString();
                // A count of zero or below uses EmptyColor.
                NotificationText.color = (SpinTheWheelObject.SpinCount <= 0) ? EmptyColor : NormalColor;
            }

            // Without HideIfZero the object stays as it is at every count.
            if (NotificationObject != null && HideIfZero)
            {
                NotificationObject.SetActive(SpinTheWheelObject.SpinCount > 0);
            }
        }
    }
}
