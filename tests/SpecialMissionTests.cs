using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.Ads;
using WelbeVel.LoadingScreen;
using WelbeVel.Serialize;
using WelbeVel.UI;
using Xunit;

// Issue 5: special missions, daily missions, the shooting tutorial and Mission3Guide, from the
// menus' taps through the missions to the finish screen's payout.
public class SpecialMissionTests : GameTest
{
    // ---- Special missions ----

    [Fact]
    public void SpecialMenuShowsUnlockedDifficultiesAndStartLoadsTheMissionScenes()
    {
        SecurePlayerPrefs.SetInt("completedSpecialMission", 4);
        PlayerPrefs.SetString("SpecialDifficultyUnlocked", Xml(0, 0, 0, 0, 1));
        Managers();
        CanPlaySpecialMission menu = SpecialMenu();
        Step();

        Assert.Equal("4", menu.buttons[3].SelectedButton.Text.text);
        Assert.Equal(State.Selected, menu.buttons[3].ButtonState);
        Assert.Equal(State.InActive, menu.buttons[4].ButtonState);
        Assert.True(menu.HardButton.Interactable);
        Assert.False(menu.VeteranButton.Interactable);

        EngineHost.Click(menu.HardButton.gameObject);
        EngineHost.Click(GameObject.Find("StartSpecial"));
        Step(5);

        Assert.Equal(1, Singleton<LoadInScenes>.Instance.Difficulty);
        AssertLoaded("CampaignBulge", "Essentials", "VictoryAnimation", "DefeatAnimation", "SpecialMission4");
    }

    [Fact]
    public void SpecialMenuStepsALockedDifficultyDownAndDoesNotStartALockedMission()
    {
        Managers();
        EventManager.SetDifficulty(1);
        CanPlaySpecialMission menu = SpecialMenu();
        Step();

        Assert.Equal(0, Singleton<LoadInScenes>.Instance.Difficulty);
        Assert.Equal(0, menu.DifficultyToggleGroup.SelectedIndex);

        EngineHost.Click(GameObject.Find("NextEpisode"));
        EngineHost.Click(GameObject.Find("StartSpecial"));
        Step(5);

        Assert.False(SceneManager.GetSceneByName("SpecialMission4").isLoaded);
        Assert.True(SceneManager.GetSceneByName("GUI").isLoaded);
    }

    [Fact]
    public void SpecialMissionRunsItsObjectivesAndGlobalConditionAndScalesEnemiesToTheShip()
    {
        Managers();
        EventManager.SetSpecialMission(2);
        EventManager.SetDifficulty(1);
        Singleton<Account>.Instance.CurrentShipIndex = 5;
        TriggerObject destination = Build<TriggerObject>(new GameObject("Destination"));
        var player = new GameObject("Player") { tag = "Player" };
        var hold = new ObjectiveConditionData { ConditionType = ConditionType.TimeLimit, TimeLimit = 2, SuccessOnZero = true };
        SpecialMission mission = PlaySpecial(2, new List<ObjectiveConditionData> { hold },
            Objective(new ObjectiveConditionData { ConditionType = ConditionType.ReachDestination, Destination = destination.transform }),
            Objective(new ObjectiveConditionData { ConditionType = ConditionType.SubscribeToGlobal, GlobalIndex = 0 }));
        Step();

        Assert.Equal("Convoy 2", MissionEvents.SpecialMissionData.MissionTitle);
        Assert.Equal(400, MissionEvents.SpecialMissionData.GetDifficultyReward(1).SoftCurrencyReward);
        Assert.Equal(1.4, EventManager.RequestDifficulty(), 3);

        destination.gameObject.SendMessage("OnTriggerEnter", player.AddComponent<BoxCollider>());
        Assert.Equal(1, mission.CurrentObjectiveIndex);
        Wait(1);
        Assert.Equal(0, PlayerPrefs.GetInt("CompletedSpecial2Difficulty1"));
        Wait(1.1f);
        Assert.Equal(1, PlayerPrefs.GetInt("CompletedSpecial2Difficulty1"));
        Assert.Null(mission.CurrentMissionObjective);
    }

