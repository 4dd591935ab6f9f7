using System.Collections.Generic;
using UnityEngine;

namespace WelbeVel.Garage
{
    /// <summary>
    /// The garage: one GaragePlayer per shop tank of the Database, in its order. Showing a ship
    /// the player owns makes it the account's current ship.
    /// </summary>
    public class GarageMenu : ItemSelect<GaragePlayer>
    {
        public GaragePlayer ShopItem;

        protected override void Awake()
        {
            List<global::Database.Tank> tanks = Singleton<global::Database>.Instance.Tanks;
            foreach (global::Database.Tank tank in tanks)
            {
                if (tank.ShopItem)
                {
                    GaragePlayer item = Instantiate(ShopItem, transform);
                    item.name = tank.ID;
                    item.SpawnShip(tank.ID);
                    item.OnShipStatsChanged += ItemChanged;
                    Items.Add(item);
                }
            }
            string currentID = tanks[Singleton<Account>.Instance.CurrentShipIndex].ID;
            _currentItemIndex = Mathf.Max(Items.FindIndex(x => x.ShipID == currentID), 0);
            base.Awake();
        }

        public string GetProductId()
        {
            return CurrentItem.ShipID;
        }

        /// <summary>
        /// Shows the bought ship and makes it the current one; its stats are read again by the
        /// buyer through GaragePlayer.ShipStatsChanged.
        /// </summary>
        public void ItemPurchased(int index)
        {
            CurrentItemIndex = index;
            SetCurrentShip(Items[index]);
        }

        protected override void ItemChanged()
        {
            if (CurrentItem != null && CurrentItem.ShipStats.Unlocked)
            {
                SetCurrentShip(CurrentItem);
            }
            base.ItemChanged();
        }

        protected void SetCurrentShip(GaragePlayer item)
        {
            Singleton<Account>.Instance.CurrentShipIndex = Singleton<global::Database>.Instance.Tanks.FindIndex(x => x.ID == item.ShipID);
        }
    }
}
