using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.obritra.sdk;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WelbeVel.LoadingScreen;
using WelbeVel.Serialize;
using WelbeVel.UI;
using Xunit;

// Jobs of issue 4, campaign missions: choose a mission and difficulty, start it, play its
// objectives, finish with pay and unlock, what follows the mission, content lookups; then the
// rules they rest on and the four slips the issue names.
public class CampaignMissionTests : GameTest, IDisposable
{
    int _completed, _failed;
    Database _db;
    GameObject _loading;
    DialogMgr _dialog;

    public CampaignMissionTests()
    {
        MissionEvents.OnMissionComplete += OnComplete;
        MissionEvents.OnMissionFail += OnFail;
    }

    public new void Dispose()
    {
        MissionEvents.OnMissionComplete -= OnComplete;
        MissionEvents.OnMissionFail -= OnFail;
        base.Dispose();
    }

    void OnComplete() => _completed++;
    void OnFail() => _failed++;

    // 1. Choose a mission and difficulty, from the missions menu.
    [Fact]
    public void ChoosingAnUnlockedMissionAndDifficultyStartsItAndALockedOneIsRefused()
    {
        SecurePlayerPrefs.SetInt("completedLevel", 5);
        PlayerPrefs.SetString("DifficultyUnlocked", SerializeToString.XmlSerializeToString(new List<int> { 0, 1, 1, 1, 1 }));
        Managers();
        var menu = MissionsMenu(out UIButton start);
        var episodes = menu.GetComponent<UISwitchMenu>();
        Step();
        // The highest unlocked mission, 5, on episode 2; mission 6 locked; hard not won for 5.
        Assert.True(episodes.Menus[1].activeSelf);
        Assert.Equal((State.Selected, State.InActive), (menu.buttons[4].ButtonState, menu.buttons[5].ButtonState));
        Assert.False(menu.HardButton.Interactable);
        EngineHost.Click(episodes.NextButton.gameObject);
        EngineHost.Click(start.gameObject);
        Assert.Equal("无法进入关卡", _dialog.text.text);
        Assert.False(_loading.activeSelf);
        EngineHost.Click(episodes.PreviousButton.gameObject);
        EngineHost.Click(menu.buttons[3].ActiveButton.gameObject);
        Assert.True(menu.HardButton.Interactable && !menu.VeteranButton.Interactable && menu.VeteranLocked.activeSelf);
        EngineHost.Click(menu.HardButton.gameObject);
        EngineHost.Click(start.gameObject);
        Assert.True(_loading.activeSelf);
        Wait(1);
        var scenes = LoadInScenes.Instance;
        Assert.Equal((4, 2, 1), (scenes.CurrentMission, scenes.CurrentCampaign, scenes.Difficulty));
        Assert.True(Loaded("CampaignBaltics") && Loaded("Mission4") && !Loaded("Mission11"));
        Assert.False(_loading.activeSelf);
    }

    // 2. Start the mission: on the SDK's loading answer, or its five-second fallback.
    [Fact]
    public void StartingLoadsTheCampaignMissionAndSharedScenesOnTheSdkLoadingAnswer()
    {
        Managers();
        EventManager.SetMission(2);
        LoadInScenes.Instance.StartScenes();
        Assert.True(_loading.activeSelf);
        Assert.Contains(U3dPlugin.Calls, c => c.Method == "U3dCallIOS" && c.Args[0] == ADsID.Loading);
        Step(3);
        Assert.All(new[] { "CampaignBulge", "Essentials", "VictoryAnimation", "DefeatAnimation", "Mission2" }, scene => Assert.True(Loaded(scene), scene));
        Assert.False(Loaded("GUI"));
        Wait(2.5f);
        Assert.False(_loading.activeSelf);
    }

    [Fact]
    public void WithoutAnSdkAnswerTheScenesLoadAfterFiveSeconds()
    {
        Managers();
        UnityEngine.Object.FindObjectOfType<UnityCallSDK>().gameObject.SetActive(false);
        LoadInScenes.Instance.StartScenes();
        Wait(4.5f);
        Assert.False(Loaded("Mission1"));
        Wait(1);
        Assert.True(Loaded("CampaignBulge") && Loaded("Mission1"));
    }

