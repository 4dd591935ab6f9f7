using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Serialize;
using WelbeVel.TimeTools;
using WelbeVel.UI;

namespace WelbeVel.GamerServices.DailyReward.Model
{
    /// <summary>
    /// The daily reward menu's week: Cards[i] is day i, day 0 the first day the menu was shown and
    /// CurrentDay the (UTC) days since; a new week starts once CurrentDay passes the last card. The
    /// start day and the claimed days are saved in PlayerPrefs. Each card gets the model, its state
    /// and its page texts, and claims its day through its OnClick; a claim pays the card's gold.
    /// </summary>
    public class DailyRewardModel : MonoBehaviour, IDailyRewardModel
    {
        public DailyCard[] Cards;

        protected DateTime _startDay;
        protected List<int> _claimedDays;

        public int CurrentDay
        {
            get { return (ProtectedTime.GetUTCTime().Date - _startDay).Days; }
        }

        public bool RewardClaimed(int day)
        {
            return _claimedDays.Contains(day);
        }

        protected void Awake()
        {
            _startDay = new DateTime(long.Parse(PlayerPrefs.GetString("DailyReward_StartDay", ProtectedTime.GetUTCTime().Date.Ticks.ToString())));
            _claimedDays = SerializeToString.XmlDeserializeFromString<List<int>>(PlayerPrefs.GetString("DailyReward_ClaimedDays", string.Empty)) ?? new List<int>();
            for (int i = 0; i < Cards.Length; i++)
            {
                int day = i;
                Cards[i].Model = this;
                Cards[i].OnClick.AddListener(() => Claim(day));
            }
        }

        protected void OnEnable()
        {
            if (CurrentDay >= Cards.Length)
            {
                _startDay = ProtectedTime.GetUTCTime().Date;
                _claimedDays.Clear();
            }
            Save();
            ShowCards();
        }

        /// <summary>
        /// Only today's reward can be claimed, once: its card's Ammount is added to the gold.
        /// </summary>
        public void Claim(int day)
        {
            if (day == CurrentDay && !RewardClaimed(day))
            {
                _claimedDays.Add(day);
                Singleton<Account>.Instance.HardCurrency += Cards[day].Ammount;
                Singleton<Account>.Instance.AccountChanged();
                Save();
                ShowCards();
            }
        }

        protected RewardState GetRewardState(int day)
        {
            if (RewardClaimed(day))
            {
                return RewardState.Unlocked;
            }
            return day == CurrentDay ? RewardState.Current : RewardState.Locked;
        }

        protected void ShowCards()
        {
            for (int i = 0; i < Cards.Length; i++)
            {
                Cards[i].SetButtonState(GetRewardState(i));
                Cards[i].SetPageText();
            }
        }

        protected void Save()
        {
            PlayerPrefs.SetString("DailyReward_StartDay", _startDay.Ticks.ToString());
            PlayerPrefs.SetString("DailyReward_ClaimedDays", SerializeToString.XmlSerializeToString(_claimedDays));
        }
    }
}
