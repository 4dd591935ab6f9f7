/*
 * Runs a two-slot daily mission board. It picks two missions at random from the missions array,
 * shows their names, descriptions and rewards, and lets the player reroll a slot or launch it.
 * Slot indices, completion flags, the reroll count and the next reset time are kept in
 * SecurePlayerPrefs; Awake restores them, or seeds them first when no reset time is stored. Update
 * counts down to that reset time every frame and calls RefreshDay once it passes. RefreshDay
 * redraws both slots, restores three rerolls and moves the deadline to the next UTC midnight.
 * StartMission1 and StartMission2 take a mission number from the mission asset's name, report the
 * chosen difficulty and hand the number to the scene loader.
 */
using UnityEngine;
using WelbeVel;
using DG.Tweening;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using com.adjust.sdk;
using UnityEngine.SceneManagement;

public class DailyMissionsHandler : MonoBehaviour {
    /// <summary>
    /// Pool that both slots draw from with Random.Range(0, missions.Length), whose integer form
    /// excludes the upper bound, so a fresh draw is a valid index; saved slot numbers are indices
    /// into this array, so reordering it changes which missions they point to.
    /// </summary>
    public MissionDataObject[] missions;
    /// <summary>
    /// Every label here gets the same countdown text, rewritten each frame in Update.
    /// </summary>
    public Text[] timers;

    /// <summary>
    /// Set by SetMission1 and SetMission2; the difficulty setters and start methods read these, so
    /// a slot must be shown before either is used.
    /// </summary>
    private MissionDataObject currentMission1;
    private MissionDataObject currentMission2;

    /// <summary>
    /// Difficulty per slot, 0 until set; StartMission reports 0, 1 and 2 with their own events, and
    /// any other value still reaches EventManager.SetDifficulty but sends no progress event.
    /// </summary>
    private int mission1Difficulty;
    private int mission2Difficulty;

    private string mission1Name;
    private string mission2Name;

    /// <summary>
    /// Rerolls left today, mirrored in the missionRerolls key; RefreshDay sets it to 3 and each
    /// RefreshMission call lowers it by one.
    /// </summary>
    private int missionRerolls;
    /// <summary>
    /// UTC midnight at which the next daily reset happens, stored as the string of its ToBinary
    /// value.
    /// </summary>
    private DateTime tomorrow;
    private DateTime currentTime;

    public GameObject refreshText;
    public GameObject missionsCompletedText;

    /// <summary>
    /// Overlays shown on a slot whose completion flag is 1; Update hides both notices only while
    /// neither overlay is active.
    /// </summary>
    public GameObject mission1Deactive;
    public GameObject mission2Deactive;

    public GameObject[] rerollObj;
    public Text[] rerollCounters;

    List<AsyncOperation> asyncOperators = new List<AsyncOperation>();

    /// <summary>
    /// Inspector-filled labels for one slot; the code here writes missionName, missionDescription,
    /// gold and Money.
    /// </summary>
    [System.Serializable]
    public class Descriptions {
        public Text missionName;
        public Text missionDescription;
        public Text missionOverview;
        public Text gold;
        public Text Money;
    }

    public Descriptions DescriptionComponentsMission1;
    public Descriptions DescriptionComponentsMission2;

    void Update() {
        currentTime = WelbeVel.TimeTools.ProtectedTime.GetUTCTime();

        // The parts are TimeSpan components and are not padded, so 2 h 5 min 9 s left shows as
        // 2:5:9.
        int hours = (tomorrow - currentTime).Hours;
        int minutes = (tomorrow - currentTime).Minutes;
        int seconds = (tomorrow - currentTime).Seconds;

        for (int i = 0; i < timers.Length; i++) {
            timers[i].text = hours.ToString() + ":" + minutes.ToString() + ":" + seconds.ToString();
        }

        // RefreshDay moves tomorrow past the current time, so this fires once per reset and not on
        // every later frame.
        if (currentTime.Subtract(tomorrow).TotalSeconds > 0) {
            RefreshDay();
        }

        // Reroll buttons are hidden once no reroll is left; RefreshDay shows them again.
        if (missionRerolls <= 0) {
            for (int z = 0; z < rerollObj.Length; z++) {
                rerollObj[z].SetActive(false);
            }
        }

        // Once both overlays are gone, as after a reroll or a day reset, neither notice stays on
        // screen.
        if (!mission1Deactive.activeSelf && !mission2Deactive.activeSelf) {
            missionsCompletedText.SetActive(false);
            refreshText.SetActive(false);
        }
    }