    [Fact]
    public void SpecialMissionFailsWhenThePlayerIsKilledOrOnAnExternalFail()
    {
        Managers();
        EventManager.SetSpecialMission(1);
        int fails = 0;
        MissionEvents.Event failed = () => fails++;
        MissionEvents.OnMissionFail += failed;
        SpecialMission first = PlaySpecial(1, null, Objective(Hold()));
        Step();
        EventManager.PlayerKilled();
        MissionEvents.ExternalCompleteMission();
        UnityEngine.Object.Destroy(first.gameObject);
        PlaySpecial(1, null, Objective(Hold()));
        Step(2);
        MissionEvents.ExternalFailMission();
        MissionEvents.OnMissionFail -= failed;

        Assert.Equal(2, fails);
        Assert.Equal(0, PlayerPrefs.GetInt("CompletedSpecial1Difficulty0"));
    }

    [Fact]
    public void SpecialWinPaysInFullUnlocksTheNextDifficultyAndRestartReplaysItForHalf()
    {
        Managers();
        SceneContent["SpecialMission2"] = () => PlaySpecial(2, null, Objective(Hold()));
        SceneContent["VictoryAnimation"] = () => FinishScreen();
        EventManager.SetSpecialMission(2);
        EventManager.SetDifficulty(1);
        Singleton<LoadInScenes>.Instance.StartScenesSpecial();
        Step(5);
        MissionEvents.ExternalCompleteMission();

        AssertPurse(400, 4);
        Assert.Equal(1, PlayerPrefs.GetInt("CompletedSpecial2Difficulty1"));
        Assert.Equal(2, LevelManager.Instance.GetSpecialDifficultyUnlocked(2));

        EventManager.RestartMission();
        Step(5);
        AssertLoaded("SpecialMission2");
        Assert.False(SceneManager.GetSceneByName("Mission1").isLoaded);
        MissionEvents.ExternalCompleteMission();

        AssertPurse(600, 4);
    }

    [Fact]
    public void SpecialWinKeepsAHigherSpecialUnlockAndLeavesTheCampaignTable()
    {
        PlayerPrefs.SetString("SpecialDifficultyUnlocked", Xml(0, 0, 2));
        Managers();
        EventManager.SetMission(3);
        EventManager.SetSpecialMission(2);
        PlaySpecial(2, null, Objective(Hold()));
        Step();
        MissionEvents.ExternalCompleteMission();

        Assert.Equal(2, LevelManager.Instance.GetSpecialDifficultyUnlocked(2));
        Assert.Equal(0, LevelManager.Instance.GetDifficultyUnlocked(3));
        Assert.Equal("", PlayerPrefs.GetString("DifficultyUnlocked", ""));
    }

    // ---- Daily missions ----

    [Fact]
    public void DailyMissionsShowTwoWithRewardsAndTimeLeftAndStartWithTheChosenDifficulty()
    {
        Managers();
        DateTime midnight = DateTime.UtcNow.AddDays(1).Date;
        SavedDay(midnight, 3, 0);
        DailyMissionsHandler daily = DailyMenu();
        Step();

        Assert.Equal("Mission05", daily.DescriptionComponentsMission1.missionName.text);
        Assert.Equal("500", daily.DescriptionComponentsMission1.Money.text);
        Assert.Equal("Mission12", daily.DescriptionComponentsMission2.missionName.text);
        Assert.Equal("3", daily.DescriptionComponentsMission2.gold.text);
        TimeSpan shown = TimeSpan.Parse(daily.timers[0].text);
        Assert.InRange((midnight - DateTime.UtcNow - shown).TotalSeconds, -2, 2);

        EngineHost.Click(GameObject.Find("Hard2"));
        Assert.Equal("3600", daily.DescriptionComponentsMission2.Money.text);
        EngineHost.Click(GameObject.Find("Start2"));
        Step(5);

        LoadInScenes loader = Singleton<LoadInScenes>.Instance;
        Assert.True(loader.isDailyMission);
        Assert.Equal(2, loader.dailyMissionNumber);
        Assert.Equal(1, loader.Difficulty);
        AssertLoaded("CampaignElAlamein", "Mission12");
    }

