/*
 * Drives the endless-mode end screen, both for a cleared wave and for the end of a run. OnEnable
 * reads its figures from EndlessManager, fills the base class's reward fields, calls
 * SetEndScreenResult to set the bars and pauses the game. On a cleared wave the rewards are
 * credited to the Account, and a watched reward video credits them a second time. A separate
 * repair video uses one repair special, and account changes keep the currency labels current.
 */
using Unity;
using UnityEngine;
using UnityEngine.UI;

using WelbeVel;
using WelbeVel.Ads;
using WelbeVel.UI;
using WelbeVel.Analytics;

public class EndlessFinishUI : MissionFinishUI
{
    private EndlessManager.WaveStats stats;
    public UIButton RepairVideo;
    public GameObject RepairPulse;

    public StatsBar SpecialWeaponShopCurrency;

    /// <summary>
    /// The account handler and the repair click listener are added here and removed in OnDisable,
    /// so opening the screen again does not stack duplicate callbacks.
    /// </summary>
    void OnEnable()
    {
        Singleton<Account>.Instance.OnChanged += OnAccountChanged;

        if (RewardVideo != null)
        {
            RewardVideo.Interactable = true;
        }

		if (RepairVideo != null) {
			RepairVideo.Interactable = true;
			RepairVideo.onClick.AddListener (OnRepairClick);
			RepairPulse.SetActive (true);
		}

        if (CurrentEpisodeText != null)
            CurrentEpisodeText.text = EndlessManager.Instance.CurrentWave.ToString();

        // End uses the run totals and the accumulated damage repair cost. Complete uses only the
        // wave just cleared and moves the player back to the spawn point.
        switch (FailType)
        {
            case eFailType.End:
                stats = EndlessManager.Instance.TotalWaveStats;
                _repairCost = GameStats.Instance.DamageCost;
                break;

            case eFailType.Complete:
                stats = EndlessManager.Instance.CurrentWaveStats;
                SpecialWeaponShopCurrency.CashText.text = Singleton<Account>.Instance.SoftCurrency.ToString();
                SpecialWeaponShopCurrency.GoldText.text = Singleton<Account>.Instance.HardCurrency.ToString();
                EndlessManager.Instance.ResetPlayer();
                break;

            default:
                stats = EndlessManager.Instance.TotalWaveStats;
                break;
        }

        _unitsDestroyed = stats.KillRewards;
        _itemDropsMoney = Mathf.RoundToInt(stats.ItemDropsSoft);
        _itemDropsGold = Mathf.RoundToInt(stats.ItemDropsHard);

        //currentAmt in points and gold
        CurrentCurrency.CashText.text = Singleton<Account>.Instance.SoftCurrency.ToString();
        CurrentCurrency.GoldText.text = Singleton<Account>.Instance.HardCurrency.ToString();

        SetEndScreenResult();

        // Freezing time stops the game behind the screen; EndlessManager.LoadNextWave sets it back
        // to 1.
        Time.timeScale = 0;
        Singleton<LoadInScenes>.Instance.ShowAdvertisement = false;
    }

    void OnDisable()
    {
        Singleton<Account>.Instance.OnChanged -= OnAccountChanged;
        if (RepairVideo != null)
            RepairVideo.onClick.RemoveListener(OnRepairClick);
    }

    /// <summary>
    /// Rewrites the labels from the Account on each change. The shop bar is only touched on
    /// Complete, the case in which OnEnable filled it.
    /// </summary>
    protected void OnAccountChanged()
    {
        if (FailType == eFailType.Complete)
        {
            SpecialWeaponShopCurrency.CashText.text = Singleton<Account>.Instance.SoftCurrency.ToString();
            SpecialWeaponShopCurrency.GoldText.text = Singleton<Account>.Instance.HardCurrency.ToString();
        }

        CurrentCurrency.CashText.text = Singleton<Account>.Instance.SoftCurrency.ToString();
        CurrentCurrency.GoldText.text = Singleton<Account>.Instance.HardCurrency.ToString();
    }

