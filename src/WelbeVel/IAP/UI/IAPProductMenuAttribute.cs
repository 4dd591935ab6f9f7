/*
 * Class-level attribute that pairs a class with a Type and a flag marking it as a special offer;
 * the one-argument constructor leaves SpecialOffer false.
 */
using System;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.Store;

namespace WelbeVel.IAP.UI
{
	[AttributeUsage(AttributeTargets.Class)]
	public class IAPProductMenuAttribute : Attribute
	{
		public readonly Type Type;
		public readonly bool SpecialOffer;

		public IAPProductMenuAttribute(Type type)
		{
			this.Type = type;
		}

		public IAPProductMenuAttribute(Type type, bool specialOffer)
		{
			this.Type = type;
			this.SpecialOffer = specialOffer;
		}
	}
}
