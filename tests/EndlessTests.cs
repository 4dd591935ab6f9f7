/*
 * Plays endless mode from the GameModes button through waves, deaths, the repair offer and the
 * reward screens. StartEndless registers a builder for each scene that endless mode loads, then
 * boots and enters the mode; the base class runs each builder from sceneLoaded, so the Endless
 * handles are filled only once those loads finish. Tests then advance time, kill enemies with
 * overwhelming damage, damage the player and tap the repair, reward and continue buttons. They
 * check enemy counts, active menus, the account, the recorded SDK and analytics calls, and the
 * texts on the finish screens.
 */
using System.Collections.Generic;
using System.Linq;
using com.obritra.sdk;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.Analytics;
using WelbeVel.LoadingScreen;
using WelbeVel.UI;
using Xunit;

// Endless mode, from the PlayEndless button through waves, the revive and the rewards.
public class EndlessTests : GameTest
{
    // What the "Endless" scene holds, as the tests use it.
    class Endless
    {
        public EndlessManager Manager;
        public EndlessEventsHandler Events, FailEvents;
        public GameObject Objectives, ClearAnimation, FailAnimation, RepairMenu, Repair, Close;
        public EndlessFinishUI Complete, End;
        public GameObject DoubleReward, Continue;
        /// <summary>
        /// The player is looked up on each read rather than stored, because PlayerSpawner creates
        /// it after the scene is built.
        /// </summary>
        public PlayerHealth Player => Object.FindObjectOfType<PlayerHealth>();
        /// <summary>
        /// The objective is the first Text under Objectives, which is a line made from the
        /// ObjectiveLine prefab.
        /// </summary>
        public string Objective => Objectives.GetComponentInChildren<Text>().text;
    }

    /// <summary>
    /// The analytics lists are reached through the type, and xUnit builds a new instance for each
    /// test, so clearing them here gives every test empty lists.
    /// </summary>
    public EndlessTests()
    {
        AnalyticsManager.Events.Clear();
        AnalyticsManager.Screens.Clear();
    }