    /// <summary>
    /// Restores saved state before the first frame; the reset check runs before the completion
    /// flags and slot numbers are read, because it may rewrite them.
    /// </summary>
    void Awake() {
        currentTime = WelbeVel.TimeTools.ProtectedTime.GetUTCTime();

        // An empty stored deadline marks a first run: the next UTC midnight, three rerolls, two
        // cleared completion flags and two random slot numbers are written.
        if (string.IsNullOrEmpty(SecurePlayerPrefs.GetString("tomorrow", string.Empty))) {
            SecurePlayerPrefs.SetString("tomorrow", WelbeVel.TimeTools.ProtectedTime.GetUTCTime().AddDays(1).Date.ToBinary().ToString());
            SecurePlayerPrefs.SetInt("missionRerolls", 3);

            SecurePlayerPrefs.SetInt("dailyMission1Completed", 0);
            SecurePlayerPrefs.SetInt("dailyMission2Completed", 0);
            SecurePlayerPrefs.SetInt("dailyMission1Number", UnityEngine.Random.Range(0, missions.Length));
            SecurePlayerPrefs.SetInt("dailyMission2Number", UnityEngine.Random.Range(0, missions.Length));
        }

        // Convert.ToInt64 and FromBinary reverse the ToBinary string, so the same DateTime comes
        // back with its kind intact.
        var dateNow = Convert.ToInt64(SecurePlayerPrefs.GetString("tomorrow", string.Empty));
        tomorrow = DateTime.FromBinary(dateNow);
        missionRerolls = SecurePlayerPrefs.GetInt("missionRerolls", 0);

        for (int i = 0; i < rerollCounters.Length; i++) {
            rerollCounters[i].text = missionRerolls.ToString();
        }

        // A positive difference means the saved deadline has passed, for example when the game was
        // closed over midnight, so the day resets before the flags are read.
        TimeSpan diff = currentTime.Subtract(tomorrow);

        if (diff.TotalSeconds > 0) {
            RefreshDay();
            Debug.Log("The day has passed :" + diff);
        }

        if (SecurePlayerPrefs.GetInt("dailyMission1Completed", 0) == 1) {
            refreshText.SetActive(true);
            mission1Deactive.SetActive(true);
        }

        if (SecurePlayerPrefs.GetInt("dailyMission2Completed", 0) == 1) {
            refreshText.SetActive(true);
            mission2Deactive.SetActive(true);
        }

        // With both slots finished, the refresh notice stays while rerolls remain; at zero the
        // completed notice replaces it.
        if (SecurePlayerPrefs.GetInt("dailyMission1Completed", 0) == 1 && SecurePlayerPrefs.GetInt("dailyMission2Completed", 0) == 1) {

            if (missionRerolls > 0) {

                refreshText.SetActive(true);
                missionsCompletedText.SetActive(false);

            }else {

                refreshText.SetActive(false);
                missionsCompletedText.SetActive(true);
                mission1Deactive.SetActive(true);
                mission2Deactive.SetActive(true);

            }
        }

        SetMission1(SecurePlayerPrefs.GetInt("dailyMission1Number", 0));

        // If slot 2 holds the same index as slot 1, slot 2 is redrawn once; slot 1 is left as
        // already shown.
        if (SecurePlayerPrefs.GetInt("dailyMission1Number", 0) == SecurePlayerPrefs.GetInt("dailyMission2Number", 0)) {
            SecurePlayerPrefs.SetInt("dailyMission2Number", UnityEngine.Random.Range(0, missions.Length));
        }

        SetMission2(SecurePlayerPrefs.GetInt("dailyMission2Number", 0));
    }

