/*
 * Shows the end-of-mission results screen, counts up its reward rows and pays the totals into the
 * player's account. Awake subscribes to the mission complete and fail events, and each instance
 * reacts only to the outcome that matches its FailType. It then picks the special or regular
 * mission path, copies the round's stats from GameStats and runs SetEndScreenResult, which sends
 * progress events, computes the totals, credits Account and starts staggered tweens through
 * SetBarStats and PulseEffect. The Show methods then set Time.timeScale to 0, so the tweens here
 * run on unscaled time and Update measures its delay with realtimeSinceStartup. DoubleRewardsAds
 * hands RewardVideoComplete to the SDK as its callback, and the RewardVideo button calls
 * RewardVideoComplete directly for a second payout.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine.UI;
using DG.Tweening;
using WelbeVel.Analytics;
using WelbeVel.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MissionFinishUI : MonoBehaviour
{
    /// <summary>
    /// One animated reward row: cash and gold texts and transforms, an optional fade group, and the
    /// running counts the tweens start from and write back to, so a later call animates on from the
    /// last shown value.
    /// </summary>
    [Serializable]
    public class StatsBar
    {
        public Text CashText;
        public Transform CashObject;
        public Text GoldText;
        public Transform GoldObject;

        public CanvasGroup CanvasGroup;

        /// <summary>
        /// Hidden from the Inspector because the tweens in SetBarStats set it; it starts at 0, so a
        /// row's first count-up starts from zero.
        /// </summary>
        [HideInInspector]
        public float CurrentCashCount;
        [HideInInspector]
        public float CurrentGoldCount;
    }

    /// <summary>
    /// One label per difficulty, indexed directly by LoadInScenes.Difficulty; with an empty
    /// LocalisedID the raw Difficulty text is shown instead of a localisation lookup.
    /// </summary>
    [Serializable]
    public class DifficultyInfo
    {
        public string Difficulty;
        public string LocalisedID;
        public Color Color;
    }

    /// <summary>
    /// Chooses which outcome this screen handles; only Failed and Complete have branches in
    /// SetEndScreenResult and RewardVideoComplete, so End pays nothing there.
    /// </summary>
    public enum eFailType
    {
        Failed,
        Complete,
        End
    }

    [Space]
    public eFailType FailType;
    public DifficultyInfo[] Difficultys;
    public Text DifficultyText;
    public Text CurrentEpisodeText;
    public Text CurrentMissionText;

    [Space]
    public StatsBar MissionRewardBar;
    public StatsBar GoldenShipBonus;
    public StatsBar UnitsDestroyedBar;
    public StatsBar ItemDropsBar;
    public StatsBar RepairBar;
    public StatsBar TotalBar;

    [Space]
    public UIButton RewardVideo;
    public StatsBar CurrentCurrency;

    /// <summary>
    /// Both the length of every count-up tween in SetBarStats and the step between row delays: rows
    /// start at 0, Speed, 2×Speed and so on.
    /// </summary>
    public float Speed = 1;
    /// <summary>
    /// Hard currency added by RewardVideoComplete after a loss.
    /// </summary>
    public int GoldReward = 2;

    /// <summary>
    /// These defaults are replaced from GameStats each time a Show method runs.
    /// </summary>
    protected int _unitsDestroyed = 500;
    protected int _itemDropsMoney = 100;
    protected int _itemDropsGold = 14;
    protected int _repairCost = 500;
    /// <summary>
    /// Count-up and pulse tweens kept so KillAllTweens can stop them; the fade tweens started in
    /// SetBarStats are not added.
    /// </summary>
    protected List<Tween> _tweenPool = new List<Tween>();
    protected Mission.MissionReward _missionReward;
    protected SpecialMission.MissionReward _specialMissionReward;
    protected Mission.MissionData _missionData;
    protected SpecialMission.MissionData _specialMissionData;
    /// <summary>
    /// Only the multiplier's extra part of the reward, kept from SetEndScreenResult so
    /// RewardVideoComplete can rebuild the total row.
    /// </summary>
    protected int softBonus;
    protected int hardBonus;
    /// <summary>
    /// Unscaled start time of a Complete screen; isShow starts true, so Update does nothing until
    /// SetEndScreenResult sets it to false.
    /// </summary>
    float _timer;
    bool isShow = true;
    /// <summary>
    /// Subscribes for the component's whole life; OnDestroy removes the same handlers so the static
    /// events stop calling a destroyed screen.
    /// </summary>
    protected void Awake()
    {
        if (RewardVideo != null)
        {
            RewardVideo.onClick.AddListener(OnClick);
        }
        MissionEvents.OnMissionComplete += MissionEvents_OnMissionComplete;
        MissionEvents.OnMissionFail += MissionEvents_OnMissionFail;
    }

    void OnDestroy()
    {
        MissionEvents.OnMissionComplete -= MissionEvents_OnMissionComplete;
        MissionEvents.OnMissionFail -= MissionEvents_OnMissionFail;
    }

    /// <summary>
    /// The screen of the mission's outcome shows itself with the running mission's registered data;
    /// the mission raises EventManager.MissionComplete first, so LevelManager has recorded a win.
    /// </summary>
    void MissionEvents_OnMissionComplete()
    {
        ShowRegisteredMission(eFailType.Complete);
    }

    void MissionEvents_OnMissionFail()
    {
        ShowRegisteredMission(eFailType.Failed);
    }

    /// <summary>
    /// Each subscribed instance gets both events, and only the one whose FailType equals the
    /// outcome goes on; the mission data comes from MissionEvents, chosen by
    /// LoadInScenes.isSpecialMission.
    /// </summary>
    void ShowRegisteredMission(eFailType outcome)
    {
        if (FailType != outcome)
            return;
        if (WelbeVel.Singleton<LoadInScenes>.Instance.isSpecialMission)
            ShowSpecialMissionFinishScreen(MissionEvents.SpecialMissionData);
        else
            ShowMissionFinishScreen(MissionEvents.MissionData);
    }

    /// <summary>
    /// Fills the header, loads this round's stats, runs SetEndScreenResult, and only then pauses
    /// the game; the tweens started on the way use unscaled updates, so they still play.
    /// </summary>
    public void ShowMissionFinishScreen(Mission.MissionData missionData)
    {
        if (RewardVideo != null)
        {
            // Turned back on at every show because RewardVideoComplete turns it off after one use.
            RewardVideo.Interactable = true;
        }
        // Closes the SDK banner and sets its opened flag; the special-mission path does neither.
        SingleData<UnityCallSDK>.Instance.CloseBanner();
        SingleData<UnityCallSDK>.Instance.opened = true;
        _missionData = missionData;
        if (CurrentEpisodeText != null)
            CurrentEpisodeText.text = WelbeVel.Singleton<LoadInScenes>.Instance.CurrentCampaign.ToString();
        if (CurrentMissionText != null)
            CurrentMissionText.text = WelbeVel.Singleton<LoadInScenes>.Instance.CurrentMission.ToString();
        // Falls back to difficulty 0 when no LoadInScenes instance exists; the value indexes
        // Difficultys directly, so difficulty 2 needs at least three entries.
        int difficulty = WelbeVel.Singleton<LoadInScenes>.Instance != null ? WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty : 0;
        DifficultyText.text = string.IsNullOrEmpty(Difficultys[difficulty].LocalisedID)
            ? Difficultys[difficulty].Difficulty
            : ScriptLocalization.Get(Difficultys[difficulty].LocalisedID);
        DifficultyText.color = Difficultys[difficulty].Color;

        // Pickup totals are floats rounded to whole amounts, e.g. 99.6 picked-up cash becomes 100.
        _unitsDestroyed = GameStats.Instance.UnitsDestroyed;
        _itemDropsMoney = Mathf.RoundToInt(GameStats.Instance.TotalPickedUpCash);
        _itemDropsGold = Mathf.RoundToInt(GameStats.Instance.TotalPickedUpGold);
        _repairCost = GameStats.Instance.DamageCost;
        // Must come after the stat copies above, since the totals are computed from these fields.
        SetEndScreenResult();
        if (FailType == eFailType.Failed)
        {
            // GameFaily is called only when jishi is zero or below.
            if (SingleData<UnityCallSDK>.Instance.jishi <= 0)
            {
                SingleData<UnityCallSDK>.Instance.GameFaily();
            }
        }

        // Pausing stops gameplay behind the screen, which is why Update uses realtimeSinceStartup
        // rather than scaled time.
        Time.timeScale = 0;
    }

    /// <summary>
    /// Same steps as the regular path, but with special mission data and without the banner calls
    /// or the failure SDK call.
    /// </summary>
    public void ShowSpecialMissionFinishScreen(SpecialMission.MissionData missionData)
    {
        if (RewardVideo != null)
        {
            RewardVideo.Interactable = true;
        }
        _specialMissionData = missionData;
        if (CurrentEpisodeText != null)
            CurrentEpisodeText.text = WelbeVel.Singleton<LoadInScenes>.Instance.CurrentCampaign.ToString();
        if (CurrentMissionText != null)
            CurrentMissionText.text = WelbeVel.Singleton<LoadInScenes>.Instance.CurrentSpecialMission.ToString();
        int difficulty = WelbeVel.Singleton<LoadInScenes>.Instance != null ? WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty : 0;
        DifficultyText.text = string.IsNullOrEmpty(Difficultys[difficulty].LocalisedID)
            ? Difficultys[difficulty].Difficulty
            : ScriptLocalization.Get(Difficultys[difficulty].LocalisedID);
        DifficultyText.color = Difficultys[difficulty].Color;

        _unitsDestroyed = GameStats.Instance.UnitsDestroyed;
        _itemDropsMoney = Mathf.RoundToInt(GameStats.Instance.TotalPickedUpCash);
        _itemDropsGold = Mathf.RoundToInt(GameStats.Instance.TotalPickedUpGold);
        _repairCost = GameStats.Instance.DamageCost;
        SetEndScreenResult();

        Time.timeScale = 0;
    }

    private void Update()
    {
        // Fires GameSucces once, 1.5 real seconds after a Complete screen opens.
        if (FailType == eFailType.Complete && Time.realtimeSinceStartup - _timer>1.5f&&!isShow)
        {
            isShow = true;
            SingleData<UnityCallSDK>.Instance.GameSucces();
        }
    }
    /// <summary>
    /// Virtual so subclasses can replace the payout. Computes the totals for the outcome, credits
    /// them to Account at once and starts the animations.
    /// </summary>
    protected virtual void SetEndScreenResult()
    {
        int totalCash = 0;
        int totalGold = 0;
        int difficulty = WelbeVel.Singleton<LoadInScenes>.Instance != null
            ? WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty
            : 0;

        switch (FailType)
        {
            #region Failed
            case eFailType.Failed:
                doubleRawardsButton.SetActive(false);
                // No progress events go out when _missionData is null. Otherwise an event is sent
                // on every failure, and a PlayerPrefs flag keyed by mission and difficulty sends
                // the ...Player event only on the first failure, e.g. key MissionFailed7_1 for
                // mission 7 on difficulty 1.
                if (_missionData != null)
                {
                    // Difficulties outside 0 to 2 send no event.
                    switch (difficulty)
                    {
                        case 0:
                            UnityCallSDK.U3dCallSDKGameProgress("Mission_NomFailed", _missionData.MissionNumber.ToString(),null,null,null);
                            if (PlayerPrefs.GetInt("MissionFailed" + _missionData.MissionNumber + "_" + difficulty.ToString()) == 0)
                            {
                                PlayerPrefs.SetInt("MissionFailed" + _missionData.MissionNumber + "_" + difficulty.ToString(), 1);
                                UnityCallSDK.U3dCallSDKGameProgress("Mission_NomFailedPlayer", _missionData.MissionNumber.ToString(), null, null, null);
                            }
                            break;
                        case 1:
                            UnityCallSDK.U3dCallSDKGameProgress("Mission_HardFailed", _missionData.MissionNumber.ToString(), null, null, null);
                            if (PlayerPrefs.GetInt("MissionFailed" + _missionData.MissionNumber + "_" + difficulty.ToString()) == 0)
                            {
                                PlayerPrefs.SetInt("MissionFailed" + _missionData.MissionNumber + "_" + difficulty.ToString(), 1);
                                UnityCallSDK.U3dCallSDKGameProgress("Mission_HardFailedPlayer", _missionData.MissionNumber.ToString(), null, null, null);
                            }
                            break;
                        case 2:
                            UnityCallSDK.U3dCallSDKGameProgress("Mission_VeteranFailed", _missionData.MissionNumber.ToString(), null, null, null);
                            if (PlayerPrefs.GetInt("MissionFailed" + _missionData.MissionNumber + "_" + difficulty.ToString()) == 0)
                            {
                                PlayerPrefs.SetInt("MissionFailed" + _missionData.MissionNumber + "_" + difficulty.ToString(), 1);
                                UnityCallSDK.U3dCallSDKGameProgress("Mission_VeteranFailedPlayer", _missionData.MissionNumber.ToString(), null, null, null);
                            }
                            break;
                    }
                    Debug.Log(_missionData.MissionNumber + ":   关卡   失败  难度:"+ difficulty);
                }
                // Rows appear one after another: units at once, drops after Speed, repair after
                // 2×Speed, total after 3×Speed, then the balance pulse after 4×Speed.
                SetBarStats(UnitsDestroyedBar, 0, _unitsDestroyed);
                SetBarStats(ItemDropsBar, Speed, _itemDropsMoney, _itemDropsGold);
                SetBarStats(RepairBar, Speed * 2, _repairCost, invert: true);

                // Loss total is drops minus repair plus units, e.g. 100 − 500 + 500 = 100 cash; it
                // goes negative when repair exceeds the rest and is still added to the account.
                totalCash = (_itemDropsMoney - _repairCost + _unitsDestroyed);
                totalGold = _itemDropsGold;
                SetBarStats(TotalBar, Speed * 3, totalCash, totalGold);

                // The balance row first holds the pre-payout amounts, so PulseEffect sees a
                // difference and switches the text to the new balance when its pulse starts.
                CurrentCurrency.CurrentCashCount = WelbeVel.Singleton<Account>.Instance.SoftCurrency;
                CurrentCurrency.CurrentGoldCount = WelbeVel.Singleton<Account>.Instance.HardCurrency;
                CurrentCurrency.CashText.text = WelbeVel.Singleton<Account>.Instance.SoftCurrency.ToString();
                CurrentCurrency.GoldText.text = WelbeVel.Singleton<Account>.Instance.HardCurrency.ToString();

                WelbeVel.Singleton<Account>.Instance.HardCurrency += totalGold;
                WelbeVel.Singleton<Account>.Instance.SoftCurrency += totalCash;
                PulseEffect(CurrentCurrency, WelbeVel.Singleton<Account>.Instance.SoftCurrency, WelbeVel.Singleton<Account>.Instance.HardCurrency, (Speed * 4));
                break;
            #endregion

            #region Complete
            case eFailType.Complete:
                // Records the unscaled time and clears isShow so the one-time check in Update can
                // fire.
                _timer = Time.realtimeSinceStartup;
                isShow = false;

                doubleRawardsButton.SetActive(true);
                int totalSoftCurrency, totalHardCurrency;
                // A set _missionData means the regular path; otherwise the special mission's
                // reward for the same difficulty is used and no progress events go out.
                if (_missionData != null)
                {

                    // Base reward for the played difficulty.
                    _missionReward = _missionData.GetDifficultyReward(difficulty);
                    switch (difficulty)
                    {
                        case 0:
                            UnityCallSDK.U3dCallSDKGameProgress("Mission_NomComplete", _missionData.MissionNumber.ToString(), null, null, null);
                            // As on a loss, the ...Player event goes out once per mission and
                            // difficulty, keyed like MissionComplete7_2.
                            if (PlayerPrefs.GetInt("MissionComplete" + _missionData.MissionNumber + "_" + difficulty.ToString()) == 0)
                            {
                                PlayerPrefs.SetInt("MissionComplete" + _missionData.MissionNumber + "_" + difficulty.ToString(), 1);
                                UnityCallSDK.U3dCallSDKGameProgress("Mission_NomCompletePlayer", _missionData.MissionNumber.ToString(), null, null, null);
                            }
                            break;
                        case 1:
                            UnityCallSDK.U3dCallSDKGameProgress("Mission_HardComplete", _missionData.MissionNumber.ToString(), null, null, null);
                            if (PlayerPrefs.GetInt("MissionComplete" + _missionData.MissionNumber + "_" + difficulty.ToString()) == 0)
                            {
                                PlayerPrefs.SetInt("MissionComplete" + _missionData.MissionNumber + "_" + difficulty.ToString(), 1);
                                UnityCallSDK.U3dCallSDKGameProgress("Mission_HardCompletePlayer", _missionData.MissionNumber.ToString(), null, null, null);
                            }
                            break;
                        case 2:
                            UnityCallSDK.U3dCallSDKGameProgress("Mission_VeteranComplete", _missionData.MissionNumber.ToString(), null, null, null);
                            if (PlayerPrefs.GetInt("MissionComplete" + _missionData.MissionNumber + "_" + difficulty.ToString()) == 0)
                            {
                                PlayerPrefs.SetInt("MissionComplete" + _missionData.MissionNumber + "_" + difficulty.ToString(), 1);
                                UnityCallSDK.U3dCallSDKGameProgress("Mission_VeteranCompletePlayer", _missionData.MissionNumber.ToString(), null, null, null);
                            }
                            break;
                    }
                    Debug.Log(_missionData.MissionNumber + ":   关卡   胜利   难度:" + difficulty);
                    totalSoftCurrency = _missionReward.SoftCurrencyReward;
                    totalHardCurrency = _missionReward.HardCurrencyReward;
                }
                else
                {
                    _specialMissionReward = _specialMissionData.GetDifficultyReward(difficulty);
                    totalSoftCurrency = _specialMissionReward.SoftCurrencyReward;
                    totalHardCurrency = _specialMissionReward.HardCurrencyReward;
                }
                // A daily mission doubles soft currency and marks daily slot 1 or 2 as done in
                // SecurePlayerPrefs, while other slot numbers are not recorded; it also bypasses
                // the replay reduction below.
                if (WelbeVel.Singleton<LoadInScenes>.Instance.isDailyMission)
                {
                    totalSoftCurrency *= 2;
                    if (WelbeVel.Singleton<LoadInScenes>.Instance.dailyMissionNumber == 1)
                        SecurePlayerPrefs.SetInt("dailyMission1Completed", 1);
                    else if (WelbeVel.Singleton<LoadInScenes>.Instance.dailyMissionNumber == 2)
                        SecurePlayerPrefs.SetInt("dailyMission2Completed", 1);
                }
                else if (LevelManager.IsLevelCompleted(-1, -1) && !LevelManager.Instance.DidJustComplete())
                {
                    // Replay of a level completed before this run: a skipped run gets no soft
                    // currency and clears Skipped for the next run, otherwise soft is halved with
                    // integer division (301 becomes 150); hard currency is zeroed in both cases.
                    if (MissionEvents.Skipped)
                    {
                        MissionEvents.Skipped = false;
                        totalSoftCurrency = 0;
                    }
                    else
                    {
                        totalSoftCurrency /= 2;
                    }
                    totalHardCurrency = 0;
                }

                CurrentCurrency.CashText.text = WelbeVel.Singleton<Account>.Instance.SoftCurrency.ToString();
                CurrentCurrency.GoldText.text = WelbeVel.Singleton<Account>.Instance.HardCurrency.ToString();

                PlayerShipData tankData = WelbeVel.Singleton<Database>.Instance.GetTankData(WelbeVel.Singleton<Account>.Instance.CurrentShipIndex);

                // The current ship's RewardMultiplier yields only the extra part: soft 150 with
                // multiplier 1.2 gives (int)(180 − 150) = 30, and a multiplier of 1 gives 0.
                softBonus = (int)(totalSoftCurrency * tankData.RewardMultiplier - totalSoftCurrency);
                hardBonus = (int)(totalHardCurrency * tankData.RewardMultiplier - totalHardCurrency);

                // Six rows start at 0, Speed and on up to 5×Speed, and the balance pulse also
                // starts at 5×Speed together with the total row.
                SetBarStats(MissionRewardBar,
                    0,
                    totalSoftCurrency,
                    totalHardCurrency);

                SetBarStats(GoldenShipBonus,
                    Speed,
                    softBonus,
                    hardBonus);

                SetBarStats(UnitsDestroyedBar,
                    (Speed * 2),
                    _unitsDestroyed);

                SetBarStats(ItemDropsBar,
                    (Speed * 3),
                    _itemDropsMoney,
                    _itemDropsGold);

                SetBarStats(RepairBar,
                    (Speed * 4),
                    _repairCost,
                    invert: true);

                // Win total is base + bonus + drops − repair + units, e.g. 150 + 30 + 100 − 500 +
                // 500 = 280 cash; gold adds base, bonus and picked-up gold.
                totalCash = (totalSoftCurrency + softBonus + _itemDropsMoney - _repairCost + _unitsDestroyed);
                totalGold = (totalHardCurrency + hardBonus + _itemDropsGold);

                SetBarStats(TotalBar,
                    (Speed * 5),
                    totalCash,
                    totalGold);

                CurrentCurrency.CurrentCashCount = WelbeVel.Singleton<Account>.Instance.SoftCurrency;
                CurrentCurrency.CurrentGoldCount = WelbeVel.Singleton<Account>.Instance.HardCurrency;

                WelbeVel.Singleton<Account>.Instance.HardCurrency += totalGold;
                WelbeVel.Singleton<Account>.Instance.SoftCurrency += totalCash;

                // Kept for DoubleREwardsAdsCallBack, which adds these whole totals to the account
                // once more.
                hard = totalGold;
                soft = totalCash;
                PulseEffect(CurrentCurrency, WelbeVel.Singleton<Account>.Instance.SoftCurrency,
                    WelbeVel.Singleton<Account>.Instance.HardCurrency, (Speed * 5));
                break;
                #endregion
        }

        // Runs for every FailType after the switch and saves the account changes made above.
        WelbeVel.Singleton<Account>.Instance.SaveSpecials();
    }
    /// <summary>
    /// Shown on a win, hidden on a loss and again once RewardVideoComplete runs.
    /// </summary>
    public GameObject doubleRawardsButton;
    int hard;
    int soft;
    /// <summary>
    /// Asks the SDK to play a double-rewards video with RewardVideoComplete as the callback.
    /// </summary>
    public void DoubleRewardsAds()
    {
        SingleData<UnityCallSDK>.Instance.DoubleRawards(RewardVideoComplete);
    }
    /// <summary>
    /// Adds the stored win totals again, apart from RewardVideoComplete; the amounts are those the
    /// last Complete payout stored, and 0 before any.
    /// </summary>
    public void DoubleREwardsAdsCallBack()
    {
        WelbeVel.Singleton<Account>.Instance.HardCurrency += hard;
        WelbeVel.Singleton<Account>.Instance.SoftCurrency += soft;

    }
    bool isReplay(int curMission)
    {
        return true;
    }

    /// <summary>
    /// Counts a row's cash and gold text from its stored value to the target over Speed seconds,
    /// with the delay parameter only shifting the start. It uses unscaled time so it runs while the
    /// game is paused, and it writes the running value back so a later call goes on from the shown
    /// number. A row without a text skips that half.
    /// </summary>
    protected void SetBarStats(StatsBar statsBar, float delay, float cash = 0, float gold = 0, bool invert = false, bool fade = true)
    {
        if (statsBar.CashText != null)
        {
            Tween cashTween = DOVirtual.Float(statsBar.CurrentCashCount, cash, Speed, (a) =>
            {
                statsBar.CurrentCashCount = a;
                statsBar.CashText.text =  Mathf.Round(a).ToString();
                Debug.Log("statsBar.CashText.text = " + statsBar.CashText.text);
            }).SetUpdate(true).SetDelay(delay);

            _tweenPool.Add(cashTween);
        }

        if (statsBar.GoldText != null)
        {
            Tween goldTween = DOVirtual.Float(statsBar.CurrentGoldCount, gold, Speed, (a) =>
            {
                statsBar.CurrentGoldCount = a;
                // Gold is shown with a leading "+ ", e.g. 14 as "+ 14".
                statsBar.GoldText.text = "+ " + Mathf.Round(a);
            }).SetUpdate(true).SetDelay(delay);

            _tweenPool.Add(goldTween);

        }

        // Alpha drops to 0 at once so the row stays hidden until its delayed 0.5 s fade-in.
        if (statsBar.CanvasGroup != null && fade)
        {
            statsBar.CanvasGroup.alpha = 0.0f;
            statsBar.CanvasGroup.DOFade(1, 0.5f).SetUpdate(true).SetDelay(delay);
        }
    }

    /// <summary>
    /// Punches a balance icon only when the new amount differs from the stored count and the icon
    /// transform exists. The text shows the old count now and switches to the new amount when the
    /// delayed punch starts, so the number changes with the pulse.
    /// </summary>
    protected void PulseEffect(StatsBar CurrentCurrency, int newCashCurrency, int newGoldCurrency, float delay)
    {
        if (CurrentCurrency.CashObject != null && newCashCurrency != CurrentCurrency.CurrentCashCount)
        {
            if (CurrentCurrency.CashText != null)
            {
                CurrentCurrency.CashText.text = CurrentCurrency.CurrentCashCount.ToString();
            }

            Tween cashTween =
            CurrentCurrency.CashObject.DOPunchScale(new Vector3(0.4f, 0.4f, 0.4f), 0.6f, 5, 1).SetDelay(delay).SetUpdate(true).OnStart(() =>
            {
                if (CurrentCurrency.CashText != null)
                {
                    CurrentCurrency.CashText.text = newCashCurrency.ToString();
                }
            });

            _tweenPool.Add(cashTween);
        }

        if (CurrentCurrency.GoldObject != null && newGoldCurrency != CurrentCurrency.CurrentGoldCount)
        {
            if (CurrentCurrency.GoldText != null)
            {
                CurrentCurrency.GoldText.text = CurrentCurrency.CurrentGoldCount.ToString();
            }

            Tween goldTween =
            CurrentCurrency.GoldObject.DOPunchScale(new Vector3(0.4f, 0.4f, 0.4f), 0.6f, 5, 1).SetDelay(delay).SetUpdate(true).OnStart(() =>
            {
                if (CurrentCurrency.GoldText != null)
                {
                    CurrentCurrency.GoldText.text = newGoldCurrency.ToString();
                }
            });

            _tweenPool.Add(goldTween);
        }
    }

    /// <summary>
    /// The RewardVideo button pays the video reward directly, without going through
    /// DoubleRewardsAds.
    /// </summary>
    protected void OnClick()
    {
        RewardVideoComplete();
    }

    /// <summary>
    /// Kill(false) stops the tweens where they are without jumping to their end values, so texts
    /// keep their last shown numbers; the list is then emptied.
    /// </summary>
    public void KillAllTweens()
    {
        foreach (Tween tween in _tweenPool)
        {
            tween.Kill(false);
        }

        _tweenPool.Clear();
    }

    /// <summary>
    /// Second payout for the shown outcome, hiding the double-rewards button first. A loss adds
    /// GoldReward gold, and a win adds the base mission reward once more after the daily doubling
    /// and replay reduction.
    /// </summary>
    protected virtual void RewardVideoComplete()
    {
        doubleRawardsButton.SetActive(false);

        switch (FailType)
        {
            case eFailType.Failed:
                WelbeVel.Singleton<Account>.Instance.HardCurrency += GoldReward;
                PulseEffect(CurrentCurrency, WelbeVel.Singleton<Account>.Instance.SoftCurrency,
                    WelbeVel.Singleton<Account>.Instance.HardCurrency, 0.2f);

                // As after a win, the reward is had once in the same screen.
                RewardVideo.Interactable = false;

                AnalyticsManager.CreateEvent("VideoRewards", "2 Gold after Loss");
                break;

            case eFailType.Complete:

                // The balance row starts from the current account so the pulse after the new
                // credit sees a change.
                CurrentCurrency.CurrentCashCount = WelbeVel.Singleton<Account>.Instance.SoftCurrency;
                CurrentCurrency.CurrentGoldCount = WelbeVel.Singleton<Account>.Instance.HardCurrency;

                int totalSoftCurrency, totalHardCurrency;
                if (_missionReward != null)
                {
                    totalSoftCurrency = _missionReward.SoftCurrencyReward;
                    if (WelbeVel.Singleton<LoadInScenes>.Instance.isDailyMission)
                    {
                        totalSoftCurrency *= 2;
                    }
                    totalHardCurrency = _missionReward.HardCurrencyReward;
                }
                else
                {
                    totalSoftCurrency = _specialMissionReward.SoftCurrencyReward;
                    totalHardCurrency = _specialMissionReward.HardCurrencyReward;
                }
                // Unlike the first payout, this has no Skipped check, so a skipped replay still
                // gets half the soft reward here; a daily mission is never halved, as there.
                if (!WelbeVel.Singleton<LoadInScenes>.Instance.isDailyMission && LevelManager.IsLevelCompleted(-1, -1) && !LevelManager.Instance.DidJustComplete())
                {
                    totalSoftCurrency /= 2;
                    totalHardCurrency = 0;
                }

                WelbeVel.Singleton<Account>.Instance.HardCurrency += totalHardCurrency;
                WelbeVel.Singleton<Account>.Instance.SoftCurrency += totalSoftCurrency;

                // The reward row is given twice the base as its new target and counts on from its
                // shown value, e.g. 150 to 300.
                SetBarStats(MissionRewardBar, 0.2f, totalSoftCurrency * 2, totalHardCurrency * 2);

                // Rebuilt with the stored bonus and stats, e.g. base 150, bonus 30, drops 100,
                // repair 500, units 500 gives 300 + 30 + 100 − 500 + 500 = 430.
                int totalCash = ((totalSoftCurrency * 2) + softBonus + _itemDropsMoney - _repairCost + _unitsDestroyed);
                int totalGold = ((totalHardCurrency * 2) + hardBonus + _itemDropsGold);

                SetBarStats(TotalBar, Speed, totalCash, totalGold);

                PulseEffect(CurrentCurrency, WelbeVel.Singleton<Account>.Instance.SoftCurrency,
                    WelbeVel.Singleton<Account>.Instance.HardCurrency, (Speed * 2));

                RewardVideo.Interactable = false;

                AnalyticsManager.CreateEvent("VideoRewards", "Double Reward after Win");
                break;
        }
    }

    /// <summary>
    /// Sets the PlayerPrefsManager flag, resets a TryOuts value of 1 to 0 while other values stay,
    /// and returns to the menu through EventManager.LoadMenu.
    /// </summary>
    public void HowStengthenClick()
    {
        PlayerPrefsManager.howStrengthen = true;
        var data = PlayerPrefs.GetInt("TryOuts");
        if (data == 1)
        {
            PlayerPrefs.SetInt("TryOuts", 0);

        }
        EventManager.LoadMenu();
    }
}
