/*
 * Drives the campaign flow end to end through the host inherited from GameTest. Each fact sets
 * saved progress, registers builders in SceneContent for the scenes a mission loads, boots the
 * first scene and clicks through its menus. It then steps or waits game time and checks HUD text,
 * saved prefs, currency and the SDK calls recorded on U3dPlugin. Scenes fills SceneContent before
 * Boot so the mission, HUD and finish screens exist when their scenes load, Play adds the menu
 * clicks on top of Scenes, and Win builds on Play with a one-objective mission that the test
 * completes at once. Outcomes are counted through MissionEvents handlers that live only as long as
 * one test instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.obritra.sdk;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WelbeVel.Serialize;
using WelbeVel.UI;
using Xunit;

// Campaign missions from the first scene: choose a mission and difficulty,
// start it, play its objectives, finish with pay and unlock, what follows the mission; then the
// rules they rest on and slips in them.
public class CampaignMissionTests : GameTest, IDisposable
{
    /// <summary>
    /// Counts of MissionEvents completions and failures seen by this instance; each fact starts
    /// from zero because xUnit builds a new instance for every fact.
    /// </summary>
    int _completed, _failed;

    /// <summary>
    /// The mission events are static, so these handlers stay attached after the test unless Dispose
    /// removes them, and later tests would then see extra counts.
    /// </summary>
    public CampaignMissionTests()
    {
        MissionEvents.OnMissionComplete += OnComplete;
        MissionEvents.OnMissionFail += OnFail;
    }

    /// <summary>
    /// Because IDisposable is listed again on this class, this hiding method is the one called
    /// through the interface; it detaches the handlers first and then runs the base cleanup.
    /// </summary>
    public new void Dispose()
    {
        MissionEvents.OnMissionComplete -= OnComplete;
        MissionEvents.OnMissionFail -= OnFail;
        base.Dispose();
    }

    void OnComplete() => _completed++;
    void OnFail() => _failed++;

    // 1. Choose a mission and difficulty, and start it on the SDK's loading answer.
    [Fact]
    public void ChoosingAnUnlockedMissionAndDifficultyStartsItAndALockedOneIsRefused()
    {
        // completedLevel 5 makes mission 5 the highest unlocked one, and DifficultyUnlocked is
        // saved as an XML-serialized List<int>, the same form the lower-difficulty replay test
        // reads back.
        SecurePlayerPrefs.SetInt("completedLevel", 5);
        PlayerPrefs.SetString("DifficultyUnlocked", SerializeToString.XmlSerializeToString(new List<int> { 0, 1, 1, 1, 1 }));
        PlayerPrefs.SetInt("PlayerFirstGoGame", 1); // a returning player: missions load after the loading ad
        Boot();
        Wait(2.5f);
        Click("MainMenu/PlayBTN");
        Click("GameModes/CampaignBTN");
        // The buttons array is indexed from zero, so buttons[4] is mission 5, selected by default
        // as the highest unlocked, and buttons[5] is mission 6, still locked.
        var menu = GameObject.Find("MenuCanvas/Missions").GetComponent<CanPlayMission>();
        // The highest unlocked mission, 5, on episode 2; mission 6 locked; hard not won for 5.
        Assert.NotNull(GameObject.Find("Missions/Episode2"));
        Assert.Equal((State.Selected, State.InActive), (menu.buttons[4].ButtonState, menu.buttons[5].ButtonState));
        Assert.False(menu.HardButton.Interactable);
        // Next moves the selection to the locked mission 6, so Start must show the refusal dialog
        // and open no loading screen.
        Click("Missions/NextBTN");
        Click("Missions/StartBTN");
        Assert.Equal("无法进入关卡", TextAt("DialogMgr/Dialog/Text"));
        Assert.Null(GameObject.Find("LoadingScreen/Content"));
        Click("Missions/PreviousBTN");
        // With mission 4 selected instead, the saved difficulty list leaves Hard usable while
        // Veteran stays disabled with its lock marker shown.
        Click("Episode2/Mission4/Active");
        Assert.True(menu.HardButton.Interactable && !menu.VeteranButton.Interactable && menu.VeteranLocked.activeSelf);
        Click("Missions/Difficulty/Hard");
        // Starting shows the loading screen at once and asks the SDK for the loading ad; the
        // scenes load only after the plugin answers, which three steps are enough for.
        Click("Missions/StartBTN");
        Assert.NotNull(GameObject.Find("LoadingScreen/Content"));
        Assert.Contains(U3dPlugin.Calls, c => c.Method == "U3dCallIOS" && c.Args[0] == ADsID.Loading);
        Step(3);
        var scenes = LoadInScenes.Instance;
        // Mission 4 on difficulty 1, Hard, belongs to campaign 2, whose scene is CampaignBaltics;
        // the menu scene GUI is unloaded and no other mission scene is loaded.
        Assert.Equal((4, 2, 1), (scenes.CurrentMission, scenes.CurrentCampaign, scenes.Difficulty));
        Assert.All(new[] { "CampaignBaltics", "Essentials", "VictoryAnimation", "DefeatAnimation", "Mission4" }, s => Assert.True(Loaded(s), s));
        Assert.False(Loaded("GUI") || Loaded("Mission11"));
        // The loading screen stays up for a while after the scenes are in, and three more seconds
        // are enough for it to close.
        Wait(3);
        Assert.Null(GameObject.Find("LoadingScreen/Content"));
    }

    [Fact]
    public void WithoutAnSdkAnswerTheScenesLoadAfterFiveSeconds()
    {
        PlayerPrefs.SetInt("PlayerFirstGoGame", 1);
        Boot();
        // Deactivating the plugin object keeps the loading ad from ever answering, leaving only
        // the timeout to load the scenes.
        GameObject.Find("[U3dPlugin]").SetActive(false); // the loading ad never answers
        Click("MainMenu/PlayBTN");
        Click("GameModes/CampaignBTN");
        Click("Missions/StartBTN");
        // The fallback runs five seconds from the Start click: at 4.5 s Mission1 is not yet
        // loaded, at 5.5 s it is. With no saved progress the selection is mission 1, in
        // CampaignBulge.
        Wait(4.5f);
        Assert.False(Loaded("Mission1"));
        Wait(1);
        Assert.True(Loaded("CampaignBulge") && Loaded("Mission1"));
    }

    // 2. Play the objectives.
    [Fact]
    public void DestroyingTheTargetsThenReachingTheDestinationCompletesTheMission()
    {
        // These locals are filled by the content delegate, which runs only when the Mission4 scene
        // loads inside Play, so they are read only after Play returns.
        MissionObjectiveUI hud = null;
        MissionDestructibles bunkers = null;
        TriggerObject destination = null;
        Play(4, () =>
        {
            hud = Hud();
            bunkers = Targets("Bunkers", 2);
            destination = new GameObject("Destination").AddComponent<TriggerObject>();
            // The two objectives run in order, first destroying both bunkers and then reaching the
            // trigger, and the HUD shows only the current objective's line.
            return new[] { Objective(Destroy(bunkers, 2)), Objective(new ObjectiveConditionData { ConditionType = ConditionType.ReachDestination, Destination = destination.transform }) };
        });
        // The counter reads the current objective over the total; the line shows the group's
        // Description with the destroyed count wrapped in rich-text color tags.
        Assert.Equal("Objectives/Objectives Text 1/2", hud.ObjectiveText.text);
        Assert.Equal(new[] { "Bunkers <color=orange>0/2</color>" }, Lines(hud));
        Kill(bunkers.DestructibleItems[0]);
        // One step lets the HUD refresh after the kill before its lines are read.
        Step();
        Assert.Equal(new[] { "Bunkers <color=orange>1/2</color>" }, Lines(hud));
        Kill(bunkers.DestructibleItems[1]);
        Step();
        // The second kill completes objective 1, so the counter moves to 2/2 and the line switches
        // to the destination objective.
        Assert.Equal("Objectives/Objectives Text 2/2", hud.ObjectiveText.text);
        Assert.Equal(new[] { "Objectives/Reach Destination Objective" }, Lines(hud));
        // A collider that does not belong to the player does not meet the destination, so the
        // completion count stays at zero until the player's collider enters.
        Enter(destination, new GameObject("Enemy").AddComponent<BoxCollider>());
        Assert.Equal(0, _completed);
        Enter(destination, Player());
        Assert.Equal(1, _completed);
    }

    [Fact]
    public void HoldingOutUntilTheClockEndsSucceedsAndBeatingTheClockTooLateFails()
    {
        MissionObjectiveUI hud = null;
        MissionTimeSliderUI bar = null;
        Mission mission = Play(4, () =>
        {
            hud = Hud();
            bar = TimeBar();
            // Objective 1 lasts 2 s and succeeds when its clock runs out; objective 2 lasts 1 s
            // and fails when its clock runs out, so the run passes the first objective and then
            // fails on the second.
            return new[] { Objective(TimeLimit(2, true)), Objective(TimeLimit(1, false)) };
        });
        Wait(0.5f);
        Assert.True(bar.TimeSlider.enabled);
        // Play has already stepped two frames, so about 1.5 of the 2 seconds remain; 1.5 / 2 =
        // 0.75 sits inside the 0.6 to 0.9 range, and both texts show the remaining time cut to
        // whole seconds, 1 s and 00:01.
        Assert.InRange(bar.TimeSlider.fillAmount, 0.6f, 0.9f);
        Assert.Equal("Objectives/Time Limit Objective - 1s", bar.ObjectiveDescriptionText.text);
        Assert.Equal(new[] { "Objectives/Time Limit Objective <color=red>00:01</color>" }, Lines(hud));
        // After 2.1 s in all the first clock has run out and index 1 is current; the bar stays
        // enabled for the second clock.
        Wait(1.6f);
        Assert.Equal(1, mission.CurrentObjectiveIndex);
        Assert.True(bar.TimeSlider.enabled);
        // 1.2 more seconds exceed the second objective's 1 s, so the mission fails once with no
        // completion and the bar turns off.
        Wait(1.2f);
        Assert.Equal((0, 1), (_completed, _failed));
        Assert.False(bar.TimeSlider.enabled);
    }

    [Fact]
    public void EscortingEveryTruckToTheWaypointSucceedsAndEachArrivalCountsOnce()
    {
        MissionDestructibles convoy = null;
        // The assignment inside the delegate sets convoy when the mission scene loads, before Play
        // returns; its waypoint trigger is a child of the convoy group.
        Play(4, () => new[] { Objective(Protect(2, convoy = Targets("Trucks", 2, convoy: true))) });
        var waypoint = convoy.GetComponentInChildren<TriggerObject>();
        // The same truck entering twice counts once, and only the second, different truck brings
        // the count to the required 2.
        Enter(waypoint, convoy.DestructibleItems[0]);
        Enter(waypoint, convoy.DestructibleItems[0]);
        Assert.Equal(0, _completed);
        Enter(waypoint, convoy.DestructibleItems[1]);
        Assert.Equal(1, _completed);
    }

    [Fact]
    public void AnEnableObjectsObjectiveShowsItsObjectsAndAWonMissionNoLongerFails()
    {
        MissionObjectiveUI hud = null;
        // The radio starts inactive so the test can see the objective turn it on when the
        // objective starts.
        var radio = new GameObject("Radio");
        radio.SetActive(false);
        Play(4, () =>
        {
            hud = Hud();
            // ObjectiveDescriptionKey becomes the HUD line unchanged, as the assertion on Lines
            // shows.
            return new[] { Objective(new ObjectiveConditionData { ConditionType = ConditionType.EnableGameObjects, EnableGameObjects = new[] { radio }, ObjectiveDescriptionKey = "Find the radio" }) };
        });
        Assert.True(radio.activeSelf);
        Assert.Equal(new[] { "Find the radio" }, Lines(hud));
        // ClearEnableGameObjectsCondition marks the find condition met, which completes the only
        // objective and so the mission.
        MissionEvents.ClearEnableGameObjectsCondition();
        Assert.Equal(1, _completed);
        // 1000 damage destroys the ship after the win, and no failure may follow a completed
        // mission.
        Player().GetComponentInParent<PlayerHealth>().TakeDamage(1000);
        Assert.Equal(0, _failed);
    }

    // The second objective ends on the global condition before its own condition starts.
    [Fact]
    public void AnObjectiveOnAGlobalConditionAlreadyMetCompletesAtOnce()
    {
        MissionDestructibles bunkers = null;
        // One condition object is shared: objective 1 has only the global condition, and objective
        // 2 has it too, plus its own find-the-radio condition.
        var global = new ObjectiveConditionData { ConditionType = ConditionType.SubscribeToGlobal, GlobalIndex = 0 };
        var radio = new GameObject("Radio");
        radio.SetActive(false);
        var findRadio = new ObjectiveConditionData { ConditionType = ConditionType.EnableGameObjects, EnableGameObjects = new[] { radio } };
        Mission mission = Play(4, () =>
        {
            bunkers = Targets("Bunkers", 1);
            return new[] { Objective(global), Objective(global, findRadio) };
        }, m => Serialized(m, "GlobalConditions", new List<ObjectiveConditionData> { Destroy(bunkers, 1) }));
        Kill(bunkers.DestructibleItems[0]);
        Step();
        // One kill meets the global condition for both objectives; index 2 is past the last of the
        // two, with a single completion event, and the radio is never turned on.
        Assert.Equal((2, 1), (mission.CurrentObjectiveIndex, _completed));
        Assert.False(radio.activeSelf);
    }

    // 3. Finish: LevelManager records, then the screen of the outcome pays.
    [Fact]
    public void WinningPaysTheRewardKillsAndPickupsLessRepairSavesAndUnlocksTheNextMission()
    {
        // The soft balance starts at 1000 so the payout reads as the change in balance.
        PlayerPrefs.SetInt("SoftCurrency", 1000);
        MissionDestructibles bunkers = null;
        Play(4, () => new[] { Objective(Destroy(bunkers = Targets("Bunkers", 1), 1)) });
        // 20 damage is later charged back as repair.
        Player().GetComponentInParent<PlayerHealth>().TakeDamage(20);
        // The crates are built in the test scene and taken by sending their trigger the player's
        // collider.
        Enter(Crate(PickupType.Cash), Player());
        Enter(Crate(PickupType.Gold), Player());
        Kill(bunkers.DestructibleItems[0]);
        // Seven seconds let the victory path run until the Complete screen has paid out.
        Wait(7);
        // Reward 400 + kill 10 + a cash crate's 200 - repair 20; gold 1 + a gold crate's 5.
        Assert.Equal((1590, 6), Currency());
        var complete = Screen(MissionFinishUI.eFailType.Complete);
        // The total bar shows only this mission's earnings: 1590 - 1000 = 590 cash and 6 gold.
        Assert.Equal(("590", "+ 6"), (complete.TotalBar.CashText.text, complete.TotalBar.GoldText.text));
        Assert.True(complete.doubleRawardsButton.activeSelf);
        // Completed4Difficulty0 marks mission 4 won on difficulty 0 and AskToRate is set;
        // completedLevel rises from 4 to 5, unlocking mission 5, and the win interstitial is
        // requested.
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("Completed4Difficulty0"), PlayerPrefs.GetInt("AskToRate")));
        Assert.Equal(5, SecurePlayerPrefs.GetInt("completedLevel", 1));
        Assert.Contains(U3dPlugin.Calls, c => c.Method == "U3dCallIOS" && c.Args[0] == ADsID.Win);
    }

    [Fact]
    public void LosingTheShipPaysKillsAndPickupsLessRepairAndSendsNoWinInterstitial()
    {
        PlayerPrefs.SetInt("SoftCurrency", 1000);
        MissionDestructibles bunkers = null;
        // Two bunkers are required and only one is destroyed, so the mission can end only by the
        // ship's death.
        Play(4, () => new[] { Objective(Destroy(bunkers = Targets("Bunkers", 2), 2)) });
        Enter(Crate(PickupType.Cash), Player());
        Kill(bunkers.DestructibleItems[0]);
        // 1000 damage destroys the ship; the repair charge is then 100, against 20 for the 20
        // damage in the win.
        Player().GetComponentInParent<PlayerHealth>().TakeDamage(1000);
        Wait(3);
        // Kill 10 + cash 200 - repair 100; no reward, nothing saved as completed.
        Assert.Equal((1110, 0), Currency());
        Assert.Equal(1, _failed);
        // The Failed screen offers no double reward, and Completed4Difficulty0 stays 0.
        Assert.False(Screen(MissionFinishUI.eFailType.Failed).doubleRawardsButton.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("Completed4Difficulty0"));
        // The plugin records the failure report by its argument, and the win interstitial must not
        // be requested on this path.
        Assert.Contains(U3dPlugin.Calls, c => c.Args[0] == "Mission_NomFailed");
        Assert.DoesNotContain(U3dPlugin.Calls, c => c.Method == "U3dCallIOS" && c.Args[0] == ADsID.Win);
    }

    [Fact]
    public void AReplayPaysHalfTheRewardAndTheDoubleRewardPaysThatAgainOnlyAfterAWatchedAd()
    {
        // Marking mission 4 as already won on difficulty 0 makes this win a replay.
        PlayerPrefs.SetInt("Completed4Difficulty0", 1);
        Win(4);
        // 200 is half of the 400 reward a first win pays, and nothing else is earned here.
        Assert.Equal((200, 0), Currency());
        // With no rewarded ad ready, the button pays nothing and shows the no-ad dialog, and it
        // stays so it can be tried again.
        U3dPlugin.AdsAvailable = false;
        Click("CompleteScreen/DoubleReward");
        Step(2);
        Assert.Equal((200, 0), Currency());
        Assert.Equal("暂无广告", TextAt("DialogMgr/Dialog/Text"));
        U3dPlugin.AdsAvailable = true;
        // With an ad ready the watched ad pays the 200 again, 400 in all, and the button is no
        // longer found, so it pays once.
        Click("CompleteScreen/DoubleReward");
        Step(2);
        Assert.Equal((400, 0), Currency());
        Assert.Null(GameObject.Find("CompleteScreen/DoubleReward"));
    }

    // 4. After the mission: next, restart and menu, each with one player ship and a running clock.
    [Fact]
    public void NextRestartAndMenuLoadTheNextMissionTheSameOneAgainAndTheMenu()
    {
        U3dPlugin.AdsAvailable = false; // no loading ad answers
        // Winning mission 4 unlocks mission 5, which is given a 999 s clock so it stays running
        // while the buttons are tried.
        Win(4);
        Scenes(5, () => new[] { Objective(Hold()) });
        // The finish screen paused the game, so the checks that timeScale is 1 and that a single
        // PlayerHealth exists show Next starts mission 5 at full speed with one ship.
        Click("CompleteScreen/nextBtn");
        Wait(3);
        Assert.True(Loaded("CampaignBaltics") && Loaded("Mission5") && !Loaded("Mission4"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<PlayerHealth>());
        Click("CompleteScreen/ReplayBTN");
        Wait(3);
        Assert.True(Loaded("Mission5") && Time.timeScale == 1f);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<PlayerHealth>());
        // Menu unloads the campaign, mission and Essentials scenes and returns to the main menu in
        // GUI.
        Click("CompleteScreen/MenuBTN");
        Wait(3);
        Assert.True(Loaded("GUI") && !Loaded("Mission5") && !Loaded("CampaignBaltics") && !Loaded("Essentials"));
        Assert.NotNull(GameObject.Find("MenuCanvas/MainMenu"));
    }

    [Fact]
    public void AMissionStartedFromTheMenusAfterAFinishScreensMenuRunsAtFullSpeed()
    {
        U3dPlugin.AdsAvailable = false;
        Win(4);
        // The finish screen leaves time stopped, and the menu route must restore it when a mission
        // starts again.
        Assert.Equal(0f, Time.timeScale);
        Click("CompleteScreen/MenuBTN");
        Wait(3);
        Click("MainMenu/PlayBTN");
        Click("GameModes/CampaignBTN");
        // After the win, mission 5 is the highest unlocked one, so Start picks it.
        Click("Missions/StartBTN");
        Wait(3);
        Assert.True(Loaded("Mission5"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void WinningACampaignsLastMissionUnlocksTheNextDifficultyWhichStartsAtMissionFourAlone()
    {
        DifficultyFinished finished = null;
        // Registered before Win so that Scenes keeps this builder for VictoryAnimation in place of
        // the default finish screen; it captures the DifficultyFinished it makes.
        SceneContent["VictoryAnimation"] = () => finished = DifficultyScreens();
        // Winning mission 10 ends a campaign: the test expects entry 4 of the unlocked
        // difficulties to become 1 and the screens to offer a higher difficulty rather than report
        // the highest one done.
        Win(10);
        Assert.True(finished.GameCompletedScreen.activeSelf && finished.HigherDifficultyAvailable.activeSelf);
        Assert.False(finished.CompletedHighestDifficulty.activeSelf);
        Assert.Equal(1, LevelManager.Instance.GetDifficultyUnlocked(4));
        // The next difficulty starts at mission 4 in CampaignBaltics on difficulty 1, with
        // Mission10 unloaded.
        Click("HigherDifficulty/NextDifficulty");
        Wait(3);
        Assert.Equal(1, LoadInScenes.Instance.Difficulty);
        Assert.True(Loaded("CampaignBaltics") && Loaded("Mission4") && !Loaded("Mission10"));
    }

    [Fact]
    public void ADailyMissionHidesTheNextAndReplayButtons()
    {
        // Saves a tomorrow value one day ahead, in DateTime.ToBinary form, and daily slot 1's
        // mission number 4; with these the test expects slot 1 to load Mission5.
        SecurePlayerPrefs.SetString("tomorrow", DateTime.UtcNow.AddDays(1).Date.ToBinary().ToString());
        SecurePlayerPrefs.SetInt("dailyMission1Number", 4);
        Scenes(5, () => new[] { Objective(Hold()) });
        Boot();
        Click("MainMenu/PlayBTN");
        Click("GameModes/DailyBTN");
        Click("Slot1/StartBTN");
        Wait(3);
        Assert.True(Loaded("Mission5"));
        // ExternalCompleteMission ends the mission with no objective met, and one step later the
        // finish screen must lack both next and replay.
        MissionEvents.ExternalCompleteMission();
        Step();
        Assert.Null(GameObject.Find("CompleteScreen/nextBtn"));
        Assert.Null(GameObject.Find("CompleteScreen/ReplayBTN"));
    }

    // 5. Content lookups.
    [Fact]
    public void DatabaseFindsContentByIdOrTypeAndLoadsAMissingAssetFromItsPathOnce()
    {
        // The database is filled directly through its public lists; mission lookups go by number,
        // so 2 returns the second entry, while 0 also returns the first.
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
        // Registers the flag's sprite and texture under the two paths its Flag entry names.
        Resources.Register("Flags/DE", icon);
        Resources.Register("Flags/DE_Texture", texture);
        // Prefabs are registered under each entry's Path, and the hit effect under HitEffectPath.
        GameObject tiger = Asset("Tanks/Tiger"), shell = Asset("Shells/AP"), hit = Asset("Effects/Hit");
        Assert.Same(second, db.GetMission(2));
        Assert.Same(first, db.GetMission(0));
        Assert.Same(tiger, db.GetTank("Tiger").Prefab);
        Assert.Same(Asset("Guns/88"), db.GetGun("88").Prefab);
        // Enemies and projectiles are looked up with the default value of the key, which matches
        // the entries added without one.
        Assert.Same(Asset("Enemies/Panzer"), db.GetEnemy(default).Prefab);
        Assert.Same(shell, db.GetProjectile(default).Shell);
        Assert.Same(hit, db.GetProjectile(default).HitEffect);
        Assert.Same(Asset("Pickups/Cash"), db.GetPickup(PickupType.Cash).Prefab);
        Assert.Same(icon, db.GetFlag("DE").Icon);
        Assert.Same(texture, db.GetFlag("DE").Texture);
        // A new object registered under Tanks/Tiger after the first lookup does not change the
        // result, so the prefab is loaded from its path once and kept; position 0 reaches the same
        // tank.
        Asset("Tanks/Tiger");
        Assert.Same(tiger, db.GetTank(0).Prefab);
    }

    // Three slips in the campaign's rules (a fourth, the win interstitial on the Failed screen, is caught
    // by LosingTheShipPaysKillsAndPickupsLessRepairAndSendsNoWinInterstitial).
    [Fact]
    public void ReplayingACampaignsLastMissionOnALowerDifficultyKeepsTheHigherOneUnlocked()
    {
        // This test and the two after it call EventManager directly after Boot, without the menus.
        // Completing on difficulty 1 unlocks 2, and the replay on difficulty 0 must leave that 2
        // both in LevelManager and in entry 3 of the saved list.
        Boot();
        EventManager.SetMission(3);
        EventManager.SetDifficulty(1);
        EventManager.MissionComplete();
        EventManager.SetDifficulty(0);
        EventManager.MissionComplete();
        Assert.Equal(2, LevelManager.Instance.GetDifficultyUnlocked(1));
        Assert.Equal(2, SerializeToString.XmlDeserializeFromString<List<int>>(PlayerPrefs.GetString("DifficultyUnlocked", ""))[3]);
    }

    [Fact]
    public void MissionOneAndSpecialMissionOneDropADifficultyTheyDoNotOfferBackToNormal()
    {
        // Difficulty 2, left over before the campaign menu opens on mission 1, must fall back to 0
        // in LoadInScenes and the toggle group, with no Veteran choice shown.
        Boot();
        EventManager.SetDifficulty(2);
        Click("MainMenu/PlayBTN");
        Click("GameModes/CampaignBTN");
        var menu = GameObject.Find("MenuCanvas/Missions").GetComponent<CanPlayMission>();
        Assert.Equal((0, 0), (LoadInScenes.Instance.Difficulty, menu.DifficultyToggleGroup.SelectedIndex));
        Assert.Null(GameObject.Find("Missions/Difficulty/Veteran"));

        // Back returns to the game modes, and difficulty 2 is set again so the special missions
        // menu is checked from the same start.
        Click("Missions/BackBTN");
        EventManager.SetDifficulty(2);
        Click("GameModes/SpecialBTN");
        var special = GameObject.Find("MenuCanvas/SpecialMissions").GetComponent<CanPlaySpecialMission>();
        Assert.Equal((0, 0), (LoadInScenes.Instance.Difficulty, special.DifficultyToggleGroup.SelectedIndex));
    }

    [Fact]
    public void AProtectObjectiveOverTwoGroupsShowsOneLineAndFailsWhenAnEscortIsLost()
    {
        MissionObjectiveUI hud = null;
        MissionDestructibles escorts = null;
        Play(4, () =>
        {
            hud = Hud();
            // Two groups of one target each, with RequiredTargets 2 counted across both; the HUD
            // shows one line, named after the first group, counting the live targets.
            return new[] { Objective(Protect(2, Targets("Tankers", 1), escorts = Targets("Escorts", 1))) };
        });
        Assert.Equal(new[] { "Tankers <color=green>2/2</color>" }, Lines(hud));
        // Losing the only escort drops the count to 1 of the required 2, turns the line orange and
        // fails the mission with no step in between.
        Kill(escorts.DestructibleItems[0]);
        Assert.Equal(new[] { "Tankers <color=orange>1/2</color>" }, Lines(hud));
        Assert.Equal(1, _failed);
    }

    // ---- What the scenes the game loads hold, fields set as the inspector does ----

    // The scenes of mission n: the mission (its objectives from content, which builds the mission
    // scene's other objects), the player's spawner, the objectives HUD and the two finish screens.
    void Scenes(int n, Func<MissionObjective[]> content, Action<Mission> inspector = null)
    {
        // The builder runs when the Mission{n} scene loads: the spawner first, then content, which
        // may create the scene's other objects, and last the Mission with its fields.
        SceneContent["Mission" + n] = () =>
        {
            new GameObject("PlayerSpawner").AddComponent<PlayerSpawner>();
            MissionObjective[] objectives = content();
            Build<Mission>(new GameObject("Mission"), m =>
            {
                // Private fields are set as the inspector would set them: the number as a uint,
                // the mission's Database entry and the objectives as a list.
                Serialized(m, "MissionNumber", (uint)n);
                Serialized(m, "Data", Database.Instance.GetMission(n));
                Serialized(m, "Objectives", objectives.ToList());
                if (inspector != null)
                {
                    inspector(m);
                }
            });
        };
        // GetValueOrDefault keeps a VictoryAnimation builder a test registered earlier, as the
        // difficulty test does; DefeatAnimation is always replaced.
        SceneContent["VictoryAnimation"] = SceneContent.GetValueOrDefault("VictoryAnimation", () => FinishScreen(MissionFinishUI.eFailType.Complete));
        SceneContent["DefeatAnimation"] = () => FinishScreen(MissionFinishUI.eFailType.Failed);
    }

    // Mission n unlocked and started from the first scene's missions menu, its scenes filled.
    Mission Play(int n, Func<MissionObjective[]> content, Action<Mission> inspector = null)
    {
        // completedLevel n makes n the highest unlocked mission, which the missions menu selects,
        // so Start opens mission n.
        SecurePlayerPrefs.SetInt("completedLevel", n);
        Scenes(n, content, inspector);
        Boot();
        Click("MainMenu/PlayBTN");
        Click("GameModes/CampaignBTN");
        Click("Missions/StartBTN");
        // Returns the Mission found after two steps, or null if none has loaded by then.
        Step(2);
        return UnityEngine.Object.FindObjectOfType<Mission>();
    }

    // Mission n won through its one objective, whose objects are all found at once.
    void Win(int n)
    {
        // The objective's object list is empty, so clearing its condition completes it, and the
        // mission, with nothing to show.
        Play(n, () => new[] { Objective(new ObjectiveConditionData { ConditionType = ConditionType.EnableGameObjects, EnableGameObjects = new GameObject[0] }) });
        MissionEvents.ClearEnableGameObjectsCondition();
        // One step lets the completion reach the finish screens.
        Step();
    }

    /// <summary>
    /// Sets a private instance field declared on the target's own type; a misspelled name makes
    /// GetField return null and SetValue throw, and private fields declared on base types are not
    /// found.
    /// </summary>
    static void Serialized(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    static MissionObjective Objective(params ObjectiveConditionData[] conditions) =>
        new MissionObjective { ObjectiveConditionData = conditions.ToList() };

    /// <summary>
    /// A 999 s clock that succeeds at zero keeps a mission running for the whole test.
    /// </summary>
    static ObjectiveConditionData Hold() => TimeLimit(999, true);

    /// <summary>
    /// One destructible group and how many of its targets must be destroyed.
    /// </summary>
    static ObjectiveConditionData Destroy(MissionDestructibles group, uint required) =>
        new ObjectiveConditionData { ConditionType = ConditionType.DestroyTargets, Destructibles = new[] { group }, RequiredTargets = required };

    /// <summary>
    /// RequiredTargets counts across all the groups given, as the two-group protect test shows.
    /// </summary>
    static ObjectiveConditionData Protect(uint required, params MissionDestructibles[] groups) =>
        new ObjectiveConditionData { ConditionType = ConditionType.ProtectTargets, Destructibles = groups, RequiredTargets = required };

    static ObjectiveConditionData TimeLimit(float seconds, bool successOnZero) =>
        new ObjectiveConditionData { ConditionType = ConditionType.TimeLimit, TimeLimit = seconds, SuccessOnZero = successOnZero };

    // A group of targets, each a prop with hit points; a convoy also has its waypoint trigger.
    static MissionDestructibles Targets(string name, int count, bool convoy = false)
    {
        var group = new GameObject(name);
        if (convoy)
        {
            Child(group, "Waypoint").AddComponent<TriggerObject>();
        }
        // The inspector step gives the group the name the HUD shows and creates count items, each
        // with a box collider and 50 hit points, so Kill's 1000 damage always destroys one.
        Action<MissionDestructibles> inspector = targets =>
        {
            targets.Description = name;
            targets.DestructibleItems = Enumerable.Range(0, count).Select(i =>
            {
                var item = new GameObject(name + i);
                item.AddComponent<BoxCollider>();
                item.AddComponent<DestructiblePropHealth>().MaxHealth = 50;
                return item.transform;
            }).ToArray();
        };
        // The type argument of the second Build is inferred from the delegate as
        // MissionDestructibles; a convoy uses ConvoyObjective, with its waypoint child already
        // under the group.
        return convoy ? Build<ConvoyObjective>(group, inspector) : Build(group, inspector);
    }

    // A crate of the mission scene, with its box.
    static Pickup Crate(PickupType type)
    {
        // Named from the type, as in CashCrate, with a Box child.
        var crate = new GameObject(type + "Crate").AddComponent<Pickup>();
        crate.Type = type;
        Child(crate.gameObject, "Box");
        return crate;
    }

    static void Kill(Transform target) => target.GetComponent<Health>().TakeDamage(1000);

    /// <summary>
    /// Calls OnTriggerEnter by message with the other object's collider, as the physics engine
    /// would; an object with no collider sends null.
    /// </summary>
    static void Enter(Component trigger, Component other) => trigger.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());

    // The spawned player's collider.
    static Collider Player() => UnityEngine.Object.FindObjectOfType<PlayerHealth>().GetComponentInChildren<Collider>();

    // The objectives HUD: the counter, and lines made from a prefab under it.
    static MissionObjectiveUI Hud()
    {
        // The counter and the line prefab are not children of the HUD, so Lines reads only the
        // lines the HUD creates under itself.
        var hud = new GameObject("Objectives").AddComponent<MissionObjectiveUI>();
        hud.ObjectiveText = new GameObject("ObjectiveCounter").AddComponent<Text>();
        hud.ObjectiveTextPrefab = new GameObject("ObjectiveLine");
        hud.ObjectiveTextPrefab.AddComponent<Text>();
        return hud;
    }

    /// <summary>
    /// GetComponentsInChildren without includeInactive skips inactive lines, so only the lines
    /// shown are returned.
    /// </summary>
    static string[] Lines(MissionObjectiveUI hud) => hud.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();

    // The time bar: background, fill and text.
    static MissionTimeSliderUI TimeBar()
    {
        // The root's Image is the background; TimeSlider is the fill image whose fillAmount and
        // enabled flag the tests read.
        var go = new GameObject("TimeBar");
        go.AddComponent<Image>();
        return Build<MissionTimeSliderUI>(go, bar =>
        {
            bar.TimeSlider = Child(go, "Fill").AddComponent<Image>();
            bar.ObjectiveDescriptionText = Child(go, "Text").AddComponent<Text>();
        });
    }

    // A result screen: difficulty, tallies, the player's currency, the old video button (hidden),
    // the double-reward button wired to the SDK's rewarded ad, and next, replay and menu.
    static void FinishScreen(MissionFinishUI.eFailType type)
    {
        // Named after the type, CompleteScreen or FailedScreen, which is how Screen and the button
        // paths find it.
        var go = new GameObject(type + "Screen");
        Build<MissionFinishUI>(go, screen =>
        {
            screen.FailType = type;
            // Three entries in order, so difficulty 0 is Normal, 1 Hard and 2 Veteran.
            screen.Difficultys = new[] { "Normal", "Hard", "Veteran" }.Select(d => new MissionFinishUI.DifficultyInfo { Difficulty = d }).ToArray();
            screen.DifficultyText = Child(go, "Difficulty").AddComponent<Text>();
            // The bars the tests do not read share one StatsBar; only the total and currency bars
            // get texts of their own.
            screen.MissionRewardBar = screen.GoldenShipBonus = screen.UnitsDestroyedBar = screen.ItemDropsBar = screen.RepairBar = new MissionFinishUI.StatsBar();
            screen.TotalBar = Bar(go, "Total");
            screen.CurrentCurrency = Bar(go, "Currency");
            screen.RewardVideo = MakeButton(go.transform, "RewardVideo", null);
            screen.RewardVideo.gameObject.SetActive(false);
            // The double-reward button calls the screen's own rewarded-ad handler, and the tests
            // read whether its object is active.
            screen.doubleRawardsButton = MakeButton(go.transform, "DoubleReward", screen.DoubleRewardsAds).gameObject;
            // The three buttons call EventManager's static loaders directly, and next also carries
            // DailyMissionCheck.
            MakeButton(go.transform, "nextBtn", EventManager.LoadNextMission).gameObject.AddComponent<DailyMissionCheck>();
            MakeButton(go.transform, "ReplayBTN", EventManager.RestartMission);
            MakeButton(go.transform, "MenuBTN", EventManager.LoadMenu);
        });
    }

    /// <summary>
    /// GameObject.Find skips inactive objects, so this throws when the named screen is not shown.
    /// </summary>
    static MissionFinishUI Screen(MissionFinishUI.eFailType type) => GameObject.Find(type + "Screen").GetComponent<MissionFinishUI>();

    /// <summary>
    /// Cash and gold texts named after the bar, as in TotalCash and TotalGold.
    /// </summary>
    static MissionFinishUI.StatsBar Bar(GameObject screen, string name) => new MissionFinishUI.StatsBar
    {
        CashText = Child(screen, name + "Cash").AddComponent<Text>(), GoldText = Child(screen, name + "Gold").AddComponent<Text>()
    };

    // The screens DifficultyFinished shows, hidden until a campaign's last mission is won.
    static DifficultyFinished DifficultyScreens()
    {
        // All five screens start hidden so the test can tell which ones the win turned on;
        // NextDifficulty sits under HigherDifficultyAvailable, so its path is found only once that
        // screen shows.
        var finished = new GameObject("DifficultyFinished").AddComponent<DifficultyFinished>();
        GameObject Hidden(string name) => Child(finished.gameObject, name, active: false);
        (finished.GameCompletedScreen, finished.SpecialCompletedScreen, finished.DailyCompleteScreen) = (Hidden("Completed"), Hidden("Special"), Hidden("Daily"));
        (finished.HigherDifficultyAvailable, finished.CompletedHighestDifficulty) = (Hidden("HigherDifficulty"), Hidden("HighestDifficulty"));
        MakeButton(finished.HigherDifficultyAvailable.transform, "NextDifficulty", finished.LoadNewDifficulty);
        return finished;
    }

    /// <summary>
    /// The label is a Text on the button's own object, and a null action leaves the button with no
    /// listener.
    /// </summary>
    static UIButton MakeButton(Transform parent, string name, UnityAction onClick)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        var button = go.AddComponent<UIButton>();
        button.Text = go.AddComponent<Text>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    /// <summary>
    /// Inactive children are not found by GameObject.Find, which keeps hidden screens out of path
    /// lookups.
    /// </summary>
    static GameObject Child(GameObject parent, string name, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Each call registers a new object under the path, which the database test uses to show a
    /// loaded prefab is kept.
    /// </summary>
    static GameObject Asset(string path)
    {
        var asset = new GameObject(path);
        Resources.Register(path, asset);
        return asset;
    }

    /// <summary>
    /// Soft currency first, then hard currency, as the tuples in the assertions expect.
    /// </summary>
    static (int, int) Currency() => (Account.Instance.SoftCurrency, Account.Instance.HardCurrency);
}