    /// <summary>
    /// Shows missions[mission] in slot 1 with its difficulty-0 reward. Money is displayed at twice
    /// what GetReward returns, so 150 shows as 300, while gold is shown as returned.
    /// </summary>
    void SetMission1(int mission) {
        currentMission1 = missions[mission];
        Debug.Log("currentMission1.SubTitle = " + currentMission1.SubTitle);
        DescriptionComponentsMission1.missionName.text = currentMission1.SubTitle;
        DescriptionComponentsMission1.missionDescription.text = currentMission1.Description;

        currentMission1.GetReward(0, out int totalMoneyReward, out int totalGoldReward);

        totalMoneyReward = totalMoneyReward * 2;

        DescriptionComponentsMission1.gold.text = totalGoldReward.ToString();
        DescriptionComponentsMission1.Money.text = totalMoneyReward.ToString();
    }

    /// <summary>
    /// Slot 2 counterpart of SetMission1, with the same doubling of money.
    /// </summary>
    void SetMission2(int mission) {
        currentMission2 = missions[mission];
        DescriptionComponentsMission2.missionName.text = currentMission2.SubTitle;
        DescriptionComponentsMission2.missionDescription.text = currentMission2.Description;

        currentMission2.GetReward(0, out int totalMoneyReward, out int totalGoldReward);

        totalMoneyReward = totalMoneyReward * 2;

        DescriptionComponentsMission2.gold.text = totalGoldReward.ToString();
        DescriptionComponentsMission2.Money.text = totalMoneyReward.ToString();
    }

    /// <summary>
    /// Stores the difficulty that StartMission1 will use and redraws slot 1's reward for it, again
    /// doubling money; currentMission1 must already be set.
    /// </summary>
    public void SetMission1Difficulty(int difficulty) {
        mission1Difficulty = difficulty;


        currentMission1.GetReward(difficulty, out int totalMoneyReward, out int totalGoldReward);

        totalMoneyReward = totalMoneyReward * 2;

        DescriptionComponentsMission1.gold.text = totalGoldReward.ToString();
        DescriptionComponentsMission1.Money.text = totalMoneyReward.ToString();
    }

    /// <summary>
    /// Slot 2 counterpart of SetMission1Difficulty.
    /// </summary>
    public void SetMission2Difficulty(int difficulty) {
        mission2Difficulty = difficulty;
        

        currentMission2.GetReward(difficulty, out int totalMoneyReward, out int totalGoldReward);

        totalMoneyReward = totalMoneyReward * 2;

        DescriptionComponentsMission2.gold.text = totalGoldReward.ToString();
        DescriptionComponentsMission2.Money.text = totalMoneyReward.ToString();
    }

