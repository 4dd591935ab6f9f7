namespace WelbeVel.IAP.Products
{
    /// <summary>
    /// Anything the store lists by id: the products and the special offers.
    /// </summary>
    public interface IProduct
    {
        string ID { get; }
    }
}
