/*
 * Store button for one fixed product that switches to a special-offer look while any special offer
 * in IAPInfo is offering that same product. On enable it subscribes to every offer's OnNewOffer
 * and checks each one immediately. OnSpecialOffer tracks at most one matching offer in
 * currentSpecialOffer, showing the discount, timer and default price objects and keeping its end
 * time while the match lasts. Update redraws the remaining time, and a purchase or a lost match
 * hides the offer visuals again.
 */
namespace WelbeVel.IAP.SpecialOffers.UI {
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using WelbeVel.IAP.Products;
    using WelbeVel.IAP.UI;


    public class IAPButtonSpecialOffer : IAPButtonDefault {

        #region FIELDS

        [Header("Special Offer Information")]
        public bool ShowDefaultOffer;

        [Space]
        public Text TimerText;
        public GameObject TimerObject;
        [Space]
        public Text DefaultPrice;
        public GameObject DefaultPriceGameObject;
        public Text DiscountText;
        public GameObject DiscountGameObject;

        protected DateTime OfferEndTime;

        /// <summary>
        /// The offer currently matching this button's product; null when none matches, which also
        /// stops the timer in Update.
        /// </summary>
        protected SpecialOfferBase currentSpecialOffer;

        #endregion

        #region METHODS

        public override void SetProduct(string id) {

            // Turns off the state for the previous product before switching to the new one.
            if (IAPProduct != null)
                SetButtonState(false);

            ProductId = id;
            if (id != string.Empty) {
                // Offer visuals are reset on every product change; they reappear only when
                // OnSpecialOffer next finds a match.
                SetSpecialOfferInformation(false);

                if (IAPProduct != null) {
                    SetButtonInfo();
                    SetButtonState(!IAPProduct.IsPurchased && IAPProduct != null);
                }
            }
        }

        public override void SetProduct(IAPProduct product) {

            if (IAPProduct != null)
                SetButtonState(false);

            // product must not be null, because its ID is read before any check.
            ProductId = product.ID;
            IAPProduct = product;
            SetSpecialOfferInformation(false);

            if (IAPProduct != null) {
                SetButtonInfo();
                SetButtonState(!IAPProduct.IsPurchased && IAPProduct != null);
            }
        }

        #endregion

        protected override void SetButtonInfo() {
            base.SetButtonInfo();
        }

        /// <summary>
        /// The tracked offer is checked first, and tracking ends if that offer stopped, lost its
        /// product or moved to a different one. Then any active offer for this button's product
        /// becomes the tracked one, so a later matching offer replaces an earlier one.
        /// </summary>
        protected virtual void OnSpecialOffer(SpecialOfferBase specialOffer, bool isSpecialOffer) {
            IAPProduct iapProduct = specialOffer.GetProduct();
            if (currentSpecialOffer != null && currentSpecialOffer == specialOffer) {
                if (iapProduct == null || !isSpecialOffer || iapProduct != IAPProduct) {
                    SetSpecialOfferInformation(false);
                    SetButtonInfo();
                    currentSpecialOffer = null;
                }
             
            }
            if (isSpecialOffer && iapProduct != null && iapProduct == IAPProduct) {
                currentSpecialOffer = specialOffer;
                // The cast requires the offer to be a DailyOffer.
                OfferEndTime = ((DailyOffer)specialOffer).GetEndTime();
                SetSpecialOfferInformation(true);
            }
        }

        /// <summary>
        /// The discount, timer and default price objects are all shown or hidden together.
        /// </summary>
        protected virtual void SetSpecialOfferInformation(bool isSpecialOffer) {
            if (DiscountGameObject != null)
                DiscountGameObject.SetActive(isSpecialOffer);
            if (TimerObject != null)
                TimerObject.SetActive(isSpecialOffer);
            if (DefaultPriceGameObject != null)
                DefaultPriceGameObject.SetActive(isSpecialOffer);
        }

        public override void ProductPurchase() {
            base.ProductPurchase();
            // Offer visuals are hidden after a purchase, but currentSpecialOffer is not cleared,
            // so the timer keeps updating.
            SetSpecialOfferInformation(false);
        }

        /// <summary>
        /// <value>  value = false, Disable Button. value = true, Enable Button; </value>
        /// </summary>
        public override void SetButtonState(bool value) {
            switch (ProductPurchaseState) {
                // DisableObject hides the whole button GameObject; DisableInteractable only blocks
                // clicks.
                case IAPButton.ButtonState.DisableObject:
                    gameObject.SetActive(value);
                    break;
                case IAPButton.ButtonState.DisableInteractable:
                    button.Interactable = value;
                    break;
            }
        }

        protected override void OnEnable() {
            base.OnEnable();
            if (DiscountGameObject != null)
                DiscountGameObject.SetActive(false);
            // Each subscription made here is removed in OnDisable.
            foreach (SpecialOfferBase offer in IAPInfo.SpecialOffers) {
                offer.OnNewOffer += OnSpecialOffer;
                OnSpecialOffer(offer, offer.IsSpecialOffer);
            }
        }

        protected override void OnDisable() {
            base.OnDisable();
            foreach (SpecialOfferBase offer in IAPInfo.SpecialOffers)
                offer.OnNewOffer -= OnSpecialOffer;
        }

        protected void Update() {
            if (TimerText != null && currentSpecialOffer != null) {
                TimeSpan span = OfferEndTime.Subtract(DateTime.Now);
                if (span.Ticks < 0)
                    span = new TimeSpan();

                // As in the current-offer button, the days component is left out, so offers longer
                // than a day show only hours, minutes and seconds.
                SetTimeText(string.Format("{0:D2}:", span.Hours) + string.Format("{0:D2}:", span.Minutes) + String.Format("{0:D2}", span.Seconds));
            }
        }

        /// <summary>
        /// Override point for formatting or placing the timer text.
        /// </summary>
        protected virtual void SetTimeText(string time) {
            if (TimerText != null)
                TimerText.text =  time;
        }

        public override void OnDestroy() {
            base.OnDestroy();
        }
    }
}
