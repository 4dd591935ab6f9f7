/*
 * Pairs an unpurchased product with its index in a slot's ProductIds list.
 */
namespace WelbeVel.IAP.SpecialOffers {

    using WelbeVel.IAP.Products;

    public class ProductOrderInfo {

        public int Index;
        public string ProductId;
        public IAPProduct IAPProduct;
    }
}
