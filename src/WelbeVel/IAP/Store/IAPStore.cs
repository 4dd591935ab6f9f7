using System;
using UnityEngine;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.SpecialOffers;
using WelbeVel.IAP.UI;

namespace WelbeVel.IAP.Store
{
    /// <summary>
    /// The store of the scene: holds the catalogue, starts its special offers and runs them every
    /// frame, and passes the SDK's answer for a catalogue product to the product, its buttons and,
    /// for a purchase, the OnPurchaseProduct listeners.
    /// </summary>
    public class IAPStore : Singleton<IAPStore>
    {
        public IAPInfo IAPInfo = new IAPInfo();

        public event Action<IAPProduct> OnPurchaseProduct;

        /// <summary>
        /// In Awake, so that the offers have the catalogue before any offer button reads them.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            foreach (SpecialOfferBase offer in IAPInfo.SpecialOffers)
            {
                offer.IAPInfo = IAPInfo;
                offer.Initialize();
            }
        }

        protected void Update()
        {
            foreach (SpecialOfferBase offer in IAPInfo.SpecialOffers)
            {
                offer.Update();
            }
        }

        /// <summary>
        /// An answer of the SDK (UnityCallSDK.SDKCallU3D) by its own id: the catalogue product of
        /// the scene's store whose GlobalPlatformId is that id, if any, is purchased.
        /// </summary>
        public static void PlatformProductPurchased(string platformId)
        {
            IAPStore store = FindObjectOfType<IAPStore>();
            IAPProduct product = store ? store.IAPInfo.Products.Find(p => p && p.GlobalPlatformId == platformId) : null;
            if (product)
            {
                store.ProductPurchased(product.ID);
            }
        }

        /// <summary>
        /// The payment or the ad for productId went through: the product is granted and marked owned;
        /// a purchase (an id the SDK sells, availability "0", as UnityCallSDK buys) is announced.
        /// </summary>
        public void ProductPurchased(string productId)
        {
            IAPProduct product = IAPInfo.GetIAPProduct(productId);
            product.OnProductPurchase();
            foreach (IAPButton button in FindObjectsOfType<IAPButton>())
            {
                if (button.IAPProduct == product)
                {
                    button.ProductPurchase();
                }
            }
            if (OnPurchaseProduct != null && UnityCallSDK.U3dCallSDKReturnString(product.GlobalPlatformId)[0] == "0")
            {
                OnPurchaseProduct(product);
            }
        }
    }
}
