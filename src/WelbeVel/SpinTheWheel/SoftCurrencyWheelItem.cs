/*
 * A wheel slot that adds Amount soft currency to the account singleton. Both its label and its
 * popup show the amount beside the localized name, or beside singleItemName when no LocalisedID is
 * set.
 */
using Archimed.Etttttry;
using IngameDebugConsole;
using UnityEngine;

namespace WelbeVel.SpinTheWheel
{
    public class SoftCurrencyWheelItem : WheelItemBase
    {
        [Header("Money")]
        public int Amount = 50;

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

        /// <summary>
        /// Unlike the base class, the slot label includes the amount, so a change to Amount changes
        /// what the wheel shows.
        /// </summary>
        public override string ItemName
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

        /// <summary>
        /// The amount is added and shown; saving is left to the account.
        /// </summary>
        public override void GetReward()
        {
            // The new balance reaches listeners through AccountChanged. The summary above covers
            // persistence.
            Singleton<Account>.Instance.SoftCurrency += Amount;
            Singleton<Account>.Instance.AccountChanged();
        }
    }
}
