/*
 * Drives a shop button that sends a purchase request for its product id to the UnityCallSDK
 * singleton and grants the goods locally only when the SDK invokes the callback it was given.
 * Awake first turns legacy integer flags in PlayerPrefs into per-tank "_Stats" entries in
 * SecurePlayerPrefs. It then grants any starter pack still marked pending, seeds the video
 * counters and sets the price label. Every tank purchase ends in MyBuy, which writes an unlocked
 * default ShipStats under "<id>_Stats", saves and refreshes the garage item. visibleBtn reads that
 * same key back and hides the button's parent once the stats say unlocked, so the button stays
 * hidden on every later load.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Garage;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.SpecialOffers.Attempts;
using WelbeVel.IAP.Store;
using WelbeVel.UI;

namespace WelbeVel.IAP.UI
{
	/// <summary>
	/// RequireComponent guarantees that the GetComponent call in Awake finds a UIButton.
	/// </summary>
	[RequireComponent(typeof(UIButton))]
	public class IAPButtonDefault : IAPButton
	{
		/// <summary>
		/// Cached in Awake and used by SetButtonState, so SetButtonState must not run before Awake.
		/// </summary>
		protected UIButton button;
		[Header("IAP Info")]
		public Text PriceText;
		public Text TitleText;
		public Text DescriptionText;
		public Image Image;
        /// <summary>
        /// Holds the tank id of the most recent upgrade request until UpgrdedBuy reads it; a later
        /// upgrade click overwrites it.
        /// </summary>
        string tankName;
		protected override void Awake()
		{
            this.button = base.GetComponent<UIButton>();
            base.Awake();

            // Every press goes through MyOnClick, which picks the SDK call from the product id.
            button.onClick.AddListener(MyOnClick);

            // One unlocked default stats object serves every migrated tank. Each check below maps
            // a legacy flag, where 1 means owned, to the key that visibleBtn and MyBuy use. For
            // example, flag "Tiger" = 1 writes "German_Tiger_Stats", and "USA_M4_ShermanA3" = 1
            // writes "USA_M4_Sherman_Stats". The flags are never cleared, so these writes repeat
            // on every Awake.
            ShipStats statsDefault = CharacterShip.CreateDefaultShipsStats(true);
            statsDefault.Unlocked = true;

            //先解决以前的
            if (PlayerPrefs.GetInt("Tiger") == 1)
            {
                SecurePlayerPrefs.SetString("German_Tiger_Stats", Serialize.SerializeToString.XmlSerializeToString(statsDefault));
            }

            if (PlayerPrefs.GetInt("PanzerIII_Gold") == 1)
            {
                SecurePlayerPrefs.SetString("German_PanzerIII_Gold_Stats", Serialize.SerializeToString.XmlSerializeToString(statsDefault));
            }

            if (PlayerPrefs.GetInt("Gold_T-34-76") == 1)
            {
                SecurePlayerPrefs.SetString("Russian_T34_76_Gold_Stats", Serialize.SerializeToString.XmlSerializeToString(statsDefault));
            }

            if (PlayerPrefs.GetInt("USA_M4_ShermanA3") == 1)
            {
                SecurePlayerPrefs.SetString("USA_M4_Sherman_Stats", Serialize.SerializeToString.XmlSerializeToString(statsDefault));
            }

            if (PlayerPrefs.GetInt("Russian_KV1") == 1)
            {
                SecurePlayerPrefs.SetString("Russian_KV1_Stats", Serialize.SerializeToString.XmlSerializeToString(statsDefault));
            }

            if(PlayerPrefs.GetInt("German_Panther") == 1)
            {
                SecurePlayerPrefs.SetString("German_Panther_Stats", Serialize.SerializeToString.XmlSerializeToString(statsDefault));
            }

            if (PlayerPrefs.GetInt("German_Panther2") == 1)
            {
                SecurePlayerPrefs.SetString("German_Panther2_Stats", Serialize.SerializeToString.XmlSerializeToString(statsDefault));
            }

            if (PlayerPrefs.GetInt("USA_M4_EasyEight_Gold") == 1)
            {
                SecurePlayerPrefs.SetString("USA_M4_EasyEight_Gold_Stats", Serialize.SerializeToString.XmlSerializeToString(statsDefault));
            }

            // Upgrade flags carry an "UPGRADED_" prefix and store default unlocked stats under the
            // stock tank's key, the same value MyBuy writes after a purchase.
            if (PlayerPrefs.GetInt("UPGRADED_German_PanzerIII") == 1)
            {
                SecurePlayerPrefs.SetString("German_PanzerIII_Stats", Serialize.SerializeToString.XmlSerializeToString(statsDefault));
            }

            if (PlayerPrefs.GetInt("UPGRADED_UK_Crocodile") == 1)
            {
                SecurePlayerPrefs.SetString("UK_Crocodile_Stats", Serialize.SerializeToString.XmlSerializeToString(statsDefault));
            }

            if (PlayerPrefs.GetInt("UPGRADED_Russian_T34_76") == 1)
            {
                SecurePlayerPrefs.SetString("Russian_T34_76_Stats", Serialize.SerializeToString.XmlSerializeToString(statsDefault));
            }

            if (PlayerPrefs.GetInt("UPGRADED_USA_M4_EasyEight") == 1)
            {
                SecurePlayerPrefs.SetString("USA_M4_EasyEight_Stats", Serialize.SerializeToString.XmlSerializeToString(statsDefault));
            }

            if (PlayerPrefs.GetInt("UPGRADED_Russian_T34_85") == 1)
            {
                SecurePlayerPrefs.SetString("Russian_T34_85_Stats", Serialize.SerializeToString.XmlSerializeToString(statsDefault));
            }

            if (PlayerPrefs.GetInt("UPGRADED_UK_Cromwel") == 1)
            {
                SecurePlayerPrefs.SetString("UK_Cromwell_Stats", Serialize.SerializeToString.XmlSerializeToString(statsDefault));
            }

            // The pending flag is reset to 0 before the grant, so a later Awake does not hand out
            // the same pack again; the grant method saves the account itself.
            if (PlayerPrefs.GetInt("StarterPack1") == 1)
            {
                PlayerPrefs.SetInt("StarterPack1", 0);
                BuyStarterPack1();
            }

            if (PlayerPrefs.GetInt("StarterPack2") == 1)
            {
                PlayerPrefs.SetInt("StarterPack2", 0);
                BuyStarterPack2();
            }

            if (PlayerPrefs.GetInt("StarterPack3") == 1)
            {
                PlayerPrefs.SetInt("StarterPack3", 0);
                BuyStarterPack3();
            }

            // A missing key reads as 0, so on first run the counters are seeded with 2 and 3. A
            // counter that is later set to 0 would be seeded again here.
            if (PlayerPrefs.GetInt("startpackage2")==0)
            {
                PlayerPrefs.SetInt("startpackage2",2);
            }

            if (PlayerPrefs.GetInt("startpackage3")== 0)
            {
                PlayerPrefs.SetInt("startpackage3",3);
            }


            // Spin pack buttons show a video label instead of a price. Packs 2 and 3 embed the
            // stored view count, which is 2 and 3 on first run.
            if (ProductId== "IAPSpinPack1")
            {
                PriceText.text = "观看视频获得";
            }
            else if(ProductId == "IAPSpinPack2")
            {
                PriceText.text = "观看视频\n"+PlayerPrefs.GetInt("startpackage2",2)+"次获得";
            }
            else if(ProductId == "IAPSpinPack3")
            {
                PriceText.text = "观看视频\n" + PlayerPrefs.GetInt("startpackage3",3) + "次获得";
            }


            // Runs last, so a tank that is already unlocked, including one just migrated above,
            // hides its button's parent at once.
            visibleBtn();
        }

        /// <summary>
        /// Picks the SDK method by product id. Tank and pack requests pass a callback (Buy,
        /// UpgrdedBuy or a starter pack grant), and the reward is applied only when the SDK invokes
        /// it. The diamond ids pass no callback here.
        /// </summary>
        public void MyOnClick()
        {
            // An offer button names its offer and buys the offer's product.
            string productId = IAPProduct ? IAPProduct.ID : ProductId;
            switch (productId)
            {
                case "Hardcurrency1":
                    SingleData<UnityCallSDK>.Instance.Diamon_OnceFun();
                    break;
                case "Hardcurrency2":
                    SingleData<UnityCallSDK>.Instance.BuyVipPackage();
                    break;
                case "Hardcurrency3":
                    SingleData<UnityCallSDK>.Instance.BuyDiamon_2();
                    break;
                case "Hardcurrency4":
                    SingleData<UnityCallSDK>.Instance.BuyDiamon_4();
                    break;
                case "Hardcurrency5":
                    SingleData<UnityCallSDK>.Instance.BuyDiamon_6();
                    break;
                case "Hardcurrency6":
                    SingleData<UnityCallSDK>.Instance.BuyDiamon_10();
                    break;
                // The inner switch reads this.ProductId, not the offer ID chosen above, so for an
                // offer button the two can differ. Ids in this list that have no inner case only
                // log.
                case "German_PanzerIII_Gold":
                case "USA_M24_Chaffee":
                case "German_PanzerIII":
                case "Russian_T34_76":
                case "USA_M4_EasyEight":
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
                    Debug.Log("ProductId = "+ProductId);
                    productId = this.ProductId;
                    string text = productId;
                    switch (text)
                    {
                        case "German_PanzerIII_Gold":
                            {
                                // Buy hands an empty string to MyBuy, which falls back to
                                // ProductId, so this stores "German_PanzerIII_Gold_Stats".
                                SingleData<UnityCallSDK>.Instance.BuyTank_BaoIII(new Action(Buy));
                                break;
                            }
                        case "USA_M4_EasyEight_Gold":
                            {
                                SingleData<UnityCallSDK>.Instance.BuyTank_GoldM4(new Action(Buy));
                                break;
                            }
                        case "Russian_T34_76_Gold":
                            {
                                SingleData<UnityCallSDK>.Instance.BuyTank_Gold_T3476(new Action(Buy));
                                break;
                            }
                        case "USA_M4_Sherman":
                            {
                                SingleData<UnityCallSDK>.Instance.BuyTank_XieErMan_a3(new Action(Buy));
                                break;
                            }
                        case "Russian_KV1":
                            {
                                SingleData<UnityCallSDK>.Instance.BuyTank_KV_1(new Action(Buy));
                                break;
                            }
                        case "German_Panther":
                            {
                                SingleData<UnityCallSDK>.Instance.BuyTank_HeiBao(new Action(Buy));
                                break;
                            }
                        case "German_Panther2":
                            {
                                SingleData<UnityCallSDK>.Instance.BuyTank(new Action(Buy));
                                break;
                            }
                        case "German_Tiger":
                            {
                                SingleData<UnityCallSDK>.Instance.BuyTankTiger(new Action(Buy));
                                break;
                            }
                    }
                    break;
                case "StarterPack1":
                    SingleData<UnityCallSDK>.Instance.Buy_StarterPack1(new Action(BuyStarterPack1));
                    break;
                case "StarterPack2":
                    Debug.Log("StarterPack2");
                    SingleData<UnityCallSDK>.Instance.Buy_StarterPack2(new Action(BuyStarterPack2));
                    break;
                case "StarterPack3":
                    Debug.Log("StarterPack3");
                    SingleData<UnityCallSDK>.Instance.Buy_StarterPack3(new Action(BuyStarterPack3));
                    break;

                // Adds 600 hard currency and unlocks "German_Tiger" directly, with no SDK call and
                // whatever this button's own id is.
                case "Ad":
                    //看广告
                    Singleton<Account>.Instance.HardCurrency += 600;
                    MyBuy("German_Tiger");
                    break;

                // The upgrade target is the tank currently selected in the garage, not this
                // button's id. If no "Shop" garage menu is registered, nothing happens.
                case "FULLYUPGRADED":
                    GarageMenu GarageMenu = (GarageMenu)ItemSelect<GaragePlayer>.GetInstance("Shop");
                    if (GarageMenu != null)
                    {
                        var gpPlayer = GarageMenu.GetProductId();
                        Debug.Log(gpPlayer);
                        productId = gpPlayer;
                        string text2 = productId;
                        switch (text2)
                        {
                            case "German_PanzerIII":
                                {
                                    // Stored before the request because UpgrdedBuy takes no
                                    // argument and reads tankName when the callback fires.
                                    tankName = "German_PanzerIII";
                                    SingleData<UnityCallSDK>.Instance.BuyUPGRADED_German_PanzerIII(new Action(UpgrdedBuy));
                                    break;
                                }
                            case "UK_Crocodile":
                                {
                                    tankName = "UK_Crocodile";
                                    SingleData<UnityCallSDK>.Instance.BuyUPGRADED_UK_Crocodile(new Action(UpgrdedBuy));
                                    break;
                                }
                            case "USA_M4_EasyEight":
                                {
                                    tankName = "USA_M4_EasyEight";
                                    SingleData<UnityCallSDK>.Instance.BuyUPGRADED_USA_M4_EasyEight(new Action(UpgrdedBuy));
                                    break;
                                }
                            case "Russian_T34_76":
                                {
                                    tankName = "Russian_T34_76";
                                    SingleData<UnityCallSDK>.Instance.BuyUPGRADED_Russian_T34_76(new Action(UpgrdedBuy));
                                    break;
                                }
                            case "Russian_T34_85":
                                {
                                    tankName = "Russian_T34_85";
                                    SingleData<UnityCallSDK>.Instance.BuyUPGRADED_Russian_T34_85(new Action(UpgrdedBuy));
                                    break;
                                }
                            case "UK_Cromwell":
                                {
                                    tankName = "UK_Cromwell";
                                    SingleData<UnityCallSDK>.Instance.BuyUPGRADED_UK_Cromwel(new Action(UpgrdedBuy));
                                    break;
                                }
                        }
                    }
                    
                    break;
            }

        }

        /// <summary>
        /// Callback for upgrade purchases. It unlocks the tank recorded in tankName, for example
        /// writing "UK_Crocodile_Stats", not this button's own key.
        /// </summary>
        public void UpgrdedBuy()
        {
            MyBuy(tankName);
        }

        /// <summary>
        /// Adds fixed amounts and then saves. Pack 1 gives 25 hard currency, 2500 soft currency, 5
        /// Repair and 10 Flamethrower, and packs 2 and 3 give 50/5000/10/20 and 100/10000/25/50. It
        /// is reached from the SDK callback or from Awake when a pending flag is found.
        /// </summary>
        public void BuyStarterPack1()
        {
            Singleton<Account>.Instance.HardCurrency += (int)25;
            Singleton<Account>.Instance.SoftCurrency += (int)2500;
            Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Repair] = Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Repair] + 5;
            Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Flamethrower] = Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Flamethrower] + 10;
            // Listeners are told about the new totals first, and then the account is persisted.
            Singleton<Account>.Instance.AccountChanged();
            Singleton<Account>.Instance.Save();
        }

        public void BuyStarterPack2()
        {
            Singleton<Account>.Instance.HardCurrency += (int)50;
            Singleton<Account>.Instance.SoftCurrency += (int)5000;
            Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Repair] = Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Repair] + 10;
            Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Flamethrower] = Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Flamethrower] + 20;
            Singleton<Account>.Instance.AccountChanged();
            Singleton<Account>.Instance.Save();
        }

        public void BuyStarterPack3()
        {
            Singleton<Account>.Instance.HardCurrency += (int)100;
            Singleton<Account>.Instance.SoftCurrency += (int)10000;
            Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Repair] = Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Repair] + 25;
            Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Flamethrower] = Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Flamethrower] + 50;
            Singleton<Account>.Instance.AccountChanged();
            Singleton<Account>.Instance.Save();
        }

        /// <summary>
        /// Takes no parameters so it can be wrapped in an Action for the SDK. The empty string
        /// makes MyBuy use this button's ProductId.
        /// </summary>
        public void Buy()
        {
            MyBuy(string.Empty);
        }

        /// <summary>
        /// Unlocks tank tempStr by writing fresh default unlocked stats under
        /// "&lt;tempStr&gt;_Stats", replacing any stats stored there before, and then marks the
        /// matching garage item as purchased.
        /// </summary>
        private void MyBuy(string tempStr)
        {
            if (string.IsNullOrEmpty(tempStr))
            {
                tempStr = this.ProductId;
            }

            GarageMenu GarageMenu = (GarageMenu)ItemSelect<GaragePlayer>.GetInstance("Shop");

            ShipStats shipStats = CharacterShip.CreateDefaultShipsStats(true);
            shipStats.Unlocked = true;

            Debug.Log("tempStr = " + tempStr + " +++++++shipStats.XmlSerializeToString()" + Serialize.SerializeToString.XmlSerializeToString(shipStats));
            SecurePlayerPrefs.SetString(tempStr + "_Stats", Serialize.SerializeToString.XmlSerializeToString(shipStats));
            ZPlayerPrefs.Save();


            if (GarageMenu != null)
            {
                Debug.Log("tempStr = " + tempStr);
                // FindIndex returns -1 when no garage item has this ShipID; then only the stored
                // stats change and the garage list is left alone.
                int index = GarageMenu.Items.FindIndex((GaragePlayer x) => x.ShipID == tempStr);
                if (index != -1)
                {
                    GarageMenu.ItemPurchased(index);
                    GarageMenu.Items[index].ShipStatsChanged();
                }
            }
            // Checks only this button's own ProductId key. After an upgrade or the Ad case the key
            // just written belongs to another tank, so this button may stay visible.
            visibleBtn();
		}

        /// <summary>
        /// Hides the parent object when the stored stats for ProductId say Unlocked. If
        /// deserialization yields null, for example when no entry exists, visibility is left
        /// unchanged.
        /// </summary>
        private void visibleBtn()
        {
            ShipStats shipStats = Serialize.SerializeToString.XmlDeserializeFromString<ShipStats>(SecurePlayerPrefs.GetString(ProductId + "_Stats", string.Empty));

            if (shipStats != null)
            {
                this.transform.parent.gameObject.SetActive(!shipStats.Unlocked);
            }
        }

        /// <summary>
        /// Each time the button is enabled, a bound IAPProduct resets interactivity to whether it
        /// is still unpurchased.
        /// </summary>
        protected override void OnEnable()
		{
            base.OnEnable();

            if (IAPProduct != null)
            {
                SetButtonState(!IAPProduct.IsPurchased);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        /// <summary>
        /// An empty id skips SetButtonInfo, so no labels are filled for it.
        /// </summary>
        public override void SetProduct(String id)
        {
            base.SetProduct(id);
            if (id != string.Empty)
            {
                SetButtonInfo();
            }
        }

        public override void SetProduct(IAPProduct product)
        {
            base.SetProduct(product);
            if (product != null)
            {
                SetButtonInfo();
            }
        }

        /// <summary>
        /// Empty hook called after a product is set; subclasses can override it to fill the text
        /// fields.
        /// </summary>
        protected virtual void SetButtonInfo()
        {
        }

		/// <summary>
		/// Called after a purchase. A purchased product passes false and disables the button.
		/// </summary>
		public override void ProductPurchase()
		{
			if (IAPProduct != null)
			{
				SetButtonState(!IAPProduct.IsPurchased);
			}
		}

		/// <summary>
		/// DisableObject also deactivates the GameObject, which stops it from getting OnEnable
		/// until something reactivates it. DisableInteractable only turns off interaction, and any
		/// other state changes nothing.
		/// </summary>
		public override void SetButtonState(bool value)
		{
			switch (ProductPurchaseState)
			{
			case ButtonState.DisableObject:

                button.Interactable = value;
                this.gameObject.SetActive(value);

				break;
			case ButtonState.DisableInteractable:
				
                button.Interactable = value;
				
                break;
			}
		}
	}

}
