namespace WelbeVel.IAP.Products
{
    /// <summary>
    /// A store product bought through the SDK, whose answer (UnityCallSDK.SDKCallU3D) grants the
    /// reward itself, so a purchase only marks the product owned. A consumable one (a gem pack) is
    /// never owned and stays buyable.
    /// </summary>
    public class SDKProduct : IAPProduct
    {
        public bool Consumable;

        public override bool IsPurchased
        {
            get { return !Consumable && base.IsPurchased; }
            set { base.IsPurchased = value; }
        }

        protected override void ProductPurchase()
        {
        }
    }
}
