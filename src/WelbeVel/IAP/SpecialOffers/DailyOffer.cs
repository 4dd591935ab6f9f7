/*
 * Runs a weekly special offer through a state machine. Each day it picks one configured slot
 * (DailyOfferInfo) whose weekday matches today, waits until that slot's delay has passed, then
 * counts down while showing one not-yet-purchased product from the slot. Per-slot runtime state
 * (DailyOfferData: deadlines as DateTime ticks, a rotation index, start and end dates) is kept as
 * parallel lists by index. That state is saved as XML in SecurePlayerPrefs under keys built from
 * the type name and the offer id, together with the active slot index. Load restores or creates
 * this data and then chooses the starting state, and Update must be called regularly to advance
 * it. State changes raise OnNewOffer so that buttons can refresh.
 */
namespace WelbeVel.IAP.SpecialOffers {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using WelbeVel.IAP.Products;
    using WelbeVel.IAP.UI;
    using WelbeVel.Serialize;
    using WelbeVel.TimeHelper;

    /// <summary>
    /// Designer configuration for one offer slot; its index in Offers matches its DailyOfferData
    /// entry in offersData.
    /// </summary>
    [Serializable]
    public class DailyOfferInfo {

        public DayOfWeek Week;

        public bool CustomTime;

        [DisplayTime(true, true, true)]
        public TimeInfo CountDownTime;

        [DisplayTime(true, true, true)]
        public TimeInfo NextOfferDelay;

        /// <summary>
        /// When true, the EndDay count starts at the slot's first activation (SetDayCount) instead
        /// of when the saved data is first created.
        /// </summary>
        public bool CountDaysAfterActivate = false;
        /// <summary>
        /// StartDay and EndDay are day offsets added to the current time in CreateDailyOffersData.
        /// A negative EndDay means the slot never expires (see CheckEndDay), and StartDay -1 makes
        /// the slot eligible at once.
        /// </summary>
        public int StartDay = -1;
        public int EndDay = -1;

        [Space]
        public ProductOrder ProductOrder;
        [IAPProductsName]
        public List<string> ProductIds;

    }

    [Serializable]
    public class DailyOfferData {

        /// <summary>
        /// Position in the filtered list of unpurchased products, advanced by the InOrder rotation.
        /// Because purchased products drop out of that list, the same position can point to a
        /// different product later.
        /// </summary>
        public int CurrentIndex;
        /// <summary>
        /// Index into the slot's ProductIds list for the product on offer; -1 means none, and
        /// GetProduct then falls back to DefaultProduct.
        /// </summary>
        public int CurrentProduct = -1;
        /// <summary>
        /// Absolute tick deadlines, compared against DateTime.Now.Ticks.
        /// </summary>
        public long CountDownTime;
        public long NextOfferDelay;
        public bool Complete;

        /// <summary>
        /// EndDay 0 means the end date is not fixed yet; SetDayCount fills it in on the first
        /// activation.
        /// </summary>
        public long StartDay;
        public long EndDay;
    }

    public class DailyOffer : SpecialOfferBase {

        protected enum State {
            None,
            FindNextSuitableDaily,
            WaitForDelay,
            ResetDailyTime,
            CountDown,
            WaitADay
        }

        [IAPProductsName]
        public string DefaultProduct;

        [NonSerialized]
        protected bool dataLoaded = false;

        protected int nextProductIndex;
        protected DayOfWeek dailyAvailableWeek;
        protected StateMachine<State> state;

        /// <summary>
        /// True only while the state machine is in CountDown; values passed to the setter are
        /// ignored.
        /// </summary>
        public override bool IsSpecialOffer { get { return state.currentState == State.CountDown; } protected set { } }
        /// <summary>
        /// Offers Information
        /// </summary>
        public List<DailyOfferInfo> Offers = new List<DailyOfferInfo>();
        /// <summary>
        /// Kept parallel to Offers by index; it is replaced by Load or CreateDailyOffersData.
        /// </summary>
        protected List<DailyOfferData> offersData = new List<DailyOfferData>();
        /// <summary>
        /// Index of the active slot in Offers (not a product index); -1 while no slot is active.
        /// </summary>
        protected int currentProductIndex = -1;

        public DailyOffer() {
            // The Begin_ and Update_ methods below are named after the State values that this
            // machine moves between.
            state = new StateMachine<State>(this);
        }

        public override void Initialize() {
            // Loads only once; GetProduct also loads lazily, so whichever runs first triggers the
            // load.
            if (!dataLoaded)
                this.Load();
        }

        public override void Update() {
            state.Update();
        }