    // 3. Play the objectives.
    [Fact]
    public void DestroyingTheTargetsThenReachingTheDestinationCompletesTheMission()
    {
        Managers();
        var hud = Hud();
        var bunkers = Targets("Bunkers", 2);
        var destination = new GameObject("Destination").AddComponent<TriggerObject>();
        var mission = BuildMission(Objective(Destroy(bunkers, 2)),
            Objective(new ObjectiveConditionData { ConditionType = ConditionType.ReachDestination, Destination = destination.transform }));
        Step();
        Assert.Equal("Objectives/Objectives Text 1/2", hud.ObjectiveText.text);
        Assert.Equal(new[] { "Bunkers <color=orange>0/2</color>" }, Lines(hud));
        Kill(bunkers.DestructibleItems[0]);
        Step();
        Assert.Equal(new[] { "Bunkers <color=orange>1/2</color>" }, Lines(hud));
        Kill(bunkers.DestructibleItems[1]);
        Step();
        Assert.Equal(1, mission.CurrentObjectiveIndex);
        Assert.Equal("Objectives/Objectives Text 2/2", hud.ObjectiveText.text);
        Assert.Equal(new[] { "Objectives/Reach Destination Objective" }, Lines(hud));
        Enter(destination, new GameObject("Enemy").AddComponent<BoxCollider>());
        Assert.Equal(0, _completed);
        Enter(destination, Player());
        Assert.Equal(1, _completed);
    }

    [Fact]
    public void HoldingOutUntilTheClockEndsSucceedsAndBeatingTheClockTooLateFails()
    {
        Managers();
        var hud = Hud();
        var bar = TimeBar();
        var mission = BuildMission(Objective(TimeLimit(2, true)), Objective(TimeLimit(1, false)));
        Step();
        Wait(0.5f);
        Assert.True(bar.TimeSlider.enabled);
        Assert.InRange(bar.TimeSlider.fillAmount, 0.6f, 0.9f);
        Assert.Equal(new[] { "Objectives/Time Limit Objective <color=red>00:01</color>" }, Lines(hud));
        Wait(1.6f);
        Assert.Equal(1, mission.CurrentObjectiveIndex);
        Assert.True(bar.TimeSlider.enabled);
        Wait(1.2f);
        Assert.Equal((0, 1), (_completed, _failed));
        Assert.False(bar.TimeSlider.enabled);
    }

    [Fact]
    public void EscortingEveryTruckToTheWaypointSucceedsAndEachArrivalCountsOnce()
    {
        Managers();
        var convoy = Targets("Trucks", 2, convoy: true);
        BuildMission(Objective(Protect(2, convoy)));
        Step();
        var waypoint = convoy.GetComponentInChildren<TriggerObject>();
        Enter(waypoint, convoy.DestructibleItems[0]);
        Enter(waypoint, convoy.DestructibleItems[0]);
        Assert.Equal(0, _completed);
        Enter(waypoint, convoy.DestructibleItems[1]);
        Assert.Equal(1, _completed);
    }

    [Fact]
    public void AnEnableObjectsObjectiveShowsItsObjectsAndAWonMissionNoLongerFails()
    {
        Managers();
        var hud = Hud();
        var radio = new GameObject("Radio");
        radio.SetActive(false);
        BuildMission(Objective(new ObjectiveConditionData { ConditionType = ConditionType.EnableGameObjects, EnableGameObjects = new[] { radio },
            ObjectiveDescriptionKey = "Find the radio" }));
        Step();
        Assert.True(radio.activeSelf);
        Assert.Equal(new[] { "Find the radio" }, Lines(hud));
        MissionEvents.ClearEnableGameObjectsCondition();
        Assert.Equal(1, _completed);
        EventManager.PlayerKilled();
        Assert.Equal(0, _failed);
    }

    [Fact]
    public void AnObjectiveOnAGlobalConditionAlreadyMetCompletesAtOnce()
    {
        Managers();
        var bunkers = Targets("Bunkers", 1);
        var global = new ObjectiveConditionData { ConditionType = ConditionType.SubscribeToGlobal, GlobalIndex = 0 };
        var mission = BuildMission(Objective(global), Objective(global));
        Serialized(mission, "GlobalConditions", new List<ObjectiveConditionData> { Destroy(bunkers, 1) });
        Step();
        Kill(bunkers.DestructibleItems[0]);
        Step();
        Assert.Equal((2, 1), (mission.CurrentObjectiveIndex, _completed));
    }

