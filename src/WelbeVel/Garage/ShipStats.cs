using System;
using System.Collections.Generic;

namespace WelbeVel.Garage
{
    /// <summary>
    /// What the player has of one ship: owned or not, and the level of each upgrade slot. Kept as
    /// XML in SecurePlayerPrefs under "&lt;ShipID&gt;_Stats".
    /// </summary>
    [Serializable]
    public class ShipStats
    {
        public bool Unlocked;
        public List<UpgradeSlotInfo> Upgrades = new List<UpgradeSlotInfo>();
    }
}
