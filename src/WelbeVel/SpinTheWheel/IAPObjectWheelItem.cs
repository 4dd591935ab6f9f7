/*
 * Grants a whole shop product when this slot wins, picked by the ProductId string. GetReward logs
 * an analytics event outside the editor and then branches on the id. Currency ids add fixed hard
 * currency. Vehicle ids go through MyBuy, which marks the vehicle's saved stats as unlocked and
 * then updates the garage menu if it exists. Starter pack ids add both currencies and special
 * powers, then notify and save the account. The display text comes from LocalisedID, or from
 * singleItemName when LocalisedID is empty.
 */
using Archimed.Etttttry;
using IngameDebugConsole;
using UnityEngine;
using WelbeVel.Analytics;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.UI;
using WelbeVel.Garage;

namespace WelbeVel.SpinTheWheel
{
    public class IAPObjectWheelItem : WheelItemBase
    {
        [Header("Object")]
        [IAPProductsName]
        public string ProductId = string.Empty;
        public float Modifier = 1f;

        public IAPProduct IAPProduct { get; protected set; }

        public override string PopupMessage
        {
            get
            {
                if (!string.IsNullOrEmpty(LocalisedID))
                {
                    return I2.Loc.ScriptLocalization.Get(LocalisedID);
                }
                else
                {
                    return singleItemName;
                }
            }
        }

        public override string ItemName
        {
            get
            {
                if (!string.IsNullOrEmpty(LocalisedID))
                {
                    return I2.Loc.ScriptLocalization.Get(LocalisedID);
                }
                else
                {
                    return singleItemName;
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();
        }

        public override void GetReward()
        {
            // The analytics event is sent only in a player build, never from the editor.
            if (!Application.isEditor)
            {
                AnalyticsManager.CreateEvent("IAP used spin", ": Won " + ProductId);
            }
            
            // An id that matches no case grants nothing and reports nothing.
            switch (ProductId)
            {
              // The hard currency branches change only the balance. Unlike the starter packs, they
              // raise no AccountChanged and call no Save.
              case "Hardcurrency1":
                
                Singleton<Account>.Instance.HardCurrency += 50;

                break;
              case "Hardcurrency2":
                
                Singleton<Account>.Instance.HardCurrency += 130;

                break;
              case "Hardcurrency3":
                
                Singleton<Account>.Instance.HardCurrency += 275;
                break;
              case "Hardcurrency4":
                
                Singleton<Account>.Instance.HardCurrency += 430;
                
                break;
              case "Hardcurrency5":

                Singleton<Account>.Instance.HardCurrency += 600;
                
                break;

              case "Hardcurrency6":
                 
                 Singleton<Account>.Instance.HardCurrency += 1300;

                break;


              // All vehicle ids fall through to the single MyBuy call. Each id must equal both the
              // garage item's ShipID and the prefix of the saved stats key, or the unlock is
              // written under a key nothing reads.
              case "USA_M24_Chaffee":
            
              case "German_PanzerIII":
                
              case "Russian_T34_76":
                
              case "USA_M4_EasyEight":
              
              case "German_PanzerIII_Gold":
                
              case "Russian_T34_76_Gold":
              
              case "USA_M4_EasyEight_Gold":

              case "German_PanzerIV":
              
              case "UK_Cromwell":

              case "Russian_T34_85":
                
              case "USA_M4_Sherman":
              
              case "Russian_KV1":
              
              case "German_Panther":
              
              case "German_Panther2":
              
              case "UK_Crocodile":
              
              case "German_Tiger":
                              
                    MyBuy();
                                 
                 break;

              // Each starter pack adds fixed currency and special power counts. It then raises
              // AccountChanged and saves, so the grant is both shown and persisted at once.
              case "StarterPack1":
                
                    Singleton<Account>.Instance.HardCurrency += 25;
                    Singleton<Account>.Instance.SoftCurrency += 2500;

                    Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Airstrike] += 5;
                    Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Repair] += 5;
                    Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Flamethrower] += 10;

                    Singleton<Account>.Instance.AccountChanged();
                    Singleton<Account>.Instance.Save();

                break;

              case "StarterPack2":
                
                    Singleton<Account>.Instance.HardCurrency += 50;
                    Singleton<Account>.Instance.SoftCurrency += 5000;

                    Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Airstrike] += 10;
                    Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Repair] += 10;
                    Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Flamethrower] += 20;

                    Singleton<Account>.Instance.AccountChanged();
                    Singleton<Account>.Instance.Save();

                break;

              case "StarterPack3":
                
                    Singleton<Account>.Instance.HardCurrency += 100;
                    Singleton<Account>.Instance.SoftCurrency += 10000;

                    Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Airstrike] += 25;
                    Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Repair] += 25;
                    Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Flamethrower] += 50;

                    Singleton<Account>.Instance.AccountChanged();
                    Singleton<Account>.Instance.Save();

                break;
                
            }
        }

        /// <summary>
        /// Writes the saved stats (default ones when none are saved) unlocked under
        /// "&lt;ProductId&gt;_Stats" before touching the garage, so the unlock persists even if the
        /// shop menu is absent.
        /// </summary>
        private void MyBuy()

        {
            // The menu is fetched first, but it is used only after the stats have been written. A
            // null result skips the garage update and nothing else.
            GarageMenu garageMenu = (GarageMenu)ItemSelect<GaragePlayer>.GetInstance("Shop");
            {
                // Saved stats are read back from XML. When that yields null, defaults from
                // CreateDefaultShipsStats(true) are used. Any other saved fields are kept as they
                // are, and only Unlocked is set.
                ShipStats defaultShipsStats = WelbeVel.Serialize.SerializeToString.XmlDeserializeFromString<ShipStats>(SecurePlayerPrefs.GetString(ProductId + "_Stats", string.Empty)) ?? CharacterShip.CreateDefaultShipsStats(true);
                defaultShipsStats.Unlocked = true;
                SecurePlayerPrefs.SetString(ProductId + "_Stats", WelbeVel.Serialize.SerializeToString.XmlSerializeToString(defaultShipsStats));
                // The stats are written and then saved straight away, before the garage is
                // touched.
                ZPlayerPrefs.Save();
            }
            if (garageMenu != null)
            {
                // FindIndex gives -1 when no garage item has this ShipID. In that case only the
                // saved stats change.
                int index = garageMenu.Items.FindIndex((GaragePlayer x) => x.ShipID == ProductId);
                if (index != -1)
                {
                    // The menu first records the purchase, and then the item is told its stats
                    // changed. By then the stats were already updated in storage above.
                    garageMenu.ItemPurchased(index);
                    garageMenu.Items[index].ShipStatsChanged();
                }
            }
        }


        /// <summary>
        /// Wheel values are ignored here, so object rewards never scale.
        /// </summary>
        public override void SetValue(float value)
        {
        }
    }
}
