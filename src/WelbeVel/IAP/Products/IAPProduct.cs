/*
 * Defines a store product asset whose purchased flag is kept in PlayerPrefs, plus a small
 * serializable set of localization toggles. When a purchase completes, OnProductPurchase runs the
 * subclass's ProductPurchase and then records the product as purchased. Failed purchases are
 * passed to the overridable FailPurchaseProductEvent. Products that share a non-empty ProductGroup
 * read and write one shared purchased flag, so buying one marks the whole group as bought.
 */
namespace WelbeVel.IAP.Products {
    using IAP;
    using System;
    using UnityEngine;
    using WelbeVel.Analytics;
    using WelbeVel.IAP.UI;
    using WelbeVel.Utils;
#pragma warning disable 618

    [Serializable]
    public class LocalizationSettings {
        public bool UseLocalizedTitel = true;
        public bool UseLocalizedPrice = true;
        public bool UseLocalizedDescription = true;

        public LocalizationSettings() {
        }
    }

    [Serializable]
    public abstract class IAPProduct : ScriptableObject, IProduct {

        #region FIELDS
        [Header("Product")]
        [UnityEngine.SerializeField]
        protected string ProductId;
        // Used for platform independed products.
        [SerializeField]
        protected string productGroup;

        #region PLATFORM ID

        [Header("PlatformID")]
        public string GlobalPlatformId;
        public PlatformId[] platformIds;

        #endregion

        #endregion
        #region PROPERTIES

        /// <summary>
        /// Product id in the Store.
        /// </summary>
        public string ID {
            get {
                return ProductId;
            }
            set {
                this.ProductId = value;
            }
        }
        public string ProductGroup {
            get {
                return productGroup;
            }
            set {
                productGroup = value;
            }
        }

        /// <summary>
        /// Is Product purchased.
        /// </summary>
        public virtual bool IsPurchased {

            get {
                // The key is "IAPProduct_" plus the group when one is set, otherwise plus the
                // product id. A stored 1 means purchased; a missing key or any other value reads
                // as false.
                if (ProductGroup == string.Empty)
                    return PlayerPrefs.GetInt("IAPProduct_" + ProductId, 0) == 1 ? true : false;
                else
                    return PlayerPrefs.GetInt("IAPProduct_" + ProductGroup, 0) == 1 ? true : false;
            }
            set {
                // The setter must pick the same key as the getter, or a purchase would be written
                // where it is never read.
                if (ProductGroup == string.Empty)
                    PlayerPrefs.SetInt("IAPProduct_" + ProductId, value ? 1 : 0);
                else
                    PlayerPrefs.SetInt("IAPProduct_" + ProductGroup, value ? 1 : 0);
            }
        }
        #endregion

        #region METHODS  

        /// <summary>
        /// Give product to player
        /// </summary>
        public void OnProductPurchase() {
            // The subclass grants the product first; if ProductPurchase throws, IsPurchased is not
            // set and the purchase is not recorded.
            this.ProductPurchase();
            IsPurchased = true;
        }

        /// <summary>
        /// If purchase wasn't successed
        /// </summary>
        public void OnFailPurchaseProductEvent(string errorMessage) {
            this.FailPurchaseProductEvent(errorMessage);
        }
        /// <summary>
        /// Initialize Data
        /// </summary>
        public virtual void Initialize() { }

        /// <summary>
        /// Handle purchase of this product.
        /// </summary>
        protected abstract void ProductPurchase();
        /// <summary>
        /// If purchase wasn't successed
        /// </summary>
        protected virtual void FailPurchaseProductEvent(string errorMessage) { }
        #endregion
    }
}