    [Fact]
    public void RerollsReopenASlotThreeTimesADayThenOnlyARewardedAdDoes()
    {
        Managers();
        SavedDay(DateTime.UtcNow.AddDays(1).Date, 3, 1);
        DailyMissionsHandler daily = DailyMenu();
        Step();
        Assert.True(daily.mission2Deactive.activeSelf);

        EngineHost.Click(daily.rerollObj[1]);
        EngineHost.Click(daily.rerollObj[1]);
        EngineHost.Click(daily.rerollObj[1]);
        Step();

        Assert.False(daily.mission2Deactive.activeSelf);
        Assert.Equal("0", daily.rerollCounters[0].text);
        Assert.Equal(0, SecurePlayerPrefs.GetInt("missionRerolls"));
        Assert.False(daily.rerollObj[0].activeSelf);
        EngineHost.Click(daily.rerollObj[1]);
        Assert.Equal("0", daily.rerollCounters[1].text);

        VideoAdHandler.Instance.ShowRewardVideo(() => daily.WatchAdForRefresh(1));
        Step(2);
        Assert.False(daily.mission1Deactive.activeSelf);
        Assert.Equal(0, SecurePlayerPrefs.GetInt("dailyMission1Completed"));
    }

    [Fact]
    public void ANewDayGivesThreeRerollsAgainAndReopensBothSlots()
    {
        Managers();
        SavedDay(DateTime.UtcNow.Date, 0, 1);
        DailyMissionsHandler daily = DailyMenu();
        Step();

        Assert.Equal("3", daily.rerollCounters[1].text);
        Assert.True(daily.rerollObj[0].activeSelf);
        Assert.False(daily.mission1Deactive.activeSelf);
        Assert.False(daily.mission2Deactive.activeSelf);
        Assert.Equal(0, SecurePlayerPrefs.GetInt("dailyMission2Completed"));
        Assert.Equal(DateTime.UtcNow.AddDays(1).Date, DateTime.FromBinary(long.Parse(SecurePlayerPrefs.GetString("tomorrow"))));

        EngineHost.Click(daily.rerollObj[0]);
        Assert.Equal("2", daily.rerollCounters[1].text);
        Assert.Equal(2, SecurePlayerPrefs.GetInt("missionRerolls"));
    }

    [Fact]
    public void ACompletedDailyMissionPaysDoubleAndIsMarkedDone()
    {
        StartDailyMission1();
        MissionEvents.ExternalCompleteMission();

        AssertPurse(500, 1);
        Assert.Equal(0, PlayerPrefs.GetInt("Completed5Difficulty0"));
        Assert.True(DailyMenu().mission1Deactive.activeSelf);
    }

    [Fact]
    public void TheAdDoubleOfADailyMissionBeatenInTheCampaignIsNotHalved()
    {
        PlayerPrefs.SetInt("Completed5Difficulty0", 1);
        StartDailyMission1();
        MissionEvents.ExternalCompleteMission();
        EngineHost.Click(GameObject.Find("DoubleRewards"));
        Step(2);

        AssertPurse(1000, 2);
    }

    // ---- Shooting tutorial, skips, Mission3Guide ----

    [Fact]
    public void ShootingTutorialStepsThroughItsPagesAsThePlayerActsAndCompletesMission2()
    {
        NewShootingTutorial tutorial = StartTutorial();
        Assert.True(tutorial.Pages[0].activeSelf);
        Assert.True(tutorial.SkipTutorial.activeSelf);
        foreach (string part in new[] { "MissionObjectives", "Status", "NewControls/Power-Ups", "NewControls/Pauze", "NewControls/Targetting/MissionTimeBG" })
        {
            Assert.False(Hud(part).activeSelf, part);
        }

        EngineHost.Click(Hud("NewControls/Fire"));
        Assert.True(tutorial.Pages[1].activeSelf);
        Wait(5.1f);
        Assert.True(tutorial.Pages[2].activeSelf);
        Wait(5.1f);
        Assert.True(tutorial.Pages[3].activeSelf);
        Assert.False(Hud("NewControls/Fire").activeSelf);
        Assert.False(Hud("NewControls/Power-Ups/Repair").activeSelf);

        EngineHost.Click(Hud("NewControls/Power-Ups/Flamethrower"));
        Assert.True(tutorial.Pages[4].activeSelf);
        Assert.True(Hud("Status").activeSelf);
        EngineHost.Click(Hud("NewControls/Power-Ups/Repair"));
        Assert.True(tutorial.Pages[5].activeSelf);
        Wait(5.1f);

        Assert.False(tutorial.Pages[5].activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("Completed2Difficulty0"));
        AssertPurse(100, 0);
    }

