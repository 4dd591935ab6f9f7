/*
 * Shows a purchase confirmation box whenever IAPStore reports a purchase and clears the account's
 * CanShowAd flag; Start subscribes the handler to the store event.
 */
using System;
using I2.Loc;
using UnityEngine;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.Store;
using WelbeVel.UI;

namespace WelbeVel.IAP.UI
{
	public class IAPMessage : MonoBehaviour
	{
		protected void Start()
		{
			Singleton<IAPStore>.Instance.OnPurchaseProduct += ProductPurchase;
		}

		protected void ProductPurchase(IAPProduct product)
		{
			// This value is non-empty, so it becomes the title and the localized title lookup
			// below is not reached.
			string productDescription = "IAP Product";
			// Description of item that was bought.
			if (MenuManager.Instance != null)
			{
				string purchaseText = ScriptLocalization.Get("Messages/Purchase Success Text");
				// Falls back to fixed English text when the localization lookup returns nothing.
				if (String.IsNullOrEmpty(purchaseText))
				{
					purchaseText = "Successfully purchased product ";
				}

                string titleText = productDescription != string.Empty ? productDescription : ScriptLocalization.Get("Messages/Purchase Title");
                MenuManager.Instance.MessageBox(purchaseText, titleText, MessageType.Okay, null, null);
            }

			//是否已广告了
			Singleton<Account>.Instance.CanShowAd = false;
		}

		/// <summary>
		/// Shows errorMessage under an "IAP Error" title, and does nothing when no MenuManager
		/// exists.
		/// </summary>
		protected void FailPurchaseProduct(string errorMessage, IAPProduct product)
		{
			if (MenuManager.Instance != null)
			{
				MenuManager.Instance.MessageBox(errorMessage, "IAP Error", MessageType.Okay, null, null);
			}
		}
	}

}
