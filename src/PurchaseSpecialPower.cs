/*
 * Buys a fixed amount of one special power when its UIButton is clicked, charging Price in the
 * chosen currency through Account. After a successful purchase it adds PowerUpAmount to the
 * account's stock, reports the purchase through UnityCallSDK, then raises AccountChanged and
 * saves. When PurchaseItem returns false, nothing else happens.
 */
using UnityEngine;
using WelbeVel.UI;

using UnityEngine.UI;
using WelbeVel.Analytics;
using WelbeVel.Singleton;
using WelbeVel.Utility;

[RequireComponent(typeof(UIButton))]
public class PurchaseSpecialPower : MonoBehaviour {

	public int PowerUpAmount=1;
	public SpecialType SpecialType;
	public CurrencyType currencyType = CurrencyType.SoftCurrency;
	public int Price;
	public Text PriceText;
	protected UIButton UIButton;

	protected void Awake () 
	{
		this.UIButton = GetComponent<UIButton>();
		// The listener is added once, and the price label is written only here, so it does not
		// follow later changes to Price.
		this.UIButton.onClick.AddListener(OnClick);
		Debug.Log("Price.ConvertToMoney() = "+Price.ConvertToMoney());
		if(PriceText != null)
		{
			PriceText.text = Price.ConvertToMoney();
		}
	}


	protected void OnClick()
	{
		if(Account.Instance.PurchaseItem(Price,currencyType))
		{

			Account.Instance.SpecialPowerAmounts[this.SpecialType] += this.PowerUpAmount;

			// Events are chosen by currency and power. Flamethrower and Torpedo share the
			// Flamethrower event names, Repair has its own, and any other power sends none.
			switch (currencyType)
			{
			    case CurrencyType.HardCurrency:
				    if (SpecialType == SpecialType.Flamethrower || SpecialType == SpecialType.Torpedo)
				    {
					    UnityCallSDK.U3dCallSDKGameProgress("BuyFlamethrowerGold", SpecialType.ToString(), null, null, null);


                            // The key joins the two enum names, so Torpedo with HardCurrency gives
                            // TorpedoHardCurrency. Once it is set to 1, the matching Player event
                            // is no longer sent.
                            if (PlayerPrefs.GetInt(SpecialType.ToString() + currencyType.ToString()) == 0)
                            {
                                PlayerPrefs.SetInt(SpecialType.ToString() + currencyType.ToString(), 1);
                            UnityCallSDK.U3dCallSDKGameProgress("BuyFlamethrowerGoldPlayer", SpecialType.ToString(), null, null, null);
                        }
			        
			    }
			    if(SpecialType == SpecialType.Repair)
                {
					    UnityCallSDK.U3dCallSDKGameProgress("BuyRepairGold", SpecialType.ToString(), null, null, null);
				    if (PlayerPrefs.GetInt(SpecialType.ToString() + currencyType.ToString()) == 0)
                    {
				        PlayerPrefs.SetInt(SpecialType.ToString() + currencyType.ToString(), 1);
                        UnityCallSDK.U3dCallSDKGameProgress("BuyRepairGoldPlayer", SpecialType.ToString(), null, null, null);
                    }
			        
			    }
			    break;
			 case CurrencyType.SoftCurrency:
			        if (SpecialType == SpecialType.Flamethrower || SpecialType == SpecialType.Torpedo)
			        {
					    UnityCallSDK.U3dCallSDKGameProgress("BuyFlamethrowerMoney", SpecialType.ToString(), null, null, null);
				        if (PlayerPrefs.GetInt(SpecialType.ToString() + currencyType.ToString()) == 0)
				        {
					        PlayerPrefs.SetInt(SpecialType.ToString() + currencyType.ToString(), 1);
                            UnityCallSDK.U3dCallSDKGameProgress("BuyFlamethrowerMoneyPlayer", SpecialType.ToString(), null, null, null);

                        }			        
			        }
			        if(SpecialType == SpecialType.Repair)
                    {
					    UnityCallSDK.U3dCallSDKGameProgress("BuyRepairMoney", SpecialType.ToString(), null, null, null);
				        if (PlayerPrefs.GetInt(SpecialType.ToString() + currencyType.ToString()) == 0)
				        {
				            PlayerPrefs.SetInt(SpecialType.ToString() + currencyType.ToString(), 1);
                            UnityCallSDK.U3dCallSDKGameProgress("BuyRepairMoneyPlayer", SpecialType.ToString(), null, null, null);

                        }			        
			        }
			        break;
			}

			// Runs only after a successful purchase, so listeners see the new stock before the
			// account is saved.
			Account.Instance.AccountChanged();
			Account.Instance.Save();	
		}
	}
}
