/*
 * Drives one card of a daily reward screen: it shows one of three card objects for the reward
 * state, fills text templates with the card's values, and forwards clicks of its current-day
 * button. OnEnable wires ButtonClick to CurrentButton and OnDisable removes all listeners, so the
 * card reacts only while enabled. After a click it asks the reward model about each earlier day,
 * and when none is unclaimed it closes the menu named by CloseMenu after DelayedCloseMenu seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using DG.Tweening;
using WelbeVel.GamerServices.DailyReward;
using WelbeVel.GamerServices.DailyReward.Model;
namespace WelbeVel.UI
{
    public class DailyCard : MonoBehaviour
    {
        #region Public fields
        public string Titel;
        public int CardNumber;
        public int Ammount;
        /// <summary>
        /// Unity does not serialize interface-typed fields, so Model has to be assigned from code
        /// before a click; ButtonClick reads it without a null check.
        /// </summary>
        public IDailyRewardModel Model;
        [MenuName]
        public string CloseMenu;
        public float DelayedCloseMenu = 2f;
        #region Cards
        [Space]
        public GameObject UnlockedCard;
        public GameObject CurrentCard;
        public GameObject LockedCard;
        #endregion
        public UIButton CurrentButton;
		public PageExpressionInfo[] CardExpression;

		#region Events
		[Space]
        public UnityEvent OnClick;
        #endregion
        #endregion

        #region Protected fields
        protected List<Image> claimEffectImages = new List<Image>();
        #endregion

        #region Lifecycle

		protected void Awake()
        {
        }
        protected virtual void OnEnable()
        {
            // Clearing first keeps repeated enables from adding ButtonClick twice; it removes
            // every runtime listener on the button, not only this card's.
            CurrentButton.onClick.RemoveAllListeners();
            CurrentButton.onClick.AddListener(ButtonClick);

        }

        protected virtual void OnDisable()
        {
            CurrentButton.onClick.RemoveAllListeners();
        }
        #endregion

        #region Event methods

        protected virtual void ButtonClick()
        {
            if (OnClick != null)
            {
                OnClick.Invoke();
            }

            var result = true;
            // Checks days 0 to CurrentDay - 1: with CurrentDay 3 it checks days 0, 1 and 2, and
            // any unclaimed one keeps the menu open. With CurrentDay 0 the loop is empty and the
            // menu closes.
            for (var i = 0; i < Model.CurrentDay; i++)
            {
                if (Model.RewardClaimed(Mathf.Max(i,0)) == false)
                {
                    result = false;
                }
            }
            if (result)
            {
                // The close runs from a DOTween delayed call DelayedCloseMenu seconds later, not
                // in this frame.
                DOVirtual.DelayedCall(DelayedCloseMenu, () =>
                {
                    MenuManager.Instance.CloseMenu(CloseMenu);
                });
            }
        }
        #endregion
        #region PageExpression

        public virtual void SetPageText(PageExpressionInfo pageExpressionInfo)
        {
            if (pageExpressionInfo != null && pageExpressionInfo.PageText != null)
            {
                // Placeholders are replaced literally, in this order; with Titel "Day" and
                // CardNumber 3, "{Titel} {CardNumber}" becomes "Day 3". {Localise} takes the I2
                // Localization term "Daily Rewards/Day Button". The null check covers the info and
                // PageText but not PageExpression.
                var expression = pageExpressionInfo.PageExpression.Replace("{Titel}", this.Titel);
                expression = expression.Replace("{CardNumber}", this.CardNumber.ToString());
                expression = expression.Replace("{Ammount}", this.Ammount.ToString());
                expression = expression.Replace("{Localise}", I2.Loc.ScriptLocalization.Get("Daily Rewards/Day Button"));
                pageExpressionInfo.PageText.text = expression;
            }
        }

        public virtual void SetPageText()
        {
            foreach (var info in CardExpression)
            {
                this.SetPageText(info);
            }
        }
        #endregion

        #region Layout

        /// <summary>
        /// Each handled state leaves exactly one of the three card objects active; a state not in
        /// the switch leaves them as they are.
        /// </summary>
        public virtual void SetButtonState(RewardState state)
        {
            switch (state)
            {
                case RewardState.Current:
                    UnlockedCard.SetActive(false);
                    CurrentCard.SetActive(true);
                    LockedCard.SetActive(false);
                    break;
                case RewardState.Locked:
                    UnlockedCard.SetActive(false);
                    CurrentCard.SetActive(false);
                    LockedCard.SetActive(true);

                    break;
                case RewardState.Unlocked:
                    UnlockedCard.SetActive(true);
                    CurrentCard.SetActive(false);
                    LockedCard.SetActive(false);

                    break;
            }
        }

        #endregion
    }
}