    /// <summary>
    /// Launches slot 1: it marks slot 1 on LoadInScenes, saves the ship index, takes the mission
    /// number from the asset name, reports the difficulty and loads that mission's scene.
    /// </summary>
    public void StartMission1(){

        LoadInScenes.Instance.dailyMissionNumber = 1;

        Account.Instance.SaveShipIndex();

        mission1Name = currentMission1.name;

        // The name must end in two digits: for a name ending in 07, result is "07" and int.Parse
        // gives 7; any other ending makes int.Parse throw.
        var result = mission1Name.Substring(mission1Name.Length - 2);

        // The edit to mission1Name does not change number, which is parsed from result.
        if (result.StartsWith("0")) {
            mission1Name = mission1Name.Remove(mission1Name.Length - 2, 1);
        }

        var number = int.Parse(result);

        EventManager.SetMission(number);

        // Each difficulty sends a progress event on every start, plus a second one the first time,
        // guarded by a plain PlayerPrefs flag keyed by slot and difficulty, e.g. StartMission11
        // for slot 1 at difficulty 1.
        if (mission1Difficulty == 0)
        {
            UnityCallSDK.U3dCallSDKGameProgress("DialyMission1_Nom", "DialyMission1", null, null, null);

            if (PlayerPrefs.GetInt("StartMission1" + mission1Difficulty) == 0)
            {
                PlayerPrefs.SetInt("StartMission1" + mission1Difficulty, 1);
                UnityCallSDK.U3dCallSDKGameProgress("DialyMission1_NomPlayer", "DialyMission1", null, null, null);
            }
        }
        else if (mission1Difficulty == 1)
        {
            UnityCallSDK.U3dCallSDKGameProgress("DialyMisssion1_Hard", "DialyMission1", null, null, null);
            if (PlayerPrefs.GetInt("StartMission1" + mission1Difficulty) == 0)
            {
                PlayerPrefs.SetInt("StartMission1" + mission1Difficulty, 1);
                UnityCallSDK.U3dCallSDKGameProgress("DialyMisssion1_HardPlayer", "DialyMission1", null, null, null);
            }
        }
        else if (mission1Difficulty == 2)
        {
            UnityCallSDK.U3dCallSDKGameProgress("DialyMisssion1_Veteran", "DialyMission1", null, null, null);
            if (PlayerPrefs.GetInt("StartMission1" + mission1Difficulty) == 0)
            {
                PlayerPrefs.SetInt("StartMission1" + mission1Difficulty, 1);
                UnityCallSDK.U3dCallSDKGameProgress("DialyMisssion1_VeteranPlayer", "DialyMission1", null, null, null);
            }
        }
        Debug.Log("mission1Difficulty  = " + mission1Difficulty);
        // Mission number and difficulty reach EventManager before LoadDailyMission starts the
        // load.
        EventManager.SetDifficulty(mission1Difficulty);

        LoadInScenes.Instance.LoadDailyMission(number);

    }

    /// <summary>
    /// Slot 2 counterpart of StartMission1, using the StartMission2 flag keys.
    /// </summary>
    public void StartMission2() {

        LoadInScenes.Instance.dailyMissionNumber = 2;

        Account.Instance.SaveShipIndex();
        mission2Name = currentMission2.name;

        var result = mission2Name.Substring(mission2Name.Length - 2);

        if (result.StartsWith("0")) {
            mission2Name = mission2Name.Remove(mission2Name.Length - 2, 1);
        }

        var number = int.Parse(result);

        EventManager.SetMission(number);

        if (mission2Difficulty == 0)
        {
            UnityCallSDK.U3dCallSDKGameProgress("DialyMission2_Nom", "DialyMission2", null, null, null);

            if (PlayerPrefs.GetInt("StartMission2" + mission2Difficulty) == 0)
            {
                PlayerPrefs.SetInt("StartMission2" + mission2Difficulty, 1);
                UnityCallSDK.U3dCallSDKGameProgress("DialyMission2_NomPlayer", "DialyMission2", null, null, null);
            }
        }
        else if (mission2Difficulty == 1)
        {
            UnityCallSDK.U3dCallSDKGameProgress("DialyMisssion2_Hard", "DialyMission2", null, null, null);
            if (PlayerPrefs.GetInt("StartMission2" + mission2Difficulty) == 0)
            {
                PlayerPrefs.SetInt("StartMission2" + mission2Difficulty, 1);
                UnityCallSDK.U3dCallSDKGameProgress("DialyMisssion2_HardPlayer", "DialyMission2", null, null, null);
            }
        }
        else if (mission2Difficulty == 2)
        {
            UnityCallSDK.U3dCallSDKGameProgress("DialyMisssion2_Veteran", "DialyMission2", null, null, null);
            if (PlayerPrefs.GetInt("StartMission2" + mission2Difficulty) == 0)
            {
                PlayerPrefs.SetInt("StartMission2" + mission2Difficulty, 1);
                UnityCallSDK.U3dCallSDKGameProgress("DialyMisssion2_VeteranPlayer", "DialyMission2", null, null, null);
            }
        }
        EventManager.SetDifficulty(mission2Difficulty);

        LoadInScenes.Instance.LoadDailyMission(number);

    }

