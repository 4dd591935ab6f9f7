/*
 * Variant whose constructor fixes ProductType to SpecialOfferBase.
 */
using UnityEngine;
using WelbeVel.IAP.SpecialOffers;

namespace WelbeVel.IAP.UI
{
	public class IAPSpecialOfferMenuAttribute : IAPProductsNameAttribute
	{
		public IAPSpecialOfferMenuAttribute()
		{
			this.productType = typeof(SpecialOfferBase);
		}
	}
}
