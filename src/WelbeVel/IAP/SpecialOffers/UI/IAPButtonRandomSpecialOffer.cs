namespace WelbeVel.IAP.SpecialOffers.UI {
    using UnityEngine;
    using UnityEngine.UI;
    using WelbeVel.IAP.UI;
    /// <summary>
    /// Variant of the current-offer button whose overrides repeat the base class behaviour.
    /// </summary>
    [IAPProductMenu(typeof(SpecialOfferBase), true)]
    public class IAPButtonRandomSpecialOffer : IAPButtonCurrentSpecialOffer {

        protected override void Awake() {
            base.Awake();

        }


        protected override void SetSpecialOffer() {
            if (specialOfferBase != null) {
                specialOfferBase.OnNewOffer += SetButtonInformation;
                SetButtonInformation(specialOfferBase, specialOfferBase.IsSpecialOffer);
            }
            else
                SpecialOfferGameObject.SetActive(false);
        }

        protected override void OnDisable() {
            // base.OnDisable has already removed this handler; removing a delegate that is not
            // subscribed does nothing.
            base.OnDisable();
            if (specialOfferBase != null)
                specialOfferBase.OnNewOffer -= SetButtonInformation;
        }
    }
}
