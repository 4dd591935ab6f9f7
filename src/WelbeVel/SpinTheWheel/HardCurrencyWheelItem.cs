/*
 * A wheel slot that adds Amount hard currency to the account singleton and then raises
 * AccountChanged so listeners see the new balance. The wheel can rescale Amount through SetValue
 * before the slot is shown or claimed.
 */
using Archimed.Etttttry;
using IngameDebugConsole;
using UnityEngine;

namespace WelbeVel.SpinTheWheel
{
    public class HardCurrencyWheelItem : WheelItemBase
    {
        [Header("Money")]
        public int Amount = 50;
        public float Modifier = 1f;
    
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
            Debug.Log("Singleton<Account>.Instance.HardCurrency = " + Singleton<Account>.Instance.HardCurrency);

            // Only the balance changes and listeners are notified here. Nothing in this method
            // saves the account.
            Singleton<Account>.Instance.HardCurrency += Amount;
            Singleton<Account>.Instance.AccountChanged();
        }

        public override void SetValue(float value)
        {
            // The amount is value times Modifier, rounded to the nearest integer. For example, 40
            // with Modifier 1.5 gives 60.
            Amount = Mathf.RoundToInt(value * Modifier);
        }
    }
}
