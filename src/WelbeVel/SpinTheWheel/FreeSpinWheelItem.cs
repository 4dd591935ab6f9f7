/*
 * Grants extra spins when this slot wins. GetReward picks a count, stores it and passes it to the
 * linked DailySpin through AddFreeSpin. PopupMessage then shows that stored count beside the
 * localized label. Because PopupMessage reads what the last GetReward stored, it shows 0 until a
 * reward has been granted, so call it after GetReward.
 */
using Archimed.Etttttry;
using IngameDebugConsole;
using UnityEngine;
using WelbeVel.Analytics;
using WelbeVel.SpinTheWheel;
using Debug = UnityEngine.Debug;

namespace WelbeVel.SpinTheWheel
{
    public class FreeSpinWheelItem : WheelItemBase
    {
        [Header("Free Spin")]
        public DailySpin SpinTheWheelObject;

        public bool UseRandomAmount = true;
        public int Amount = 3;

        /// <summary>
        /// Spin count chosen by the most recent GetReward. It is 0 until the first call.
        /// </summary>
        private int randomItem;

        /// <summary>
        /// Shows the number of spins the last GetReward granted.
        /// </summary>
        public override string PopupMessage
        {
            get
            {
                if (randomItem > 1)
                {
                    Debug.Log("Daily Spins/Free Spins Reward ====" + I2.Loc.ScriptLocalization.Get("Daily Spins/Free Spins Reward"));
                    return randomItem.ToString() + " " + I2.Loc.ScriptLocalization.Get("Daily Spins/Free Spins Reward");
                }
                else
                {
                    return randomItem.ToString() + " " + I2.Loc.ScriptLocalization.Get("Daily Spins/Free Spins Reward");
                }
            }
        }

        public override string ItemName
        {
            get
            {
                Debug.Log("Daily Spins/Free Spins Reward =" + I2.Loc.ScriptLocalization.Get("Daily Spins/Free Spins Reward"));
                return  I2.Loc.ScriptLocalization.Get("Daily Spins/Free Spins Reward");
            }
        }

        public override void GetReward()
        {
            // With UseRandomAmount, the float Random.Range(1f, Amount) lies in [1, Amount] and is
            // rounded, so Amount 3 yields 1, 2 or 3. Otherwise the count is exactly Amount.
            randomItem = (UseRandomAmount == true) ? Mathf.RoundToInt(UnityEngine.Random.Range(1f, Amount)) : Amount;
            
            if (SpinTheWheelObject != null)
            {
                // Spins are added only when a DailySpin is linked. When none is linked, randomItem
                // is still set, so the popup reports a count that was not granted.
                SpinTheWheelObject.AddFreeSpin(randomItem);
            }
            else
            {
                Debug.LogError("Spin The Wheel Object is NULL");
            }
        }
    }
}