    protected override void SetEndScreenResult()
    {
        //this shouldn't be here
        PlayerShipData playerData = null;

        switch (FailType)
        {
            case eFailType.End:
                #region 失败插屏
                CurrentCurrency.CashText.text = Singleton<Account>.Instance.SoftCurrency.ToString();
                CurrentCurrency.GoldText.text = Singleton<Account>.Instance.HardCurrency.ToString();

                int rewardSoft = stats.WaveRewardsSoft;
                int rewardHard = stats.WaveRewardsHard;

                //Bonus is percentage from the learning menu
                if (playerData == null)
                    playerData = Database.Instance.GetTankData(Singleton<Account>.Instance.CurrentShipIndex);
                // The bonus is the extra part of the multiplied reward, truncated. A soft reward
                // of 225 with a multiplier of 1.5 gives 337.5 - 225 = 112.5, stored as 112.
                softBonus = (int)(rewardSoft * playerData.RewardMultiplier - rewardSoft);
                hardBonus = (int)(rewardHard * playerData.RewardMultiplier - rewardHard);

                // The bars receive 0, Speed, Speed * 2 and so on in display order, ending with
                // Speed * 5 for the total.
                SetBarStats(MissionRewardBar, 0, rewardSoft, rewardHard);
                SetBarStats(GoldenShipBonus, Speed, softBonus, hardBonus);
                SetBarStats(UnitsDestroyedBar, Speed * 2, _unitsDestroyed, 0);
                SetBarStats(ItemDropsBar, Speed * 3, _itemDropsMoney, _itemDropsGold);
                // The repair cost is passed with the extra true flag and is subtracted in the
                // total below.
                SetBarStats(RepairBar, Speed * 4, _repairCost, 0, true);

                // For example, reward 225, bonus 112, drops 40, repair 60 and kills 100 give 225 +
                // 112 + 40 - 60 + 100 = 417. This branch only displays the total and does not
                // change the Account.
                int totalSoft = rewardSoft + softBonus + _itemDropsMoney - _repairCost + _unitsDestroyed;
                int totalHard = rewardHard + hardBonus + _itemDropsGold;
                SetBarStats(TotalBar, Speed * 5, totalSoft, totalHard);
                #endregion
                Debug.Log("失败插屏");
                SingleData<UnityCallSDK>.Instance.GameFaily();
                break;
        case eFailType.Complete:
            #region 胜利插屏
            // On Complete the kill rewards are folded into the soft reward rather than getting a
            // bar of their own.
            rewardSoft = stats.WaveRewardsSoft + stats.KillRewards;
            rewardHard = stats.WaveRewardsHard;

            //Bonus is percentage from the learning menu
            if (playerData == null)
                playerData = Database.Instance.GetTankData(Singleton<Account>.Instance.CurrentShipIndex);
            softBonus = (int)(rewardSoft * playerData.RewardMultiplier - rewardSoft);
            hardBonus = (int)(rewardHard * playerData.RewardMultiplier - rewardHard);

            SetBarStats(MissionRewardBar, 0, rewardSoft, rewardHard);
            SetBarStats(GoldenShipBonus, Speed, softBonus, hardBonus);

            SetBarStats(TotalBar, Speed * 2, rewardSoft, rewardHard);


            // The labels show the balance before the credit below, and PulseEffect then receives
            // the new balances. Only the base rewards are added to the Account, not the bonus
            // values.
            string cashtemp = Singleton<Account>.Instance.SoftCurrency.ToString();
            SpecialWeaponShopCurrency.CashText.text = cashtemp;
            CurrentCurrency.CashText.text = cashtemp;
            string goldtemp = Singleton<Account>.Instance.HardCurrency.ToString();
            SpecialWeaponShopCurrency.GoldText.text = goldtemp;
            CurrentCurrency.GoldText.text = goldtemp;

            //Update cash
            Singleton<Account>.Instance.SoftCurrency += rewardSoft; //should check if there are results to gain
            Singleton<Account>.Instance.HardCurrency += rewardHard; //should check if there are results to gain

            PulseEffect(CurrentCurrency, Singleton<Account>.Instance.SoftCurrency, Singleton<Account>.Instance.HardCurrency, Speed * 3);
            #endregion
                Debug.Log("胜利插屏");
                break;
        }
        Singleton<Account>.Instance.SaveSpecials();
    }

    protected override void RewardVideoComplete()
    {
        if (FailType == eFailType.Complete)
        {
            string cashtemp = Singleton<Account>.Instance.SoftCurrency.ToString();
            SpecialWeaponShopCurrency.CashText.text = cashtemp;
            CurrentCurrency.CashText.text = cashtemp;
            string goldtemp = Singleton<Account>.Instance.HardCurrency.ToString();
            SpecialWeaponShopCurrency.GoldText.text = goldtemp;
            CurrentCurrency.GoldText.text = goldtemp;
        }

        switch (FailType)
        {
            case eFailType.Complete:
                // Recomputes the same base reward and credits it again, so together with the
                // earlier credit the player receives it twice: 250 soft becomes 500 in total, the
                // figure the reward bar shows.
                int rewardSoft = stats.WaveRewardsSoft + stats.KillRewards;
                int rewardHard = stats.WaveRewardsHard;

                Singleton<Account>.Instance.HardCurrency += rewardHard;
                Singleton<Account>.Instance.SoftCurrency += rewardSoft;

                SetBarStats(MissionRewardBar, 0.2f, rewardSoft * 2, rewardHard * 2);
                SetBarStats(TotalBar, Speed, rewardSoft, rewardHard);

                PulseEffect(CurrentCurrency, Singleton<Account>.Instance.SoftCurrency, Singleton<Account>.Instance.HardCurrency, Speed * 2);

                // Disabling the button allows the double reward to be claimed only once, until
                // OnEnable turns it back on.
                RewardVideo.Interactable = false;
                AnalyticsManager.CreateEvent("VideoRewards", "Double Reward after Wave");
                break;
        }
    }

    protected void OnRepairClick()
    {
        VideoAdHandler.Instance.ShowRewardVideo(RepairVideoComplete);
    }

    protected void RepairVideoComplete()
    {
		// Uses one repair special, then disables the button and hides its pulse until the screen
		// is enabled again.
		EventManager.SpecialUsed (SpecialType.Repair, 1);
        RepairVideo.Interactable = false;
        RepairPulse.SetActive(false);
    }
}
