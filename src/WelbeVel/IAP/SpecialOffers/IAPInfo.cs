using System;
using System.Collections.Generic;
using WelbeVel.IAP.Products;

namespace WelbeVel.IAP.SpecialOffers
{
    /// <summary>
    /// The store's catalogue, filled in the inspector: its products and special offers by id.
    /// </summary>
    [Serializable]
    public class IAPInfo
    {
        public List<IAPProduct> Products = new List<IAPProduct>();
        public List<SpecialOfferBase> SpecialOffers = new List<SpecialOfferBase>();

        /// <summary>
        /// Null when no product has that id.
        /// </summary>
        public IAPProduct GetIAPProduct(string id)
        {
            return Products.Find(p => p.ID == id);
        }

        public SpecialOfferBase GetSpecialOffer(string id)
        {
            return SpecialOffers.Find(o => o.ID == id);
        }
    }
}