    /// <summary>
    /// Shows a rewarded video, then rerolls slot i; any value other than 1 rerolls slot 2.
    /// </summary>
    public void WatchAdForRefresh(int i) {
        // The reroll runs only inside this callback, so a reroll is spent only when the ad handler
        // invokes it.
        WelbeVel.Ads.VideoAdHandler.Instance.ShowRewardVideo(() => {
            if (i == 1) {
                RefreshMission1();
            }else {
                RefreshMission2();
            }
        });
    }

    /// <summary>
    /// Spends one reroll on slot 1: it saves the lower count, clears the slot's completion flag and
    /// overlay, then draws, stores and shows a new random index; Update hides the reroll buttons
    /// once the count reaches 0.
    /// </summary>
    public void RefreshMission1() {

        missionRerolls--;

        for (int i = 0; i < rerollCounters.Length; i++) {
            rerollCounters[i].text = missionRerolls.ToString();
        }

        SecurePlayerPrefs.SetInt("missionRerolls", missionRerolls);

        SecurePlayerPrefs.SetInt("dailyMission1Completed", 0);
        mission1Deactive.SetActive(false);

        SecurePlayerPrefs.SetInt("dailyMission1Number", UnityEngine.Random.Range(0, missions.Length));

        SetMission1(SecurePlayerPrefs.GetInt("dailyMission1Number", 0));

    }

    /// <summary>
    /// Slot 2 counterpart of RefreshMission1.
    /// </summary>
    public void RefreshMission2() {

        missionRerolls--;

        for (int i = 0; i < rerollCounters.Length; i++) {
            rerollCounters[i].text = missionRerolls.ToString();
        }

        SecurePlayerPrefs.SetInt("missionRerolls", missionRerolls);

        SecurePlayerPrefs.SetInt("dailyMission2Completed", 0);
        mission2Deactive.SetActive(false);

        SecurePlayerPrefs.SetInt("dailyMission2Number", UnityEngine.Random.Range(0, missions.Length));

        SetMission2(SecurePlayerPrefs.GetInt("dailyMission2Number", 0));

    }

    /// <summary>
    /// Starts a new day: it clears both flags and draws two indices, redrawing slot 2 once on a
    /// match. It then shows both slots, hides every overlay and notice, stores the next UTC
    /// midnight and restores three rerolls and the reroll buttons.
    /// </summary>
    public void RefreshDay() {

        SecurePlayerPrefs.SetInt("dailyMission1Completed", 0);
        SecurePlayerPrefs.SetInt("dailyMission1Number", UnityEngine.Random.Range(0, missions.Length));

        SecurePlayerPrefs.SetInt("dailyMission2Completed", 0);
        SecurePlayerPrefs.SetInt("dailyMission2Number", UnityEngine.Random.Range(0, missions.Length));

        if (SecurePlayerPrefs.GetInt("dailyMission1Number", 0) == SecurePlayerPrefs.GetInt("dailyMission2Number", 0)) {
            SecurePlayerPrefs.SetInt("dailyMission2Number", UnityEngine.Random.Range(0, missions.Length));
        }

        SetMission1(SecurePlayerPrefs.GetInt("dailyMission1Number", 0));
        SetMission2(SecurePlayerPrefs.GetInt("dailyMission2Number", 0));

        mission1Deactive.SetActive(false);
        mission2Deactive.SetActive(false);
        refreshText.SetActive(false);
        missionsCompletedText.SetActive(false);

        SecurePlayerPrefs.SetString("tomorrow", WelbeVel.TimeTools.ProtectedTime.GetUTCTime().AddDays(1).Date.ToBinary().ToString());
        // Reading the value back through the same string round trip keeps tomorrow equal to what
        // Awake would load later.
        tomorrow = DateTime.FromBinary(Convert.ToInt64(SecurePlayerPrefs.GetString("tomorrow", string.Empty)));

        missionRerolls = 3;
        SecurePlayerPrefs.SetInt("missionRerolls", missionRerolls);

        for (int i = 0; i < rerollCounters.Length; i++) {
            rerollCounters[i].text = missionRerolls.ToString();
        }

        for (int i = 0; i < rerollObj.Length; i++) {
            rerollObj[i].SetActive(true);
        }
    }

    public static event Action OnDoneHandler;
}
