namespace WelbeVel.IAP.SpecialOffers
{
    /// <summary>
    /// How an offer slot picks the next of its products.
    /// </summary>
    public enum ProductOrder
    {
        InOrder,
        Random
    }
}
