using System;
using DG.Tweening;
using UnityEngine;
using WelbeVel.UI;

namespace WelbeVel.SpinTheWheel
{
    /// <summary>
    /// The wheel screen: the spin button turns the wheel to a slot picked by the slots' weights,
    /// then the slot's prize is granted, shown in the popup and the spin is used.
    /// </summary>
    public class DailySpin : SpinTheWheelBase
    {
        // Turned about z; slot i is under the pointer at i times the slot angle.
        [Header("Wheel")]
        public Transform Wheel;
        public UIButton SpinButton;
        public float SpinDuration = 4f;
        public int FullTurns = 5;
        public float MidPointDuration = 0.5f;

        [Header("Effects")]
        public GameObject SpinEffect;
        public TextShakeEffect TextShakeEffect;

        [Header("IAP")]
        public int IAPspinBuyAmount = 1;

        public Action SpinWheelComplete;
        public Action<DailySpin> OnSpinComplete;

        protected bool _spinning;
        protected float _wheelAngle;

        public int CurrentItem { get; protected set; }

        protected float SlotAngle
        {
            get
            {
                return 360f / WheelItems.Length;
            }
        }

        protected override void Awake()
        {
            if (SpinButton)
            {
                SpinButton.onClick.AddListener(SpinWheel);
            }
            base.Awake();
        }

        /// <summary>
        /// Opening the wheel gives the daily free spin when it is due.
        /// </summary>
        protected virtual void OnEnable()
        {
            OnSpinChanged += UpdateSpinButton;
            TryToAddFreeDailySpin();
            UpdateSpinButton();
        }

        protected virtual void OnDisable()
        {
            OnSpinChanged -= UpdateSpinButton;
        }

        /// <summary>
        /// Does nothing while the wheel turns, with no spin left or when no slot has a weight. The
        /// slot is the pending one if a spin was not claimed; it lands at a random point of the slot.
        /// </summary>
        public virtual void SpinWheel()
        {
            if (_spinning || SpinCount <= 0)
            {
                return;
            }
            CurrentItem = GetGenerateItem();
            if (CurrentItem < 0)
            {
                return;
            }
            _spinning = true;
            _lastGenerateItem = CurrentItem;
            if (SpinEffect)
            {
                SpinEffect.SetActive(true);
            }
            UpdateSpinButton();

            float end = FullTurns * 360f + (CurrentItem + UnityEngine.Random.Range(-0.4f, 0.4f)) * SlotAngle;
            DOVirtual.Float(_wheelAngle % 360f, end, SpinDuration, SetWheelAngle).SetEase(Ease.OutCubic).SetUpdate(true).OnComplete(() => { _spinning = false; OnSpinWheelComplete(); });
        }

        protected virtual void OnSpinWheelComplete()
        {
            if (SpinEffect)
            {
                SpinEffect.SetActive(false);
            }

            WheelItemBase wheelItem = WheelItems[CurrentItem];
            wheelItem.PlayWinningEffect();
            wheelItem.GetReward();

            if (TextShakeEffect)
            {
                TextShakeEffect.gameObject.SetActive(true);
                TextShakeEffect.SetTextValue(wheelItem.PopupMessage);
            }

            TweenWheelToMidPoint();
            ItemClaimed(CurrentItem);

            if (SpinWheelComplete != null)
                SpinWheelComplete();

            if (OnSpinComplete != null)
                OnSpinComplete(this);

            Save();
            SpinChanged();
        }

        /// <summary>
        /// Settles the wheel on the middle of the current slot.
        /// </summary>
        public void TweenWheelToMidPoint()
        {
            float mid = Mathf.Round((_wheelAngle - CurrentItem * SlotAngle) / 360f) * 360f + CurrentItem * SlotAngle;
            DOVirtual.Float(_wheelAngle, mid, MidPointDuration, SetWheelAngle).SetUpdate(true);
        }

        /// <summary>
        /// doSaveSpin false leaves the spin count to a subclass that keeps its own.
        /// </summary>
        public override void Save(bool doSaveSpin = true)
        {
            base.Save(doSaveSpin);
            if (doSaveSpin)
            {
                SaveSpin();
            }
        }

        public override void Load(bool doLoadSpin = true)
        {
            base.Load(doLoadSpin);
            if (doLoadSpin)
            {
                LoadSpin();
            }
        }

        protected void SetWheelAngle(float angle)
        {
            _wheelAngle = angle;
            Wheel.localEulerAngles = new Vector3(0f, 0f, angle);
        }

        protected void UpdateSpinButton()
        {
            if (SpinButton)
            {
                SpinButton.Interactable = !_spinning && SpinCount > 0;
            }
        }
    }
}
