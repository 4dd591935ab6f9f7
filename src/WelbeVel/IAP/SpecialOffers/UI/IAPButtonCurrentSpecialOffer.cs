/*
 * Store button that shows whatever product a special offer currently offers; the offer is looked
 * up in IAPInfo by the button's ProductId when the button is enabled. It subscribes to the offer's
 * OnNewOffer and applies the current state at once, updating the product, the end time and the
 * visibility of the discount and timer objects. Update redraws the remaining time every frame. The
 * subscription is removed on disable and on destroy.
 */
namespace WelbeVel.IAP.SpecialOffers.UI {
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using WelbeVel.IAP.Products;
    using WelbeVel.IAP.UI;

    [IAPProductMenu(typeof(SpecialOfferBase), true)]
    public class IAPButtonCurrentSpecialOffer : IAPButtonDefault {

        public SpecialOfferBase specialOfferBase {
            get;
            protected set;
        }

        [Header("Special Offer Information")]
        public bool ShowDefaultOffer;

        [Space]
        public Text TimerText;
        public GameObject TimerObject;
        [Space]
        public Text DiscountText;
        public GameObject DiscountGameObject;
        public GameObject SpecialOfferGameObject;

        protected DateTime OfferEndTime;

        protected override void OnEnable() {
            base.OnEnable();
            specialOfferBase = IAPInfo.GetSpecialOffer(ProductId);
            SetSpecialOffer();
        }

         protected override void OnDisable() {
            base.OnDisable();
            if (specialOfferBase != null)
                specialOfferBase.OnNewOffer -= SetButtonInformation;
        }

        protected virtual void SetSpecialOffer() {
            if (specialOfferBase != null) {
                specialOfferBase.OnNewOffer += SetButtonInformation;
                // Applies the current state immediately, because the event fires only on later
                // state changes.
                SetButtonInformation(specialOfferBase, specialOfferBase.IsSpecialOffer);
            }
            else
                SpecialOfferGameObject.SetActive(false);
        }
        
        protected virtual void SetButtonInformation(SpecialOfferBase specialOffer, bool isSpecialOffer) {
            IAPProduct = specialOffer.GetProduct();
            // The cast means the offer must be a DailyOffer; any other SpecialOfferBase throws
            // InvalidCastException here.
            OfferEndTime = ((DailyOffer)specialOffer).GetEndTime();

            // With ShowDefaultOffer the button stays usable with its product, and only the
            // discount and timer objects follow the offer state.
            if (ShowDefaultOffer) {
                if (DiscountGameObject != null)
                    DiscountGameObject.SetActive(isSpecialOffer);
                if (TimerObject != null)
                    TimerObject.SetActive(isSpecialOffer);
            } else {
                if (DiscountGameObject != null)
                    DiscountGameObject.SetActive(true);
                if (TimerObject != null)
                    TimerObject.SetActive(true);

                // Without ShowDefaultOffer the badges stay visible and the button is enabled only
                // during an active offer for an unpurchased product. The UnityEngine.Object bool
                // test is false for null or destroyed objects.
                SetButtonState(isSpecialOffer && IAPProduct && !IAPProduct.IsPurchased);

                if (!isSpecialOffer)
                    return;
            }

            // Reached only with ShowDefaultOffer or during an active offer; without a product the
            // offer visual is hidden.
            if (IAPProduct == null) {
                SpecialOfferGameObject.SetActive(false);
                return;
            }
        }

        protected void Update() {
            if (TimerText != null) {
                TimeSpan span = OfferEndTime.Subtract(DateTime.Now);
                if (span.Ticks < 0)
                    span = new TimeSpan();

                // Only the Hours, Minutes and Seconds components are shown, so whole days are
                // dropped: 1 day 2 h 3 m 4 s displays as 02:03:04.
                TimerText.text = "<size=14>" + I2.Loc.ScriptLocalization.Get("IAP Screen/Special Offer Timer Text") + "</size><color=red> " + String.Format("{0:D2}:", span.Hours) + String.Format("{0:D2}:", span.Minutes) + String.Format("{0:D2}", span.Seconds) + "</color>";
            }
        }

        public override void OnDestroy() {
            base.OnDestroy();
            if (specialOfferBase)
                specialOfferBase.OnNewOffer -= SetButtonInformation;
        }

        public override void SetButtonState(bool value) {
            // DisableObject toggles both interactability and the offer's root object rather than
            // the button's own GameObject; other states change nothing.
            switch (ProductPurchaseState) {
                case IAPButton.ButtonState.DisableObject:
                    button.Interactable = value;
                    if (SpecialOfferGameObject != null)
                        SpecialOfferGameObject.SetActive(value);
                    else
                        Debug.LogWarning("Special Offer GameObject is NULL");
                    break;
                case IAPButton.ButtonState.DisableInteractable:
                    button.Interactable = value;
                    break;
            }
        }
    }
}