        /// <summary>
        /// Chooses the state to resume in after Load. With no slots it only clears the active index
        /// and sets no state. A saved index outside Offers starts a fresh search, and a saved slot
        /// whose countdown deadline has passed is reported to analytics as expired before searching
        /// again. Otherwise the countdown resumes.
        /// </summary>
        protected virtual void InitializeSpecialOffer() {

            DateTime today = DateTime.Now;

            if (Offers == null || Offers.Count == 0) {
                currentProductIndex = -1;
                return;
            }

            if(GetProduct() != null) {
                Debug.Log(" " + this.GetProduct().ID);
            }

            // Guards the offersData and Offers lookups below against a stale saved index.
            if (currentProductIndex < 0 || currentProductIndex >= this.Offers.Count) {
                state.SetState(State.FindNextSuitableDaily, false);
                return;
            }
            DailyOfferInfo offerInfo = this.Offers[currentProductIndex];
            DailyOfferData offerData = this.offersData[currentProductIndex];
            IAPProduct product = GetProduct();

            if (offerData.CountDownTime - today.Ticks <= 0) {
                if(product != null)
                    WelbeVel.Analytics.AnalyticsManager.CreateEvent("Purchases", "Special Offer " + product.ID + " has expired");
                state.SetState(State.FindNextSuitableDaily, false);
            } else {
                state.SetState(State.CountDown, false);
            }
        }

        /// <summary>
        /// With CustomTime, the countdown ends after CountDownTime and the slot may run again after
        /// the countdown plus NextOfferDelay. For example, at 10:00 with a 2 h countdown and a 1 h
        /// delay, CountDownTime is 12:00 and NextOfferDelay is 13:00. Otherwise both are set to
        /// 23:59:59 today, so the offer lasts until the end of the day.
        /// </summary>
        protected virtual void SetOfferTime(int index) {
            DailyOfferInfo offerInfo = this.Offers[index];
            DailyOfferData offerData = this.offersData[index];
            DateTime today = DateTime.Now;
            if (offerInfo.CustomTime) {
                offerData.CountDownTime = today.Add(offerInfo.CountDownTime.GetTimeSpan()).Ticks;
                offerData.NextOfferDelay = today.Add(offerInfo.NextOfferDelay.GetTimeSpan() + offerInfo.CountDownTime.GetTimeSpan()).Ticks;
            } else {
                DateTime endDay = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);
                offerData.CountDownTime = endDay.Ticks;
                offerData.NextOfferDelay = endDay.Ticks;
            }
        }

        /// <summary>
        /// Chooses which product the slot shows, considering only its unpurchased products while
        /// keeping each one's index in ProductIds. A slot with no product ids keeps its previous
        /// choice.
        /// </summary>
        protected virtual void SetNewIAPProduct(int index) {

            DailyOfferInfo offerInfo = this.Offers[index];
            DailyOfferData offerData = this.offersData[index];

            if (offerInfo.ProductIds.Count == 0)
                return;

            List<ProductOrderInfo> tmpProductIds = new List<ProductOrderInfo>();
            for(int i = 0; i < offerInfo.ProductIds.Count; ++i) {
                string id = offerInfo.ProductIds[i];
                IAPProduct product = this.IAPInfo.GetIAPProduct(id);
                if (!product.IsPurchased) {
                    ProductOrderInfo productOrderInfo = new ProductOrderInfo();
                    productOrderInfo.Index = i;
                    productOrderInfo.ProductId = id;
                    productOrderInfo.IAPProduct = product;
                    tmpProductIds.Add(productOrderInfo);
                }
            }

            switch (offerInfo.ProductOrder) {
                case ProductOrder.InOrder:
                    // InOrder moves one step through the unpurchased list. For example, with
                    // unpurchased indices [0,1,2], CurrentIndex 0 and CurrentProduct 2, the new
                    // CurrentIndex is 1 and the product is 1.
                    offerData.CurrentIndex = tmpProductIds.Count != 0 ? (offerData.CurrentIndex + 1) % tmpProductIds.Count : 0;
                    int tmpIndex = tmpProductIds.Count != 0 ? tmpProductIds[offerData.CurrentIndex].Index : -1;
                    // If the step lands on the product shown last time, it moves two further
                    // positions so the same product is not repeated.
                    if (offerData.CurrentProduct == tmpIndex) {
                        offerData.CurrentIndex = (offerData.CurrentIndex + 2) % tmpProductIds.Count;
                        offerData.CurrentProduct = tmpProductIds.Count != 0 ? tmpProductIds[offerData.CurrentIndex].Index : -1;
                    }
                    else
                        offerData.CurrentProduct = tmpIndex;
                    break;
                case ProductOrder.Random:
                    // The integer Random.Range excludes its upper bound, so the pick is always a
                    // valid list position; an empty list gives -1.
                    offerData.CurrentProduct = tmpProductIds.Count != 0 ? tmpProductIds[Mathf.RoundToInt(UnityEngine.Random.Range(0, tmpProductIds.Count))].Index : -1;
                    break;
            }
        }