    /// <summary>
    /// The object is parented before its active flag is set, so a child of an inactive parent stays
    /// dormant whatever it is given.
    /// </summary>
    static GameObject Child(string name, GameObject parent, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Adds a UIButton wired to onClick so that EngineHost.Click or a path Click can trigger it.
    /// </summary>
    static GameObject Button(string name, GameObject parent, UnityEngine.Events.UnityAction onClick)
    {
        var go = Child(name, parent);
        go.AddComponent<UIButton>().onClick.AddListener(onClick);
        return go;
    }

    /// <summary>
    /// Every call adds new "Cash" and "Gold" children under the same screen, so their names repeat
    /// and tests read them through the bar fields rather than by path.
    /// </summary>
    static MissionFinishUI.StatsBar Bar(GameObject screen) => new MissionFinishUI.StatsBar { CashText = Child("Cash", screen).AddComponent<Text>(), GoldText = Child("Gold", screen).AddComponent<Text>() };

    static EndlessFinishUI FinishScreen(string name, GameObject canvas, MissionFinishUI.eFailType type)
    {
        // The screen starts inactive, so it stays hidden and does not wake until a menu opens it.
        var go = Child(name, canvas, false);
        return Build<EndlessFinishUI>(go, f =>
        {
            f.FailType = type;
            f.MissionRewardBar = Bar(go);
            f.GoldenShipBonus = Bar(go);
            f.UnitsDestroyedBar = Bar(go);
            f.ItemDropsBar = Bar(go);
            f.RepairBar = Bar(go);
            f.TotalBar = Bar(go);
            f.CurrentCurrency = Bar(go);
            f.SpecialWeaponShopCurrency = Bar(go);
            f.RewardVideo = Child("RewardVideo", go).AddComponent<UIButton>();
            f.RepairVideo = Child("RepairVideo", go).AddComponent<UIButton>();
            f.RepairPulse = Child("RepairPulse", go);
        });
    }

    /// <summary>
    /// One UnityEvent is shared by open, disable and closed, so a listener on any of them would
    /// hear all three; no test adds one. Id is the object's name, which is what MenuButton's MenuId
    /// "WaveComplete" matches.
    /// </summary>
    static MenuInfo Menu(GameObject rect)
    {
        var none = new UnityEngine.Events.UnityEvent();
        return new MenuInfo { Id = rect.name, Name = rect.name, MenuRect = (RectTransform)rect.transform, MenuOpen = none, MenuDisable = none, MenuClosed = none };
    }

    // Endless mode started from the first scene's game modes, its scenes filled as loaded: in
    // "Endless" the player's spawner, the spawn points, the manager with a small and a boss enemy
    // and the endless menus (wave complete with a menu button); in Essentials the objectives; each
    // result animation with its handler.
    Endless StartEndless(int startWeight = 2, int bossInterval = 0)
    {
        var s = new Endless();
        // Registered before Boot, so the builders are in place when the mode loads these scenes.
        SceneContent["Endless"] = () =>
        {
            var prefabs = new GameObject("Prefabs");
            // Prefabs is made inactive before the enemy template is added, so the template never
            // wakes and FindGameObjectsWithTag, which skips inactive objects, never counts it.
            prefabs.SetActive(false);
            var enemy = Child("Enemy", prefabs);
            enemy.tag = "Enemy";
            enemy.AddComponent<Health>();
            enemy.AddComponent<EndlessAI>();
            new GameObject("PlayerSpawner").AddComponent<PlayerSpawner>();
            var spawns = new GameObject("Spawns");
            Child("Spawn1", spawns).transform.position = new Vector3(200, 0, 0);
            Child("Spawn2", spawns).transform.position = new Vector3(0, 0, 300);
            s.Manager = Build<EndlessManager>(new GameObject("EndlessManager"), m =>
            {
                // Type 0 costs weight 1. With the defaults, wave 1 (budget 2) holds two of them,
                // and with a start weight of 6 wave 2 holds seven and then the type 1 boss.
                m.Enemies = new[]
                {
                    new EndlessManager.EndlessEnemy { Type = (TankType)0, StartLevel = 1, Weight = 1 },
                    new EndlessManager.EndlessEnemy { Type = (TankType)1, StartLevel = 5, Weight = 5 }
                };
                // The budget grows by one per wave, e.g. 6 then 7, and a 10 % stat rise gives wave
                // 2 enemies a max health of 110.
                m.StartWeight = startWeight;
                m.WeightIncreasePerLevel = 1;
                m.StatsIncreasePerLevel = 10;
                // 0 by default, as the tests without a boss expect. A value of 2 puts a boss in
                // wave 2.
                m.BossSpawnInterval = bossInterval;
                m.SpawnsParent = spawns.transform;
                m.EnemyPrefab = enemy;
            });
            var canvas = new GameObject("Canvas");
            var hud = Child("HUD", canvas);
            s.RepairMenu = Child("EmergencyRepair", canvas);
            var repair = s.RepairMenu.AddComponent<EmergencyRepair>();
            s.Repair = Button("Repair", s.RepairMenu, repair.WatchAd);
            s.Close = Button("Close", s.RepairMenu, repair.Close);
            s.Complete = FinishScreen("WaveComplete", canvas, MissionFinishUI.eFailType.Complete);
            s.End = FinishScreen("EndofEndless", canvas, MissionFinishUI.eFailType.End);
            s.DoubleReward = Button("DoubleReward", s.Complete.gameObject, s.Complete.DoubleRewardsAds);
            // Continue both loads the next wave and, through the MenuButton below, closes
            // WaveComplete.
            s.Continue = Button("Continue", s.Complete.gameObject, s.Manager.LoadNextWave);
            Button("Menu", s.Complete.gameObject, EventManager.LoadMenu);
            Build<MenuButton>(s.Continue, b => { b.Type = MenuButton.ButtonType.CloseMenu; b.MenuId = "WaveComplete"; });
            Build<MenuManager>(new GameObject("MenuManager"), m =>
            {
                // HUD is the first and startup menu, which is why analytics records "Menu
                // name:HUD".
                m.Menus = new[] { Menu(hud), Menu(s.RepairMenu), Menu(s.Complete.gameObject), Menu(s.End.gameObject) };
                m.StartupMenu = "HUD";
            });
        };
        SceneContent["Essentials"] = () =>
        {
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            var line = Child("ObjectiveLine", prefabs);
            line.AddComponent<Text>();
            s.Objectives = new GameObject("Objectives");
            Build<MissionObjectiveUI>(s.Objectives, o => o.ObjectiveTextPrefab = line);
        };
        SceneContent["EndlessClearAnimation"] = () =>
        {
            s.ClearAnimation = new GameObject("EndlessClearAnimation");
            s.ClearAnimation.SetActive(false);
            // One array serves both fields, so the handler shows the clear animation when a wave
            // ends and hides it when its finish is signalled.
            s.Events = Build<EndlessEventsHandler>(new GameObject("ClearEvents"), e => e.EnableOnWaveEnd = e.DisableOnWaveClearAnimationFinished = new[] { s.ClearAnimation });
        };
        SceneContent["EndlessFailAnimation"] = () =>
        {
            s.FailAnimation = new GameObject("EndlessFailAnimation");
            s.FailAnimation.SetActive(false);
            s.FailEvents = Build<EndlessEventsHandler>(new GameObject("FailEvents"), e => e.EnableOnWaveFailed = e.DisableOnWaveFailedAnimationFinished = new[] { s.FailAnimation });
        };
        // The four frames let the additive loads complete and the builders fill s before it is
        // returned.
        Boot();
        Click("MainMenu/PlayBTN");
        Click("GameModes/EndlessBTN");
        Step(4);
        return s;
    }

    /// <summary>
    /// Enemies are found by tag and filtered by Health.IsAlive, so killed ones still in the scene
    /// are not counted.
    /// </summary>
    static GameObject[] Alive() => GameObject.FindGameObjectsWithTag("Enemy").Where(e => e.GetComponent<Health>().IsAlive()).ToArray();

    static List<EndlessAI> KillAlive()
    {
        // The EndlessAI list is taken before the damage, so it records which enemies were killed
        // and in what order; 1e6 damage is far above any health used here.
        var killed = Alive().Select(e => e.GetComponent<EndlessAI>()).ToList();
        killed.ForEach(e => e.GetComponent<Health>().TakeDamage(1e6f));
        return killed;
    }

    // Wave 1 (weight 2): two small enemies, spawned 5 s apart, killed, then the clear animation ends.
    static void ClearWave(Endless s, float seconds = 11)
    {
        Wait(seconds);
        KillAlive();
        // No animation runs here, so the finish is signalled by hand, and that opens WaveComplete.
        s.Events.WaveClearedAnimationFinished();
    }

    /// <summary>
    /// Returns the first argument of each recorded getGameProgress call, in call order.
    /// </summary>
    static string[] Progress() => U3dPlugin.Calls.Where(c => c.Method == "getGameProgress").Select(c => c.Args[0]).ToArray();

    [Fact]
    public void PlayEndlessReportsProgressAndLoadsTheEndlessScenesBehindTheLoadingScreen()
    {
        Boot();
        Wait(2.5f); // the start's loading screen is gone
        Click("MainMenu/PlayBTN");
        // The calls are cleared so that Progress sees only what the Endless tap reports.
        U3dPlugin.Calls.Clear();
        // No frame is stepped after the tap, so the loading screen and the analytics event must
        // appear within the click itself.
        EngineHost.Click(Find("GameModes/EndlessBTN"));
        Assert.NotNull(Find("LoadingScreen/Content"));
        Assert.Contains(new KeyValuePair<string, string>("GameModes", "Endless"), AnalyticsManager.Events);
        Assert.Equal(new[] { "Endless", "EndlessPlayer" }, Progress());

        Wait(1f);
        // After one second every endless scene is loaded and GUI is no longer loaded.
        foreach (string scene in new[] { "CampaignBulge", "Essentials", "EndlessClearAnimation", "EndlessFailAnimation", "Endless" })
        {
            Assert.True(Loaded(scene), scene);
        }
        Assert.False(Loaded("GUI"));
        Wait(3f);
        Assert.Null(Find("LoadingScreen/Content"));

        // Later entries on this device report "Endless" only.
        Restart();
        U3dPlugin.Calls.Clear();
        Click("MainMenu/PlayBTN");
        Click("GameModes/EndlessBTN");
        Assert.Equal(new[] { "Endless" }, Progress());
    }

    [Fact]
    public void AWaveSpawnsItsEnemiesAndClearingItOpensWaveComplete()
    {
        Endless s = StartEndless();
        Assert.Equal("Objectives/Endless Objective 1", s.Objective);
        Assert.Contains("Menu name:HUD", AnalyticsManager.Screens); // the HUD, menu 0, opened
        // The first enemy is alive by 6 s and the second by 11 s, so they arrive one at a time,
        // five seconds apart.
        Wait(6);
        Assert.Single(Alive());
        Wait(5);
        Assert.Equal(2, Alive().Length);

        // Killing the last enemy starts the clear animation at once and counts both kills.
        KillAlive();
        Assert.True(s.ClearAnimation.activeSelf);
        Assert.Equal(2, s.Manager.CurrentWaveStats.Kills);
        s.Events.WaveClearedAnimationFinished();
        Assert.False(s.ClearAnimation.activeSelf);
        Assert.True(s.Complete.gameObject.activeSelf);
    }

    [Fact]
    public void WavesKeepFiveAliveAndGrowWithABossAndStrongerEnemies()
    {
        Endless s = StartEndless(6, 2);
        // The budget is 6, but only five are alive after 41 s, and a kill is refilled within 5.1
        // s, so at most five are alive at a time.
        Wait(41);
        Assert.Equal(5, Alive().Length);
        Alive()[0].GetComponent<Health>().TakeDamage(1e6f);
        Wait(5.1f);
        Assert.Equal(5, Alive().Length);

        // One frame after LoadNextWave the enemies still alive from wave 1 are gone.
        s.Manager.LoadNextWave();
        Step();
        Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
        var spawned = new List<EndlessAI>();
        // Each spawn is killed as it arrives, so spawned keeps the order of the wave. The loop
        // gives up after 12 rounds of 5.1 s if the clear animation never starts.
        for (int i = 0; i < 12 && !s.ClearAnimation.activeSelf; i++)
        {
            Wait(5.1f);
            spawned.AddRange(KillAlive());
        }

        // Wave 2: weight 7 of small enemies, then the boss; 10 % stronger.
        Assert.Equal(Enumerable.Repeat((TankType)0, 7).Append((TankType)1), spawned.Select(e => e.TankType));
        Assert.All(spawned, e => Assert.Equal(110f, e.GetComponent<Health>().MaxHealth, 3));
        Assert.True(s.ClearAnimation.activeSelf);
    }

    [Fact]
    public void AKillWhileEnemiesAreQueuedKeepsTheSpawnsFiveSecondsApart()
    {
        StartEndless(6);
        Wait(11);
        // One enemy is killed at 11 s. At 16.5 s two are alive, so the kill did not bring the next
        // spawn forward.
        Alive()[0].GetComponent<Health>().TakeDamage(1e6f);
        Wait(5.5f);
        Assert.Equal(2, Alive().Length); // the third, 15 s in
    }

    [Fact]
    public void TheFirstDeathOffersARepairThatRestartsTheWaveAndTheSecondEndsTheRun()
    {
        Endless s = StartEndless();
        Wait(6);
        // The player is moved away so the repair can be shown to put it back at the origin.
        s.Player.transform.position = new Vector3(50, 0, 50);
        s.Player.TakeDamage(1000);
        Assert.True(s.RepairMenu.activeSelf);

        // The ad is resolved within a frame: full health, back at the origin, and the wave's
        // enemies removed so the wave starts over.
        EngineHost.Click(s.Repair);
        Step();
        Assert.False(s.RepairMenu.activeSelf);
        Assert.Equal(100f, s.Player.CurrentHealth);
        Assert.Equal(Vector3.zero, s.Player.transform.position);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
        Wait(6);
        Assert.NotEmpty(Alive());

        // A second death shows no repair offer and goes straight to the fail animation, whose end
        // opens the End screen.
        s.Player.TakeDamage(1000);
        Assert.False(s.RepairMenu.activeSelf);
        Assert.True(s.FailAnimation.activeSelf);
        s.FailEvents.WaveFailedAnimationFinished();
        Assert.False(s.FailAnimation.activeSelf);
        Assert.True(s.End.gameObject.activeSelf);
    }

    [Fact]
    public void ClosingTheRepairOfferEndsTheRun()
    {
        Endless s = StartEndless();
        // The player dies at the start of the wave, so the offer appears before any enemy has
        // spawned.
        s.Player.TakeDamage(1000);
        EngineHost.Click(s.Close);

        Assert.False(s.RepairMenu.activeSelf);
        Assert.True(s.FailAnimation.activeSelf);
    }

    [Fact]
    public void WaveCompletePaysTheWaveAndKillRewardsDoublesOnTheAdRepairsAndContinues()
    {
        Endless s = StartEndless();
        ClearWave(s);
        var account = Singleton<Account>.Instance;
        // Wave 1 pays 100 plus 2 kills × 10 = 120 soft and 1 hard, and the soft amount is saved to
        // prefs at once.
        Assert.Equal((120, 1), (account.SoftCurrency, account.HardCurrency));
        Assert.Equal(120, PlayerPrefs.GetInt("SoftCurrency"));

        // The amounts are unchanged at the click and doubled two frames later to 240 and 2, after
        // which the reward button is disabled.
        EngineHost.Click(s.DoubleReward);
        Assert.Equal(120, account.SoftCurrency);
        Step(2);
        Assert.Equal((240, 2), (account.SoftCurrency, account.HardCurrency));
        Assert.False(s.Complete.RewardVideo.Interactable);

        // After 30 damage the repair video restores 100 health and hides the repair pulse.
        s.Player.TakeDamage(30);
        EngineHost.Click(s.Complete.RepairVideo.gameObject);
        Step(2);
        Assert.Equal(100f, s.Player.CurrentHealth);
        Assert.False(s.Complete.RepairPulse.activeSelf);

        // Continue hides WaveComplete, time runs at normal speed, and the objective moves on to
        // wave 2.
        EngineHost.Click(s.Continue);
        Step();
        Assert.False(s.Complete.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("Objectives/Endless Objective 2", s.Objective);
    }

    [Fact]
    public void ASecondRunsWavePaysForItsOwnKillsOnly()
    {
        Endless s = StartEndless();
        ClearWave(s);
        // Going back to the menu and entering again reloads the scenes, and the builders fill the
        // same s again with the new objects.
        Click("Canvas/WaveComplete/Menu");
        Wait(2);
        Click("MainMenu/PlayBTN");
        Click("GameModes/EndlessBTN");
        Step(4);
        ClearWave(s);
        Assert.Equal(240, Singleton<Account>.Instance.SoftCurrency); // each run: 100 + 2 kills x 10
    }

    [Fact]
    public void RepairVideoAsksForOneAdPerClickAfterManyWaves()
    {
        Endless s = StartEndless();
        ClearWave(s);
        EngineHost.Click(s.Continue);
        // Wave 2 has a budget of 3, so it is given 16 s to spawn all three.
        ClearWave(s, 16);
        Assert.True(s.Complete.gameObject.activeSelf);

        EngineHost.Click(s.Complete.RepairVideo.gameObject);
        // Even after several waves, one tap makes exactly one ad call with argument "71".
        Assert.Single(U3dPlugin.Calls, c => c.Method == "U3dCallIOS" && c.Args[0] == "71");
    }

    [Fact]
    public void TheEndScreenShowsTheRunsTotalsWithTheKillRewardOnce()
    {
        Endless s = StartEndless();
        ClearWave(s);
        EngineHost.Click(s.Continue);
        // In wave 2 one enemy is killed, then the player dies, closes the offer and the fail
        // animation ends, and 7 s let the End screen fill.
        Wait(6);
        Alive()[0].GetComponent<Health>().TakeDamage(1e6f);
        s.Player.TakeDamage(1000);
        EngineHost.Click(s.Close);
        s.FailEvents.WaveFailedAnimationFinished();
        Wait(7);

        // Wave rewards 100 + 125 and 1 + 1, kills 3 x 10, repair of the sunk ship 100.
        Assert.Equal("225", s.End.MissionRewardBar.CashText.text);
        Assert.Equal("30", s.End.UnitsDestroyedBar.CashText.text);
        Assert.Equal("100", s.End.RepairBar.CashText.text);
        // The cash total is the reward plus kills minus the repair, 225 + 30 − 100 = 155, with the
        // kill reward counted once.
        Assert.Equal(("155", "+ 2"), (s.End.TotalBar.CashText.text, s.End.TotalBar.GoldText.text));
    }
}
