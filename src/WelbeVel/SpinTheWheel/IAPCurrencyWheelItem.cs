/*
 * A wheel slot that grants hard currency whose size comes from SetValue. The value is divided by
 * 100, scaled by Modifier and kept between 1 and a cap. GetReward adds the amount to the account
 * singleton and raises AccountChanged.
 */
using Archimed.Etttttry;
using IngameDebugConsole;
using UnityEngine;

namespace WelbeVel.SpinTheWheel
{
    public class IAPCurrencyWheelItem : WheelItemBase
    {
        [Header("Money")]
        public int Amount = 50;
        public float Modifier = 1f;
        /// <summary>
        /// A cap of -1 means unset. The first SetValue replaces it with 25 times Modifier.
        /// </summary>
        public float MaxAmount = -1f;

        public override string PopupMessage
        {
            get
            {
                if (!string.IsNullOrEmpty(LocalisedID))
                {
                    return Amount + " " + I2.Loc.ScriptLocalization.Get(LocalisedID);
                }
                else
                {
                    return Amount + " " + singleItemName;
                }
            }
        }

        public override string ItemName
        {
            get
            {
                return Amount + " x";
            }
        }

        public override void GetReward()
        {
            Singleton<Account>.Instance.HardCurrency += Amount;
            Singleton<Account>.Instance.AccountChanged();
        }

        public override void SetValue(float value)
        {
            if(MaxAmount == -1f)
            {
                // The derived cap is written back into MaxAmount. Later changes to Modifier
                // therefore no longer move it.
                MaxAmount = 25f * Modifier;
            }
            // For example, value 500 with Modifier 2 gives 500*2/100 = 10, which lies inside [1,
            // 50], so Amount is 10. A value of 20 would give 0.4 and be clamped up to 1.
            Amount = Mathf.RoundToInt(Mathf.Clamp(value * Modifier / 100, 1, MaxAmount));
        }
    }
}
