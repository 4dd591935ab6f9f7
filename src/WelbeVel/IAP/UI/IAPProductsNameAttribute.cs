/*
 * Unity property attribute that carries the Type exposed by ProductType; the parameterless
 * constructor uses IAPProduct, and subclasses may set productType themselves.
 */
using System;
using UnityEngine;
using WelbeVel.IAP.SpecialOffers;
using WelbeVel.IAP.Products;

namespace WelbeVel.IAP.UI
{
	public class IAPProductsNameAttribute : PropertyAttribute
	{
		protected Type productType;

		public virtual Type ProductType
		{
			get { return this.productType; }
		}

		public IAPProductsNameAttribute()
		{
			this.productType = typeof(IAPProduct);
		}

		public IAPProductsNameAttribute(Type customType)
		{
			this.productType = customType;
		}
	}
}