    [Fact]
    public void SkippingTheTutorialEndsMission2AndASkippedReplayPaysNothing()
    {
        PlayerPrefs.SetInt("Completed2Difficulty0", 1);
        NewShootingTutorial tutorial = StartTutorial();
        EngineHost.Click(tutorial.SkipTutorial);
        Step();

        Assert.False(tutorial.Pages[0].activeSelf);
        Assert.True(GameObject.Find("DoubleRewards").activeSelf);
        AssertPurse(0, 0);
        Assert.False(MissionEvents.Skipped);
    }

    [Fact]
    public void ASkipDoesNotCarryIntoTheNextMission()
    {
        PlayerPrefs.SetInt("Completed3Difficulty0", 1);
        Managers();
        EventManager.SetMission(4);
        Mission first = PlayMission(4, Objective(Hold()));
        MissionFinishUI screen = FinishScreen();
        Button("Skip", Build<MissionSkipper>(new GameObject("Skipper")).SkipMission);
        Step();
        EngineHost.Click(GameObject.Find("Skip"));
        AssertPurse(200, 1);

        UnityEngine.Object.Destroy(first.gameObject);
        UnityEngine.Object.Destroy(screen.gameObject);
        EventManager.SetMission(3);
        PlayMission(3, Objective(Hold()));
        FinishScreen();
        Step(2);
        MissionEvents.ExternalCompleteMission();

        AssertPurse(275, 1);
    }

    [Fact]
    public void Mission3GuideShowsItsMarkerDuringTheSecondObjectiveOnly()
    {
        Managers();
        GameObject marker = Hidden("Marker");
        Mission mission = PlayMission(3, Objective(Hold(1)), Objective(Hold(1)), Objective(Hold()));
        mission.gameObject.AddComponent<Mission3Guide>().targetGameobject = marker;
        Wait(0.9f);
        Assert.False(marker.activeSelf);
        Wait(0.2f);
        Assert.True(marker.activeSelf);
        Wait(1);
        Assert.False(marker.activeSelf);
        Assert.Equal(2, mission.CurrentObjectiveIndex);
    }

    // ---- The host's part: the objects the scenes hold ----

    // The objects kept through every scene load: progress, loader, account, data, SDK bridge.
    static void Managers()
    {
        var go = new GameObject("Managers");
        UnityEngine.Object.DontDestroyOnLoad(go);
        go.AddComponent<LevelManager>();
        go.AddComponent<LoadInScenes>();
        go.AddComponent<Account>();
        go.AddComponent<GameStats>();
        go.AddComponent<UnityCallSDK>();
        GameObject tank = Hidden("Tank");
        tank.transform.SetParent(go.transform);
        tank.AddComponent<ShipObject>().ShipData = new PlayerShipData();
        var database = go.AddComponent<Database>();
        database.Tanks.Add(new Database.Tank { Prefab = tank });
        // Special mission N pays 100 N and N gold on normal, twice that on hard, three times on veteran.
        database.SpecialMissions.AddRange(Enumerable.Range(1, 5).Select(i => new SpecialMissionDataObject
        {
            SubTitle = "Convoy " + i, EasyMoneyReward = 100 * i, EasyGoldReward = i, MediumMoneyReward = 200 * i,
            MediumGoldReward = 2 * i, HardMoneyReward = 300 * i, HardGoldReward = 3 * i,
            DifficultyModifiers = { new(), new() { BaseDifficultyModifier = 0.2f, TargetShip = 3, IncreasePerHigherShip = 0.1f } }
        }));
        go.AddComponent<LoadingScreen>().Content = Node(go.transform, "Content").gameObject;
        Step();
    }

    static CanPlaySpecialMission SpecialMenu()
    {
        UIButton[] difficulties = { Button("Normal"), Button("Hard"), Button("Veteran") };
        UIToggleGroup toggles = Build<UIToggleGroup>(new GameObject("Difficulty"), g => g.Toggles = difficulties);
        UIButton next = Button("NextEpisode");
        return Build<CanPlaySpecialMission>(new GameObject("SpecialMissions"), m =>
        {
            UISwitchMenu episodes = m.gameObject.AddComponent<UISwitchMenu>();
            episodes.Menus = Enumerable.Range(1, 5).Select(i => new GameObject("Episode" + i)).ToArray();
            episodes.NextButton = next;
            m.buttons = Enumerable.Range(1, 5).Select(i => Build<ButtonStateGroup>(new GameObject("Special" + i), b =>
            {
                b.ActiveButton = Button("Active");
                b.InActiveButton = Button("Locked");
                b.SelectedButton = Button("Selected");
            })).ToList();
            m.DifficultyToggleGroup = toggles;
            m.HardButton = difficulties[1];
            m.VeteranButton = difficulties[2];
            m.HardLocked = new GameObject("HardLocked");
            m.VeteranLocked = new GameObject("VeteranLocked");
            Button("StartSpecial", m.StartMission);
        });
    }

