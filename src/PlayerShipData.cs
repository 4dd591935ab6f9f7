using System;
using UnityEngine;

/// <summary>
/// The data of one player ship: its garage name, prices, rewards and upgrades.
/// </summary>
public class PlayerShipData : ScriptableObject
{
    [Serializable]
    public class UpgradeCurrency
    {
        public int Currency;
        public CurrencyType CurrencyType;
    }

    /// <summary>
    /// One upgrade slot: the price of each step, and the stat the slot gives at level 0 and at
    /// the last level.
    /// </summary>
    [Serializable]
    public class UpgradeInfo
    {
        public UpgradeSlotType UpgradeSlot;
        public UpgradeCurrency[] UpgradeCurrencys = new UpgradeCurrency[0];
        public int BaseValue;
        public int MaxValue;
    }

    public string UIFriendlyName;

    [Header("Price")]
    public int SoftCurrency;
    public int HardCurrency;
    public bool DailyRewards;
    public bool IAPOnly;

    [Header("Rewards")]
    public float RewardMultiplier = 1f;

    [Header("Upgrades")]
    public UpgradeInfo[] UpgradeItems = new UpgradeInfo[0];

    /// <summary>
    /// The stat of slot at level 0 when baseValue is true, else at the last level; 0 when the
    /// ship has no such slot.
    /// </summary>
    public int GetUpgradeLevel(UpgradeSlotType slot, bool baseValue)
    {
        UpgradeInfo info = Array.Find(UpgradeItems, x => x.UpgradeSlot == slot);
        if (info == null)
        {
            return 0;
        }
        return baseValue ? info.BaseValue : info.MaxValue;
    }
}