        /// <summary>
        /// Returns true when the slot has no end date, or its end date is not set yet or still ahead.
        /// </summary>
        protected bool CheckEndDay(int index) {
            if (this.Offers[index].EndDay >= 0) {
                Debug.Log("offersData[index].EndDay =" + offersData[index].EndDay + "          DateTime.Now.Ticks=" + DateTime.Now.Ticks);
                // A stored 0 means a CountDaysAfterActivate slot that has not been activated yet,
                // so it still counts as open.
                return offersData[index].EndDay == 0 || offersData[index].EndDay > DateTime.Now.Ticks;
            }
            return true;
        }

        /// <summary>
        /// Picks the slot to run next. A slot qualifies only if its weekday matches today, it has
        /// at least one existing unpurchased product, it is not Complete, its start date has
        /// passed, and its end date has not. Among these it takes the slot with the smallest
        /// remaining delay, clamped at zero; because the comparison is strict, the earliest slot
        /// wins a tie.
        /// </summary>
        protected virtual void Begin_FindNextSuitableDaily() {
            DateTime today = DateTime.Now;
            bool hasFoundOffer = false;

            long tmp = long.MaxValue;
            int tmpIndex = 0;

            // During the last minute of the day no slot is started, since an offer without custom
            // time would end at 23:59:59 almost at once.
            if (today.Hour == 23 && today.Minute == 59) {
                state.SetState(State.WaitADay, false);
                return;
            }

            for (int i = 0; i < this.Offers.Count; ++i) {

                // If the loaded data list has fewer entries than Offers, the search stops here and
                // the state is left unchanged.
                if (i >= this.offersData.Count) {
                    Debug.LogError("Something went horribly wrong here");
                    return;
                }

                DailyOfferInfo offerInfo = this.Offers[i];
                DailyOfferData offerData = this.offersData[i];

                if (today.DayOfWeek == offerInfo.Week && !IsProductDisabled(offerInfo.ProductIds) && !offerData.Complete && offerData.StartDay <= today.Ticks && this.CheckEndDay(i)) {
                    long nextOfferDelay = Math.Max(0, offerData.NextOfferDelay - today.Ticks);
                    if (nextOfferDelay < tmp) {
                        hasFoundOffer = true;
                        tmp = nextOfferDelay;
                        tmpIndex = i;
                    }
                }
            }

            if (hasFoundOffer) {
                DailyOfferInfo offerInfo = this.Offers[tmpIndex];
                DailyOfferData offerData = this.offersData[tmpIndex];

                // If the delay has already passed, the slot starts now and its end date is fixed
                // on this first activation; otherwise the method waits, keeping the chosen slot in
                // nextProductIndex.
                if (offerData.NextOfferDelay - today.Ticks <= 0) {
                    currentProductIndex = tmpIndex;
                    SetDayCount(currentProductIndex);
                    state.SetState(State.ResetDailyTime, false);
                }
                else {
                    currentProductIndex = -1;
                    nextProductIndex = tmpIndex;
                    state.SetState(State.WaitForDelay, false);
                }
            } else {
                currentProductIndex = -1;
                state.SetState(State.WaitADay, false);
            }
        }

        protected virtual void Begin_WaitForDelay() {
            // Tells listeners that no offer is active while waiting.
            CallNewOfferEvent(this, false);
        }

        protected virtual void Update_WaitForDelay() {
            // Polls the slot chosen by the last search and starts it once its delay has elapsed.
            if (offersData[this.nextProductIndex].NextOfferDelay - DateTime.Now.Ticks <= 0) {
                currentProductIndex = nextProductIndex;
                state.SetState(State.ResetDailyTime, false);
            }
        }

        protected virtual void Begin_ResetDailyTime() {
            // Deadlines and the product must be set before Save, so that a restart resumes the
            // same countdown.
            this.SetOfferTime(currentProductIndex);
            this.SetNewIAPProduct(currentProductIndex);
            Save();
            state.SetState(State.CountDown, false);
        }

        protected virtual void Begin_CountDown() {
            CallNewOfferEvent(this, true);
        }

        protected virtual void Update_CountDown() {
            // When the deadline passes it searches again. Because NextOfferDelay is never earlier
            // than CountDownTime, the same slot normally goes to WaitForDelay or WaitADay rather
            // than restarting at once.
            if (offersData[currentProductIndex].CountDownTime - DateTime.Now.Ticks <= 0) {
                WelbeVel.Analytics.AnalyticsManager.CreateEvent("Purchases", "Special Offer " + GetProduct().ID + " has expired");
                state.SetState(State.FindNextSuitableDaily, false);
            }
        }