    // 4. Finish: LevelManager records, then the screen of the outcome pays.
    [Fact]
    public void WinningSavesTheCompletionUnlocksTheNextMissionAndPaysEveryTally()
    {
        Managers(soft: 1000);
        var complete = FinishScreen(MissionFinishUI.eFailType.Complete);
        FinishScreen(MissionFinishUI.eFailType.Failed);
        var player = Player();
        var bunkers = Targets("Bunkers", 1);
        BuildMission(Objective(Destroy(bunkers, 1)));
        Step();
        player.TakeDamage(20);
        EventManager.Pickup(PickupType.Cash, 30);
        EventManager.Pickup(PickupType.Gold, 2);
        Kill(bunkers.DestructibleItems[0]);
        Wait(7);
        // Reward 300 + ship bonus 150 + kill 10 + cash 30 - repair 20; gold 5 + bonus 2 + 2.
        Assert.Equal((1470, 9), Currency());
        Assert.Equal(("470", "+ 9"), (complete.TotalBar.CashText.text, complete.TotalBar.GoldText.text));
        Assert.True(complete.doubleRawardsButton.activeSelf);
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("Completed1Difficulty0"), PlayerPrefs.GetInt("AskToRate")));
        Assert.Equal(2, SecurePlayerPrefs.GetInt("completedLevel", 1));
        Assert.Contains(U3dPlugin.Calls, c => c.Args[0] == "Mission_NomCompletePlayer");
        Assert.Contains(U3dPlugin.Calls, c => c.Method == "U3dCallIOS" && c.Args[0] == ADsID.Win);
    }

    [Fact]
    public void LosingTheShipPaysKillsAndPickupsLessRepairAndSendsNoWinInterstitial()
    {
        Managers(soft: 1000);
        FinishScreen(MissionFinishUI.eFailType.Complete);
        var failed = FinishScreen(MissionFinishUI.eFailType.Failed);
        var player = Player();
        var bunkers = Targets("Bunkers", 2);
        BuildMission(Objective(Destroy(bunkers, 2)));
        Step();
        EventManager.Pickup(PickupType.Cash, 30);
        Kill(bunkers.DestructibleItems[0]);
        player.TakeDamage(1000);
        Wait(3);
        // Kill 10 + cash 30 - repair 100; no reward, nothing saved as completed.
        Assert.Equal((940, 0), Currency());
        Assert.Equal(1, _failed);
        Assert.False(failed.doubleRawardsButton.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("Completed1Difficulty0"));
        Assert.Contains(U3dPlugin.Calls, c => c.Args[0] == "Mission_NomFailed");
        Assert.DoesNotContain(U3dPlugin.Calls, c => c.Method == "U3dCallIOS" && c.Args[0] == ADsID.Win);
    }

    [Fact]
    public void AReplayPaysHalfTheRewardAndTheDoubleRewardPaysThatAgainOnlyAfterAWatchedAd()
    {
        PlayerPrefs.SetInt("Completed1Difficulty0", 1);
        Managers();
        var complete = FinishScreen(MissionFinishUI.eFailType.Complete);
        Win();
        // Half of 300 and no gold, + ship bonus 75.
        Assert.Equal((225, 0), Currency());
        U3dPlugin.AdsAvailable = false;
        EngineHost.Click(complete.doubleRawardsButton);
        Step(2);
        Assert.Equal((225, 0), Currency());
        Assert.Equal("暂无广告", _dialog.text.text);
        U3dPlugin.AdsAvailable = true;
        EngineHost.Click(complete.doubleRawardsButton);
        Step(2);
        Assert.Equal((375, 0), Currency());
        Assert.False(complete.doubleRawardsButton.activeSelf);
    }

    // 5. After the mission.
    [Fact]
    public void NextRestartAndMenuLoadTheNextMissionTheSameOneAgainAndTheMenu()
    {
        Managers();
        LoadInScenes.Instance.StartScenes();
        Wait(3);
        Tap("nextBtn", EventManager.LoadNextMission);
        Wait(3);
        Assert.True(Loaded("CampaignBulge") && Loaded("Mission2") && !Loaded("Mission1"));
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("Mission2"));
        var enemy = new GameObject("Enemy");
        Tap("ReplayBTN", EventManager.RestartMission);
        Wait(3);
        Assert.True(Loaded("Mission2") && enemy == null);
        Tap("MenuBTN", EventManager.LoadMenu);
        Wait(3);
        Assert.True(Loaded("GUI"));
        Assert.False(Loaded("Mission2") || Loaded("CampaignBulge") || Loaded("Essentials"));
    }

    [Fact]
    public void WinningACampaignsLastMissionUnlocksAndLoadsTheNextDifficulty()
    {
        Managers();
        EventManager.SetMission(3);
        var finished = DifficultyScreens();
        Win();
        Assert.True(finished.GameCompletedScreen.activeSelf && finished.HigherDifficultyAvailable.activeSelf);
        Assert.False(finished.CompletedHighestDifficulty.activeSelf);
        Assert.Equal(1, LevelManager.Instance.GetDifficultyUnlocked(2));
        Tap("NextDifficulty", finished.LoadNewDifficulty);
        Wait(3);
        Assert.Equal(1, LoadInScenes.Instance.Difficulty);
        Assert.True(Loaded("Mission4"));
    }

    [Fact]
    public void ADailyMissionHidesTheNextAndReplayButtons()
    {
        Managers();
        LoadInScenes.Instance.LoadDailyMission(5);
        Wait(3);
        var replay = MakeButton(null, "ReplayBTN").gameObject;
        var next = MakeButton(null, "nextBtn").gameObject;
        next.AddComponent<DailyMissionCheck>();
        Step();
        Assert.True(Loaded("Mission5"));
        Assert.False(next.activeSelf || replay.activeSelf);
    }

    // 6. Content lookups.
    [Fact]
    public void DatabaseFindsContentByIdOrTypeAndLoadsAMissingAssetFromItsPathOnce()
    {
        var db = new GameObject("Database").AddComponent<Database>();
        MissionDataObject first = new MissionDataObject(), second = new MissionDataObject();
        db.Missions.AddRange(new[] { first, second });
        db.Tanks.Add(new Database.Tank { ID = "Tiger", Path = "Tanks/Tiger" });
        db.Guns.Add(new Database.Gun { ID = "88", Path = "Guns/88" });
        db.Enemies.Add(new Database.Enemy { Path = "Enemies/Panzer" });
        db.Projectiles.Add(new Database.Projectile { Path = "Shells/AP", HitEffectPath = "Effects/Hit" });
        db.Pickups.Add(new Database.Pickup { Type = PickupType.Cash, Path = "Pickups/Cash" });
        db.Flags.Add(new Database.Flag { ID = "DE", Path = "Flags/DE", Path2 = "Flags/DE_Texture" });
        (Sprite icon, Texture texture) = (new Sprite { name = "Flags/DE" }, new Texture());
        Resources.Register("Flags/DE", icon);
        Resources.Register("Flags/DE_Texture", texture);
        GameObject tiger = Asset("Tanks/Tiger"), shell = Asset("Shells/AP"), hit = Asset("Effects/Hit");
        Assert.Same(second, db.GetMission(2));
        Assert.Same(first, db.GetMission(0));
        Assert.Same(tiger, db.GetTank("Tiger").Prefab);
        Assert.Same(Asset("Guns/88"), db.GetGun("88").Prefab);
        Assert.Same(Asset("Enemies/Panzer"), db.GetEnemy(default).Prefab);
        Assert.Same(shell, db.GetProjectile(default).Shell);
        Assert.Same(hit, db.GetProjectile(default).HitEffect);
        Assert.Same(Asset("Pickups/Cash"), db.GetPickup(PickupType.Cash).Prefab);
        Assert.Same(icon, db.GetFlag("DE").Icon);
        Assert.Same(texture, db.GetFlag("DE").Texture);
        Asset("Tanks/Tiger");
        Assert.Same(tiger, db.GetTank(0).Prefab);
    }

    // The slips named in the issue (the fourth, the win interstitial on the Failed screen, is
    // caught by LosingTheShipPaysKillsAndPickupsLessRepairAndSendsNoWinInterstitial).
    [Fact]
    public void ReplayingACampaignsLastMissionOnALowerDifficultyKeepsTheHigherOneUnlocked()
    {
        Managers();
        EventManager.SetMission(3);
        EventManager.SetDifficulty(1);
        EventManager.MissionComplete();
        EventManager.SetDifficulty(0);
        EventManager.MissionComplete();
        Assert.Equal(2, LevelManager.Instance.GetDifficultyUnlocked(1));
        Assert.Equal(2, SerializeToString.XmlDeserializeFromString<List<int>>(PlayerPrefs.GetString("DifficultyUnlocked", ""))[3]);
    }

    [Fact]
    public void MissionOneDropsADifficultyItDoesNotOfferBackToNormal()
    {
        Managers();
        EventManager.SetDifficulty(2);
        var menu = MissionsMenu(out _);
        Step();
        Assert.Equal((0, 0), (LoadInScenes.Instance.Difficulty, menu.DifficultyToggleGroup.SelectedIndex));
        Assert.False(menu.VeteranButton.gameObject.activeSelf);
    }

    [Fact]
    public void AProtectObjectiveOverTwoGroupsShowsOneLineAndFailsWhenAnEscortIsLost()
    {
        Managers();
        var hud = Hud();
        var escorts = Targets("Escorts", 1);
        BuildMission(Objective(Protect(2, Targets("Tankers", 1), escorts)));
        Step();
        Assert.Equal(new[] { "Tankers <color=green>2/2</color>" }, Lines(hud));
        Kill(escorts.DestructibleItems[0]);
        Assert.Equal(new[] { "Tankers <color=orange>1/2</color>" }, Lines(hud));
        Assert.Equal(1, _failed);
    }

    // ---- The host's part: the objects the scenes hold, fields set as the inspector does ----

    // The first scene's managers, kept through loads: progress, scenes, account, stats, content,
    // loading screen, dialog, ad mask, and the SDK bridge on its own object.
    void Managers(int soft = 0)
    {
        PlayerPrefs.SetInt("SoftCurrency", soft);
        var go = new GameObject("Managers");
        go.AddComponent<DontDestroyOnLoad>();
        go.AddComponent<LevelManager>();
        go.AddComponent<LoadInScenes>();
        go.AddComponent<Account>();
        go.AddComponent<GameStats>();
        _loading = Child(go, "LoadingContent", active: false);
        go.AddComponent<LoadingScreen>().Content = _loading;
        _dialog = go.AddComponent<DialogMgr>();
        _dialog.dialog = Child(go, "Dialog", active: false);
        _dialog.text = _dialog.dialog.AddComponent<Text>();
        go.AddComponent<MaskMgr>().mask = Child(go, "AdMask");
        new GameObject("UnityCallSDK").AddComponent<DontDestroyOnLoad>().gameObject.AddComponent<UnityCallSDK>();
        _db = go.AddComponent<Database>();
        var data = new MissionDataObject { EasyMoneyReward = 300, EasyGoldReward = 5, MediumMoneyReward = 400, MediumGoldReward = 6, HardMoneyReward = 500, HardGoldReward = 8 };
        _db.Missions.AddRange(Enumerable.Repeat(data, 10));
        var tank = Child(go, "T34");
        tank.AddComponent<ShipObject>().ShipData = new PlayerShipData { RewardMultiplier = 1.5f };
        _db.Tanks.Add(new Database.Tank { ID = "T34", Prefab = tank });
        Step();
    }

    // The missions menu: five episode pages with page buttons, a button group per mission on its
    // episode's page, the difficulty toggles and Start.
    static CanPlayMission MissionsMenu(out UIButton start)
    {
        var go = new GameObject("MissionsMenu");
        go.SetActive(false);
        var pages = go.AddComponent<UISwitchMenu>();
        pages.Menus = Enumerable.Range(1, 5).Select(i => Child(go, "Episode" + i)).ToArray();
        pages.NextButton = MakeButton(go.transform, "NextEpisode");
        pages.PreviousButton = MakeButton(go.transform, "PreviousEpisode");
        var menu = go.AddComponent<CanPlayMission>();
        for (int i = 1; i <= 10; i++)
        {
            var group = Child(pages.Menus[i < 4 ? 0 : 1], "Mission" + i).AddComponent<ButtonStateGroup>();
            group.OnClick = new UnityEvent();
            (group.ActiveButton, group.InActiveButton, group.SelectedButton) =
                (MakeButton(group.transform, "Active"), MakeButton(group.transform, "Locked"), MakeButton(group.transform, "Selected"));
            menu.buttons.Add(group);
        }
        var toggles = Child(go, "Difficulty").AddComponent<UIToggleGroup>();
        toggles.Toggles = new[] { "Normal", "Hard", "Veteran" }.Select(n => MakeButton(toggles.transform, n)).ToArray();
        menu.DifficultyToggleGroup = toggles;
        (menu.HardButton, menu.VeteranButton) = (toggles.Toggles[1], toggles.Toggles[2]);
        (menu.HardLocked, menu.VeteranLocked) = (Child(go, "HardLocked"), Child(go, "VeteranLocked"));
        start = MakeButton(go.transform, "Start");
        start.onClick.AddListener(menu.StartMission);
        go.SetActive(true);
        return menu;
    }

    // A mission scene's Mission; its objective lists are serialized fields.
    Mission BuildMission(params MissionObjective[] objectives)
    {
        var mission = new GameObject("Mission").AddComponent<Mission>();
        Serialized(mission, "Data", _db.Missions[0]);
        Serialized(mission, "Objectives", objectives.ToList());
        return mission;
    }

    static void Serialized(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    // A mission won through its one objective, whose objects are all found at once.
    void Win()
    {
        BuildMission(Objective(new ObjectiveConditionData { ConditionType = ConditionType.EnableGameObjects, EnableGameObjects = new GameObject[0] }));
        Step();
        MissionEvents.ClearEnableGameObjectsCondition();
        Step();
    }

    static MissionObjective Objective(params ObjectiveConditionData[] conditions) =>
        new MissionObjective { ObjectiveConditionData = conditions.ToList() };

    static ObjectiveConditionData Destroy(MissionDestructibles group, uint required) =>
        new ObjectiveConditionData { ConditionType = ConditionType.DestroyTargets, Destructibles = new[] { group }, RequiredTargets = required };

    static ObjectiveConditionData Protect(uint required, params MissionDestructibles[] groups) =>
        new ObjectiveConditionData { ConditionType = ConditionType.ProtectTargets, Destructibles = groups, RequiredTargets = required };

    static ObjectiveConditionData TimeLimit(float seconds, bool successOnZero) =>
        new ObjectiveConditionData { ConditionType = ConditionType.TimeLimit, TimeLimit = seconds, SuccessOnZero = successOnZero };

    // A group of targets, each a prop with hit points; a convoy also has its waypoint trigger.
    static MissionDestructibles Targets(string name, int count, bool convoy = false)
    {
        var group = new GameObject(name);
        group.SetActive(false);
        var targets = convoy ? group.AddComponent<ConvoyObjective>() : group.AddComponent<MissionDestructibles>();
        targets.Description = name;
        targets.DestructibleItems = Enumerable.Range(0, count).Select(i =>
        {
            var item = new GameObject(name + i);
            item.AddComponent<BoxCollider>();
            item.AddComponent<DestructiblePropHealth>().MaxHealth = 50;
            return item.transform;
        }).ToArray();
        if (convoy)
        {
            Child(group, "Waypoint").AddComponent<TriggerObject>();
        }
        group.SetActive(true);
        return targets;
    }

    static void Kill(Transform target) => target.GetComponent<Health>().TakeDamage(1000);

    static void Enter(Component trigger, Component other) => trigger.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());

    // The player's ship, tagged "Player" and registered as PlayerSpawner does.
    static PlayerHealth Player()
    {
        var ship = new GameObject("PlayerShip") { tag = "Player" };
        ship.AddComponent<BoxCollider>();
        var health = ship.AddComponent<PlayerHealth>();
        EventManager.RegisterPlayer(ship.transform);
        return health;
    }

    // The objectives HUD: the counter, and lines made from a prefab under it.
    static MissionObjectiveUI Hud()
    {
        var hud = new GameObject("Objectives").AddComponent<MissionObjectiveUI>();
        hud.ObjectiveText = new GameObject("ObjectiveCounter").AddComponent<Text>();
        hud.ObjectiveTextPrefab = new GameObject("ObjectiveLine");
        hud.ObjectiveTextPrefab.AddComponent<Text>();
        return hud;
    }

    static string[] Lines(MissionObjectiveUI hud) => hud.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();

    // The time bar: background, fill and text, set before it wakes.
    static MissionTimeSliderUI TimeBar()
    {
        var go = new GameObject("TimeBar");
        go.SetActive(false);
        go.AddComponent<Image>();
        var bar = go.AddComponent<MissionTimeSliderUI>();
        bar.TimeSlider = Child(go, "Fill").AddComponent<Image>();
        bar.ObjectiveDescriptionText = Child(go, "Text").AddComponent<Text>();
        go.SetActive(true);
        return bar;
    }

    // A result screen: difficulty, tallies, the player's currency, the old video button (hidden)
    // and the double-reward button, wired to the SDK's rewarded ad.
    static MissionFinishUI FinishScreen(MissionFinishUI.eFailType type)
    {
        var go = new GameObject(type + "Screen");
        go.SetActive(false);
        var screen = go.AddComponent<MissionFinishUI>();
        screen.FailType = type;
        screen.Difficultys = new[] { "Normal", "Hard", "Veteran" }.Select(d => new MissionFinishUI.DifficultyInfo { Difficulty = d }).ToArray();
        screen.DifficultyText = Child(go, "Difficulty").AddComponent<Text>();
        screen.MissionRewardBar = screen.GoldenShipBonus = screen.UnitsDestroyedBar = screen.ItemDropsBar = screen.RepairBar = new MissionFinishUI.StatsBar();
        screen.TotalBar = Bar(go, "Total");
        screen.CurrentCurrency = Bar(go, "Currency");
        screen.RewardVideo = MakeButton(go.transform, "RewardVideo");
        screen.RewardVideo.gameObject.SetActive(false);
        var doubleReward = MakeButton(go.transform, "DoubleReward");
        doubleReward.onClick.AddListener(screen.DoubleRewardsAds);
        screen.doubleRawardsButton = doubleReward.gameObject;
        go.SetActive(true);
        return screen;
    }

    static MissionFinishUI.StatsBar Bar(GameObject screen, string name) => new MissionFinishUI.StatsBar
    {
        CashText = Child(screen, name + "Cash").AddComponent<Text>(), GoldText = Child(screen, name + "Gold").AddComponent<Text>()
    };

    // The screens DifficultyFinished shows, hidden until a campaign's last mission is won.
    static DifficultyFinished DifficultyScreens()
    {
        var finished = new GameObject("DifficultyFinished").AddComponent<DifficultyFinished>();
        GameObject Hidden(string name) => Child(finished.gameObject, name, active: false);
        (finished.GameCompletedScreen, finished.SpecialCompletedScreen, finished.DailyCompleteScreen) = (Hidden("Completed"), Hidden("Special"), Hidden("Daily"));
        (finished.HigherDifficultyAvailable, finished.CompletedHighestDifficulty) = (Hidden("HigherDifficulty"), Hidden("HighestDifficulty"));
        return finished;
    }

    static UIButton MakeButton(Transform parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        var button = go.AddComponent<UIButton>();
        button.Text = go.AddComponent<Text>();
        return button;
    }

    // A result-screen button, wired as in the scene, tapped.
    static void Tap(string name, UnityAction onClick)
    {
        var button = MakeButton(null, name);
        button.onClick.AddListener(onClick);
        EngineHost.Click(button.gameObject);
    }

    static GameObject Child(GameObject parent, string name, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    static GameObject Asset(string path)
    {
        var asset = new GameObject(path);
        Resources.Register(path, asset);
        return asset;
    }

    static (int, int) Currency() => (Account.Instance.SoftCurrency, Account.Instance.HardCurrency);
}
