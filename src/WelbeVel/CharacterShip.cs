using System;
using WelbeVel.Garage;

namespace WelbeVel
{
    public static class CharacterShip
    {
        /// <summary>
        /// Stats of a ship never upgraded: every slot at level 0.
        /// </summary>
        public static ShipStats CreateDefaultShipsStats(bool unlocked)
        {
            ShipStats stats = new ShipStats();
            stats.Unlocked = unlocked;
            foreach (UpgradeSlotType slot in Enum.GetValues(typeof(UpgradeSlotType)))
            {
                stats.Upgrades.Add(new UpgradeSlotInfo { Level = 0, SlotType = slot });
            }
            return stats;
        }
    }
}