    static SpecialMission PlaySpecial(int number, List<ObjectiveConditionData> globals, params MissionObjective[] objectives)
    {
        return Build<SpecialMission>(new GameObject("SpecialMission"), m =>
        {
            Set(m, "MissionNumber", (uint)number);
            Set(m, "Data", Singleton<Database>.Instance.GetSpecialMission(number));
            Set(m, "Objectives", objectives.ToList());
            Set(m, "GlobalConditions", globals ?? new List<ObjectiveConditionData>());
        });
    }

    static Mission PlayMission(int number, params MissionObjective[] objectives)
    {
        return Build<Mission>(new GameObject("Mission"), m =>
        {
            Set(m, "MissionNumber", (uint)number);
            Set(m, "Data", MissionData(number));
            Set(m, "Objectives", objectives.ToList());
        });
    }

    // Mission N pays 50 N and N / 4 gold on normal, 150 N and N / 2 on hard.
    static MissionDataObject MissionData(int number)
    {
        string name = "Mission" + number.ToString("00");
        return new MissionDataObject
        {
            name = name, SubTitle = name, EasyMoneyReward = 50 * number, EasyGoldReward = number / 4,
            MediumMoneyReward = 150 * number, MediumGoldReward = number / 2, HardMoneyReward = 250 * number, HardGoldReward = number
        };
    }

    static MissionObjective Objective(ObjectiveConditionData condition) => new MissionObjective { ObjectiveConditionData = new() { condition } };

    // Held out for the given seconds; most missions here end by an external complete.
    static ObjectiveConditionData Hold(float seconds = 999) =>
        new ObjectiveConditionData { ConditionType = ConditionType.TimeLimit, TimeLimit = seconds, SuccessOnZero = true };

    // The Complete screen; its double-rewards button asks the SDK for the rewarded ad.
    static MissionFinishUI FinishScreen()
    {
        return Build<MissionFinishUI>(new GameObject("Victory"), f =>
        {
            f.FailType = MissionFinishUI.eFailType.Complete;
            f.Difficultys = new[] { "Normal", "Hard", "Veteran" }.Select(d => new MissionFinishUI.DifficultyInfo { Difficulty = d }).ToArray();
            f.DifficultyText = Label("Difficulty");
            (f.MissionRewardBar, f.GoldenShipBonus, f.UnitsDestroyedBar, f.ItemDropsBar, f.RepairBar, f.TotalBar) = (new(), new(), new(), new(), new(), new());
            f.CurrentCurrency = new MissionFinishUI.StatsBar { CashText = Label("Cash"), GoldText = Label("Gold") };
            f.RewardVideo = Button("RewardVideo");
            f.doubleRawardsButton = Button("DoubleRewards", f.DoubleRewardsAds).gameObject;
        });
    }

    // The saved daily state: missions 0 and 1 of the list picked.
    static void SavedDay(DateTime tomorrow, int rerolls, int completed)
    {
        SecurePlayerPrefs.SetString("tomorrow", tomorrow.ToBinary().ToString());
        SecurePlayerPrefs.SetInt("missionRerolls", rerolls);
        SecurePlayerPrefs.SetInt("dailyMission1Number", 0);
        SecurePlayerPrefs.SetInt("dailyMission2Number", 1);
        SecurePlayerPrefs.SetInt("dailyMission1Completed", completed);
        SecurePlayerPrefs.SetInt("dailyMission2Completed", completed);
    }

