/*
 * Base for special offers stored as ScriptableObject assets. It holds the offer id, an IAPInfo
 * reference that is not serialized and must be assigned at runtime, and the OnNewOffer event that
 * subclasses raise through CallNewOfferEvent when an offer starts or stops. The IsProductDisabled
 * helpers treat a product as unavailable when IAPInfo has no such product or it is already
 * purchased.
 */
namespace WelbeVel.IAP.SpecialOffers {

    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using WelbeVel.IAP.Products;

    public abstract class SpecialOfferBase : ScriptableObject, IProduct {

        public delegate void OfferEventHandler(SpecialOfferBase specialOffer, bool isSpecialOffer);

        [SerializeField]
        protected string id;

        [NonSerialized]
        public IAPInfo IAPInfo;

        public abstract bool IsSpecialOffer { get; protected set; }

        public string ID {
            get {
                return id;
            }
            set {
                id = value;
            }
        }

        protected event OfferEventHandler onNewOffer;

        public event OfferEventHandler OnNewOffer {
            add { onNewOffer += value; }
            remove { onNewOffer -= value; }
        }

        public abstract void Initialize();

        public abstract IAPProduct GetProduct();

        public virtual void Update() { }

        public IAPProduct GetProduct<T>() where T : IAPProduct {
            // The cast to T throws InvalidCastException if the current product is of another type,
            // but the result is still returned typed as IAPProduct.
            return (T)GetProduct();
        }

        /// <summary>
        /// Returns true for a null or empty list, because the flag is cleared only when at least
        /// one product is available.
        /// </summary>
        protected bool IsProductDisabled(List<string> ProductIds) {
            if (ProductIds == null)
                return true;

            bool allDisabled = true;
            foreach (string productId in ProductIds) {
                if (!IsProductDisabled(productId) && allDisabled)
                    allDisabled = false;
            }
            return allDisabled;
        }

        protected bool IsProductDisabled(string ProductId) {
            // Reads IAPInfo directly, so IAPInfo must be assigned before any availability check.
            IAPProduct product = this.IAPInfo.GetIAPProduct(ProductId);
            if (product == null)
                return true;
            return product.IsPurchased;
        }

        protected void CallNewOfferEvent(SpecialOfferBase specialOffer, bool isSpecialOffer) {
            // With no subscribers, raising the event does nothing.
            if (onNewOffer != null)
                onNewOffer(specialOffer, isSpecialOffer);
        }
    }
}
