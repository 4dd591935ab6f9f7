/*
 * Base for every wheel slot. Subclasses supply GetReward and may change the texts or take a
 * scaling value through SetValue. ChancesOfWinning is the slot's weight in the wheel's draw. Awake
 * records the overlay's authored color and hides it, and sets the starting scale.
 * PlayWinningEffect fades the overlay in, scales the item and plays a sound. ResetEffect stops
 * those tweens and animates both back over one second.
 */
using I2.Loc;
using IngameDebugConsole;
using UnityEngine;
using UnityEngine.UI;
using Audio = WelbeVel.Audio;
using DG.Tweening;

namespace WelbeVel.SpinTheWheel
{
    public abstract class WheelItemBase : MonoBehaviour
    {
        [SerializeField]
        [Header("ItemInfo")]
        protected string singleItemName;
        [TermsPopup]
        public string LocalisedID;

        [SerializeField]
        protected string multipleItemNames;
        public Text itemNameText;

        /// <summary>
        /// Weight in the wheel's weighted draw. A slot at 0 is never drawn, and the previous winner
        /// counts as a third.
        /// </summary>
        public uint ChancesOfWinning = 1;

        [Header("Objects")]
        public Image Overlay;
        public float OverlayDuration = 1f;
        public Ease OverlayEase = Ease.Flash;
        [Space]
        public Image WinningItem;
        public Ease scaleEase = Ease.OutBounce;
        public float ScaleDuration = 1f;
        public float StartScale = 1f;
        public float EndScale = 1.2f;
        [Space]
        public AudioClip WinningSound;


        /// <summary>
        /// The authored overlay color and a fully transparent copy are the two ends of the fade.
        /// </summary>
        protected Color overlayColorOn;
        protected Color overlayColorOff;
        /// <summary>
        /// Set only when an Overlay existed in Awake. It gates both reset tweens.
        /// </summary>
        private bool ColorInitalized = false;

        /// <summary>
        /// Slot 0 holds the overlay fade and slot 1 holds the item scale tween.
        /// </summary>
        protected Tweener[] tweeners = new Tweener[2];

        public abstract void GetReward();

        public virtual string PopupMessage
        {
            get
            {
                if (!string.IsNullOrEmpty(LocalisedID))
                {
                    return ScriptLocalization.Get(LocalisedID);
                }
                else
                {
                    return singleItemName;
                }
            }
        }

        public virtual string ItemName
        {
            get
            {
                if (!string.IsNullOrEmpty(LocalisedID))
                {
                    Debug.Log("Return localised text");
                    return ScriptLocalization.Get(LocalisedID);
                }
                else
                {
                    Debug.Log("LocalisedID is: " + LocalisedID);
                    return singleItemName;
                }
            }
        }

        protected virtual void Awake()
        {
            if (Overlay != null)
            {
                overlayColorOn = Overlay.color;

                // Only alpha is zeroed, so fading in restores the authored color exactly.
                overlayColorOff = new Color(Overlay.color.r, Overlay.color.g, Overlay.color.b, 0f);

                Overlay.color = overlayColorOff;

                ColorInitalized = true;
            }

            if (WinningItem != null)
            {
                // The item starts at StartScale, which ResetEffect returns to.
                WinningItem.transform.localScale = Vector3.one * StartScale;
            }
        }

        protected virtual void OnEnable()
        {

        }

        protected virtual void OnDisable()
        {

        }

        /// <summary>
        /// Refreshes the label from ItemName, so subclasses that override ItemName show their own
        /// text.
        /// </summary>
        protected void OnLanguageChanged()
        {
            if (itemNameText != null)
            {
                itemNameText.text = ItemName;
            }
        }

        public virtual void PlayWinningEffect()
        {
            if (Overlay != null)
            {
                // SetUpdate(true) makes the tween ignore time scale, so it plays even while the
                // game is paused.
                tweeners[0] = Overlay.DOColor(overlayColorOn, OverlayDuration).SetEase(OverlayEase).SetUpdate(true);
            }

            if (tweeners[1] != null && WinningItem != null)
            {
                tweeners[1] = WinningItem.transform.DOScale(EndScale, ScaleDuration).SetEase(scaleEase).SetUpdate(true);
            }

            Audio.AudioManager.Instance.PlayOneShot(WinningSound, 1f, Audio.SoundType.UI);
        }

        /// <summary>
        /// Existing tweens are killed first, and new ones then run back to the off color and to
        /// StartScale over a fixed second.
        /// </summary>
        public virtual void ResetEffect()
        {
            foreach (Tweener i in tweeners)
            {
                i.Kill();
            }

            if (Overlay != null && ColorInitalized == true)
            {
                tweeners[0] = Overlay.DOColor(overlayColorOff, 1f).SetUpdate(true);
            }

            // This is gated by the same flag as the overlay, so the scale only resets when an
            // Overlay was present in Awake.
            if (WinningItem != null && ColorInitalized == true)  // sets the coin to small
            {
                tweeners[1] = WinningItem.transform.DOScale(StartScale, 1f).SetUpdate(true);
            }
        }

        /// <summary>
        /// By default the wheel's value is ignored. Currency slots override this to rescale their
        /// amount.
        /// </summary>
        public virtual void SetValue(float value) { }
    }
}