        protected virtual void Begin_WaitADay() {
            // Stores today's weekday; Update_WaitADay searches again only after the date rolls
            // over to another weekday.
            dailyAvailableWeek = DateTime.Now.DayOfWeek;
            CallNewOfferEvent(this, false);
        }

        protected virtual void Update_WaitADay() {
            if (DateTime.Now.DayOfWeek != dailyAvailableWeek)
                state.SetState(State.FindNextSuitableDaily, false);
        }

        public virtual DateTime GetEndTime() {
            if (currentProductIndex >= 0) {
                // Ticks become a DateTime; with no active slot the result is the default DateTime.
                return new DateTime(offersData[currentProductIndex].CountDownTime);
            }
            return new DateTime();
        }

        public virtual TimeSpan GetCountDownTime() {
            if (currentProductIndex >= 0) {
                TimeSpan span = new DateTime(offersData[currentProductIndex].CountDownTime).Subtract(DateTime.Now);
                // Time left is clamped to zero once the deadline has passed.
                if (span.Ticks < 0) return new TimeSpan();
                else return span;
            }
            return new TimeSpan();
        }

        /// <summary>
        /// Returns null without IAPInfo. Otherwise it returns the active slot's chosen product, or
        /// DefaultProduct when no slot is active or no product has been chosen.
        /// </summary>
        public override IAPProduct GetProduct() {
            if (this.IAPInfo == null)
                return null;

            if (!this.dataLoaded)
                Load();
            if (currentProductIndex >= 0 && currentProductIndex < Offers.Count) {
                DailyOfferInfo offerInfo =Offers[currentProductIndex];
                DailyOfferData offerData = this.offersData[currentProductIndex];
                if(offerData.CurrentProduct != -1)
                    return this.IAPInfo.GetIAPProduct(offerInfo.ProductIds[offerData.CurrentProduct]);
            }
            return this.IAPInfo.GetIAPProduct(DefaultProduct);
        }

        public virtual void Save() {
            // The keys are "<TypeName>_Index_<id>" and "<TypeName>_OffersDataList_<id>", so
            // subclasses and offers with different ids keep separate save data.
            string baseName = this.GetType().Name;
            SecurePlayerPrefs.SetInt(baseName + "_Index_" + id, currentProductIndex);
            SecurePlayerPrefs.SetString(baseName + "_OffersDataList_" + id, SerializeToString.XmlSerializeToString<List<DailyOfferData>>(offersData));
            ZPlayerPrefs.Save();
        }

        public virtual void DeleteSaveData() {

            string baseName = this.GetType().Name;
            ZPlayerPrefs.DeleteKey(baseName + "_Index_" + id);
            ZPlayerPrefs.DeleteKey(baseName + "_OffersDataList_" + id);
        }

        public virtual void Load() {
            string baseName = this.GetType().Name;
            currentProductIndex = SecurePlayerPrefs.GetInt(baseName + "_Index_" + id, -1);
            // If the stored list cannot be restored and the deserializer returns null, fresh data
            // is built, and it is saved inside CreateDailyOffersData.
            offersData = SerializeToString.XmlDeserializeFromString<List<DailyOfferData>>(SecurePlayerPrefs.GetString(baseName + "_OffersDataList_" + id, string.Empty)) ?? CreateDailyOffersData();
            
            this.dataLoaded = true;
            // Runs last, so the state choice sees the loaded index and data.
            InitializeSpecialOffer();
        }

        /// <summary>
        /// Builds one data entry per slot with absolute start and end ticks. For example, created
        /// on a Monday at noon with StartDay -1 and EndDay 7, the slot starts Sunday at noon and
        /// ends the next Monday at noon. With CountDaysAfterActivate set, EndDay stays 0.
        /// </summary>
        protected virtual List<DailyOfferData> CreateDailyOffersData() {
            List<DailyOfferData> offersData = new List<DailyOfferData>();
            for (int i = 0; i < this.Offers.Count; ++i) {
                DailyOfferData offerData = new DailyOfferData();
                DailyOfferInfo offerInfo = this.Offers[i];
                if (!offerInfo.CountDaysAfterActivate)
                    offerData.EndDay = DateTime.Now.AddDays(offerInfo.EndDay).Ticks;
                offerData.StartDay = DateTime.Now.AddDays(offerInfo.StartDay).Ticks;
                offersData.Add(offerData);
            }
            this.offersData = offersData;
            Save();
            return offersData;
        }

        protected void SetDayCount(int index) {
            DailyOfferInfo offerInfo = this.Offers[index];
            // Fixes the end date only once, on the first activation of a CountDaysAfterActivate
            // slot; later activations keep that date.
            if (offersData[index].EndDay == 0 && offerInfo.CountDaysAfterActivate)
                offersData[index].EndDay = DateTime.Now.AddDays(offerInfo.EndDay).Ticks;
        }
    }
}
