using System;
using UnityEngine;
using WelbeVel.Serialize;

namespace WelbeVel.Garage
{
    /// <summary>
    /// One ship of the garage: its model, data and the player's saved stats of it.
    /// </summary>
    public class GaragePlayer : MonoBehaviour
    {
        public string ShipID;
        public PlayerShipData PlayerShipData;
        public ShipStats ShipStats;

        /// <summary>
        /// Raised by ShipStatsChanged once the saved stats are read again.
        /// </summary>
        public event Action OnShipStatsChanged;

        protected GameObject _ship;

        public PlayerShipData Data
        {
            get
            {
                return PlayerShipData;
            }
        }

        /// <summary>
        /// Puts the model of the tank id under this object and reads its data and saved stats.
        /// </summary>
        public void SpawnShip(string id)
        {
            ShipID = id;
            GameObject prefab = Singleton<global::Database>.Instance.GetTank(id).Prefab;
            PlayerShipData = (PlayerShipData)prefab.GetComponent<ShipObject>().ShipData;
            _ship = Instantiate(prefab, transform);
            Load();
        }

        /// <summary>
        /// A ship never saved is owned only when it has no price and is not a reward or purchase.
        /// </summary>
        protected void Load()
        {
            ShipStats = SerializeToString.XmlDeserializeFromString<ShipStats>(SecurePlayerPrefs.GetString(ShipID + "_Stats", string.Empty));
            if (ShipStats == null)
            {
                bool free = PlayerShipData.SoftCurrency == 0 && PlayerShipData.HardCurrency == 0 && !PlayerShipData.DailyRewards && !PlayerShipData.IAPOnly;
                ShipStats = CharacterShip.CreateDefaultShipsStats(free);
            }
        }

        public void Save()
        {
            SecurePlayerPrefs.SetString(ShipID + "_Stats", SerializeToString.XmlSerializeToString(ShipStats));
            PlayerPrefs.Save();
        }

        /// <summary>
        /// For stats written to prefs by others (a purchase or a prize).
        /// </summary>
        public void ShipStatsChanged()
        {
            Load();
            if (OnShipStatsChanged != null)
            {
                OnShipStatsChanged();
            }
        }

        /// <summary>
        /// Shows the model's parts of slot for level: the children of the model's child named
        /// after the slot, one per level. A preview shows the parts of a level not bought yet.
        /// </summary>
        public void CreateNewSet(UpgradeSlotType slot, int level, bool preview)
        {
            Transform parts = _ship.transform.Find(slot.ToString());
            if (!parts)
            {
                return;
            }
            for (int i = 0; i < parts.childCount; i++)
            {
                parts.GetChild(i).gameObject.SetActive(i < level);
            }
        }
    }
}
