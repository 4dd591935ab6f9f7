using UnityEngine;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.SpecialOffers;
using WelbeVel.IAP.Store;

namespace WelbeVel.IAP.UI
{
    /// <summary>
    /// Base of the store buttons: the product of ProductId in the store's catalogue, and what
    /// happens to the button once that product is owned (ProductPurchaseState).
    /// </summary>
    public class IAPButton : MonoBehaviour
    {
        public enum ButtonState
        {
            DisableObject,
            DisableInteractable
        }

        [IAPProductsName]
        [SerializeField]
        protected string _productId = string.Empty;
        public ButtonState ProductPurchaseState;

        protected IAPProduct _iapProduct;
        protected IAPInfo _iapInfo;

        public string ProductId
        {
            get { return _productId; }
            set
            {
                _productId = value;
                _iapProduct = null;
            }
        }

        /// <summary>
        /// Looked up by ProductId when first read, unless a product was set directly.
        /// </summary>
        public IAPProduct IAPProduct
        {
            get
            {
                if (_iapProduct == null && !string.IsNullOrEmpty(_productId))
                {
                    _iapProduct = IAPInfo.GetIAPProduct(_productId);
                }
                return _iapProduct;
            }
            set { _iapProduct = value; }
        }

        /// <summary>
        /// The catalogue of the scene's store, kept once found so that leaving the scene needs no store.
        /// </summary>
        protected IAPInfo IAPInfo
        {
            get
            {
                if (_iapInfo == null)
                {
                    _iapInfo = Singleton<IAPStore>.Instance.IAPInfo;
                }
                return _iapInfo;
            }
        }

        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void SetProduct(string id)
        {
            ProductId = id;
        }

        public virtual void SetProduct(IAPProduct product)
        {
            ProductId = product != null ? product.ID : string.Empty;
            IAPProduct = product;
        }

        /// <summary>
        /// Called by the store once this button's product is bought.
        /// </summary>
        public virtual void ProductPurchase()
        {
            if (IAPProduct)
            {
                SetButtonState(!IAPProduct.IsPurchased);
            }
        }

        /// <summary>
        /// False hides the button when ProductPurchaseState is DisableObject; the buttons with a
        /// UIButton also grey it out.
        /// </summary>
        public virtual void SetButtonState(bool value)
        {
            if (ProductPurchaseState == ButtonState.DisableObject)
            {
                gameObject.SetActive(value);
            }
        }
    }
}