    static DailyMissionsHandler DailyMenu()
    {
        return Build<DailyMissionsHandler>(new GameObject("DailyMissions"), d =>
        {
            d.missions = new[] { MissionData(5), MissionData(12), MissionData(20) };
            d.timers = new[] { Label("Timer") };
            d.refreshText = Hidden("RefreshText");
            d.missionsCompletedText = Hidden("AllDone");
            d.mission1Deactive = Hidden("Mission1Done");
            d.mission2Deactive = Hidden("Mission2Done");
            d.rerollObj = new[] { Button("Reroll1", d.RefreshMission1).gameObject, Button("Reroll2", d.RefreshMission2).gameObject };
            d.rerollCounters = new[] { Label("Rerolls1"), Label("Rerolls2") };
            d.DescriptionComponentsMission1 = Descriptions();
            d.DescriptionComponentsMission2 = Descriptions();
            Button("Hard2", () => d.SetMission2Difficulty(1));
            Button("Start1", d.StartMission1);
            Button("Start2", d.StartMission2);
        });
    }

    static DailyMissionsHandler.Descriptions Descriptions() => new DailyMissionsHandler.Descriptions
    {
        missionName = Label("Name"), missionDescription = Label("Description"), missionOverview = Label("Overview"),
        gold = Label("Gold"), Money = Label("Money")
    };

    // Daily slot 1 (Mission05: 250 and 1 gold) started from the list, its scenes filled.
    void StartDailyMission1()
    {
        Managers();
        SceneContent["Mission5"] = () => PlayMission(5, Objective(Hold()));
        SceneContent["VictoryAnimation"] = () => FinishScreen();
        SavedDay(DateTime.UtcNow.AddDays(1).Date, 3, 0);
        DailyMenu();
        Step();
        EngineHost.Click(GameObject.Find("Start1"));
        Step(5);
    }

    // Mission 2 (pays 100) loaded from the campaign, with the HUD and the tutorial's buttons.
    NewShootingTutorial StartTutorial()
    {
        Managers();
        NewShootingTutorial tutorial = null;
        SceneContent["VictoryAnimation"] = () => FinishScreen();
        SceneContent["Mission2"] = () =>
        {
            Transform hud = Build<GUIInputController>(new GameObject("HUD")).transform;
            foreach (string part in new[] { "MissionObjectives", "Status", "NewControls/Pauze", "NewControls/Targetting/MissionTimeBG" })
            {
                Node(hud, part);
            }
            Button("Fire", () => tutorial.NormalShot()).transform.SetParent(Node(hud, "NewControls"));
            Button("Flamethrower", () => tutorial.SpecialShot()).transform.SetParent(Node(hud, "NewControls/Power-Ups"));
            Button("Repair", () => tutorial.RepairTank()).transform.SetParent(Node(hud, "NewControls/Power-Ups"));
            PlayMission(2, Objective(Hold()));
            tutorial = Build<NewShootingTutorial>(new GameObject("Tutorial"), t =>
            {
                t.Pages = Enumerable.Range(0, 6).Select(i => new GameObject("Page" + i)).ToArray();
                t.SkipTutorial = Button("SkipTutorial", t.SkipMission).gameObject;
            });
        };
        EventManager.SetMission(2);
        Singleton<LoadInScenes>.Instance.StartScenes();
        Step(5);
        return tutorial;
    }

    static GameObject Hud(string path) => GUIInputController.Instance.transform.Find(path).gameObject;

    // A serialized field that the scene sets though the script keeps it protected.
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    static UIButton Button(string name, Action onTap = null)
    {
        UIButton button = Build<UIButton>(new GameObject(name), b => b.Text = b.gameObject.AddComponent<Text>());
        if (onTap != null)
        {
            button.onClick.AddListener(() => onTap());
        }
        return button;
    }

    static Text Label(string name) => new GameObject(name).AddComponent<Text>();

    static GameObject Hidden(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    // The child at a path under root, made where missing.
    static Transform Node(Transform root, string path)
    {
        foreach (string part in path.Split('/'))
        {
            Transform next = root.Find(part) ?? new GameObject(part).transform;
            next.SetParent(root);
            root = next;
        }
        return root;
    }

    static void AssertLoaded(params string[] scenes)
    {
        foreach (string scene in scenes)
        {
            Assert.True(SceneManager.GetSceneByName(scene).isLoaded, scene);
        }
    }

    static void AssertPurse(int soft, int gold)
    {
        Assert.Equal(soft, Account.Instance.SoftCurrency);
        Assert.Equal(gold, Account.Instance.HardCurrency);
    }

    static string Xml(params int[] values) => SerializeToString.XmlSerializeToString(values.ToList());
}
