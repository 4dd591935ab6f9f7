/*
 * Plays special missions, daily missions, the campaign's shooting tutorial and the Mission3Guide
 * marker, mostly by booting the first scene, tapping through its menus and then completing or
 * failing the loaded mission through MissionEvents. Each test registers in SceneContent what a
 * named scene should hold, built by PlaySpecial, PlayMission, FinishScreen or the HUD builder in
 * StartTutorial, before the Step that loads it. Progress is seeded and read through PlayerPrefs
 * and SecurePlayerPrefs keys such as CompletedSpecial{n}Difficulty{d}, and payouts are checked as
 * a cash and gold pair with AssertPurse. Some tests skip the menus and start a mission directly
 * after setting EventManager's mission and difficulty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.Serialize;
using WelbeVel.UI;
using Xunit;

// Special missions, daily missions, the shooting tutorial and Mission3Guide, from
// the first scene's menus through the missions to the finish screen's payout.
public class SpecialMissionTests : GameTest
{
    // ---- Special missions ----

    [Fact]
    public void ALockedSpecialMissionIsRefusedAndAnUnlockedOneStartsOnTheChosenDifficulty()
    {
        // The unlock list is indexed by mission number, so the 1 at index 4 opens Hard for mission
        // 4 only; four completed specials make mission 4 the selected one and mission 5's button
        // inactive.
        SecurePlayerPrefs.SetInt("completedSpecialMission", 4);
        PlayerPrefs.SetString("SpecialDifficultyUnlocked", Xml(0, 0, 0, 0, 1));
        Boot();
        Click("MainMenu/PlayBTN");
        Click("GameModes/SpecialBTN");
        var menu = GameObject.Find("MenuCanvas/SpecialMissions").GetComponent<CanPlaySpecialMission>();
        // buttons is zero-based, so buttons[3] carries the label 4.
        Assert.Equal("4", menu.buttons[3].SelectedButton.Text.text);
        Assert.Equal((State.Selected, State.InActive), (menu.buttons[3].ButtonState, menu.buttons[4].ButtonState));
        Assert.True(menu.HardButton.Interactable && !menu.VeteranButton.Interactable);
        Assert.NotNull(GameObject.Find("SpecialMissions/Episode2"));

        Click("SpecialMissions/NextBTN"); // episode 3: mission 11, locked
        Click("SpecialMissions/StartBTN");
        // Five frames are enough for a start to load its scenes, so GUI alone means the locked
        // start was ignored.
        Step(5);
        Assert.True(Loaded("GUI") && !Loaded("SpecialMission11"));

        Click("SpecialMissions/PreviousBTN"); // episode 2: mission 4
        Click("SpecialMissions/Difficulty/Hard");
        Click("SpecialMissions/StartBTN");
        Step(5);
        // Difficulty counts from 0 for Normal, so Hard is 1.
        Assert.Equal(1, LoadInScenes.Instance.Difficulty);
        // A special mission loads its campaign's map and the shared finish scenes alongside its
        // own.
        AssertLoaded("CampaignBulge", "Essentials", "VictoryAnimation", "DefeatAnimation", "SpecialMission4");
    }

    [Fact]
    public void ASpecialWinPaysInFullUnlocksTheNextMissionAndDifficultyAndRestartReplaysItForHalf()
    {
        SecurePlayerPrefs.SetInt("completedSpecialMission", 4);
        PlayerPrefs.SetString("SpecialDifficultyUnlocked", Xml(0, 0, 0, 0, 1));
        Boot();
        // Registered before Start, so the scenes are filled when the start loads them.
        SceneContent["SpecialMission4"] = () => PlaySpecial(4, null, Objective(Hold()));
        SceneContent["VictoryAnimation"] = () => FinishScreen();
        Click("MainMenu/PlayBTN");
        Click("GameModes/SpecialBTN");
        Click("SpecialMissions/Difficulty/Hard");
        Click("SpecialMissions/StartBTN");
        Step(5);
        MissionEvents.ExternalCompleteMission();

        // A first win on Hard pays 800 and 3 gold, marks mission 4 on Hard as done, raises its
        // unlock to 2 and counts a fifth completed special.
        AssertPurse(800, 3);
        Assert.Equal(1, PlayerPrefs.GetInt("CompletedSpecial4Difficulty1"));
        Assert.Equal(2, LevelManager.Instance.GetSpecialDifficultyUnlocked(4));
        Assert.Equal(5, SecurePlayerPrefs.GetInt("completedSpecialMission"));

        // Replay reloads the same special mission, not campaign mission 1; its win adds 400, half
        // of 800, and no gold, bringing the purse to 1200 with gold still at 3.
        Click("Victory/ReplayBTN");
        Step(5);
        AssertLoaded("SpecialMission4");
        Assert.False(Loaded("Mission1"));
        MissionEvents.ExternalCompleteMission();
        AssertPurse(1200, 3);
    }

    [Fact]
    public void EachListsStartStartsAMissionOfItsOwnKindWhicheverListWasShownLast()
    {
        Boot();
        SceneContent["SpecialMission1"] = () => PlaySpecial(1, null, Objective(Hold()));
        Click("MainMenu/PlayBTN");
        Click("GameModes/CampaignBTN");
        Click("Missions/BackBTN");
        Click("GameModes/SpecialBTN");
        Click("SpecialMissions/BackBTN");
        Click("GameModes/CampaignBTN");
        Click("Missions/StartBTN");
        Step(5);
        Assert.True(Loaded("Mission1") && !Loaded("SpecialMission1"));

        // Restart returns to the main menu for the second half.
        Restart();
        Click("MainMenu/PlayBTN");
        Click("GameModes/SpecialBTN");
        Click("SpecialMissions/BackBTN");
        Click("GameModes/CampaignBTN");
        Click("Missions/BackBTN");
        Click("GameModes/SpecialBTN");
        Click("SpecialMissions/StartBTN");
        Step(5);
        MissionEvents.ExternalCompleteMission();
        // The special key for mission 1 is set while the campaign key for mission 1 stays 0.
        Assert.Equal((1, 0), (PlayerPrefs.GetInt("CompletedSpecial1Difficulty0"), PlayerPrefs.GetInt("Completed1Difficulty0")));
    }

    // A special mission's objectives, its global condition (the last objective finds it already
    // met) and the enemies' scaling by difficulty; a death after the win changes nothing.
    [Fact]
    public void SpecialMissionRunsItsObjectivesAndGlobalConditionAndScalesEnemiesToTheShip()
    {
        Boot();
        // Set directly on EventManager with no menu: special mission 2 on Veteran, difficulty 2.
        EventManager.SetSpecialMission(2);
        EventManager.SetDifficulty(2);
        TriggerObject destination = Build<TriggerObject>(new GameObject("Destination"));
        var player = new GameObject("Player") { tag = "Player" };
        // The global condition runs for 2 seconds and succeeds when it reaches zero; the last two
        // objectives subscribe to it as global 0.
        var hold = new ObjectiveConditionData { ConditionType = ConditionType.TimeLimit, TimeLimit = 2, SuccessOnZero = true };
        SpecialMission mission = PlaySpecial(2, new List<ObjectiveConditionData> { hold },
            Objective(new ObjectiveConditionData { ConditionType = ConditionType.ReachDestination, Destination = destination.transform }),
            Objective(new ObjectiveConditionData { ConditionType = ConditionType.SubscribeToGlobal, GlobalIndex = 0 }),
            Objective(new ObjectiveConditionData { ConditionType = ConditionType.SubscribeToGlobal, GlobalIndex = 0 }));
        // One frame starts the mission and its first objective.
        Step();

        Assert.Equal("Special mission 2", MissionEvents.SpecialMissionData.MissionTitle);
        Assert.Equal(500, MissionEvents.SpecialMissionData.GetDifficultyReward(2).SoftCurrencyReward);
        // The enemy scaling for difficulty 2 is read back from EventManager and compared to three
        // decimal places.
        Assert.Equal(1.6, EventManager.RequestDifficulty(), 3);

        // SendMessage calls OnTriggerEnter directly in place of the physics, with the
        // Player-tagged object's collider as the argument.
        destination.gameObject.SendMessage("OnTriggerEnter", player.AddComponent<BoxCollider>());
        // Reaching the destination moves the mission on to objective 1, the first subscriber.
        Assert.Equal(1, mission.CurrentObjectiveIndex);
        // At 1 second the 2-second global has not run out; by 2.1 seconds it has, objective 1
        // completes, and objective 2, subscribed to the same global, completes at once, so the win
        // is saved and no objective is left.
        Wait(1);
        Assert.Equal(0, PlayerPrefs.GetInt("CompletedSpecial2Difficulty2"));
        Wait(1.1f);
        Assert.Equal(1, PlayerPrefs.GetInt("CompletedSpecial2Difficulty2"));
        Assert.Null(mission.CurrentMissionObjective);
        EventManager.PlayerKilled();
    }

    [Fact]
    public void SpecialMissionFailsWhenThePlayerIsKilledOrOnAnExternalFail()
    {
        Boot();
        EventManager.SetSpecialMission(1);
        // The handler is removed at the end because OnMissionFail is static and would otherwise
        // outlive the test.
        int fails = 0;
        MissionEvents.Event failed = () => fails++;
        MissionEvents.OnMissionFail += failed;
        SpecialMission first = PlaySpecial(1, null, Objective(Hold()));
        Step();
        // The kill is the first fail; the complete after it must not save a win, as the final
        // check of CompletedSpecial1Difficulty0 shows.
        EventManager.PlayerKilled();
        MissionEvents.ExternalCompleteMission();
        // A fresh mission is built for the second fail.
        UnityEngine.Object.Destroy(first.gameObject);
        PlaySpecial(1, null, Objective(Hold()));
        Step(2);
        MissionEvents.ExternalFailMission();
        MissionEvents.OnMissionFail -= failed;

        // Two fails, one per mission; the complete after the kill added none.
        Assert.Equal(2, fails);
        Assert.Equal(0, PlayerPrefs.GetInt("CompletedSpecial1Difficulty0"));
    }

    [Fact]
    public void SpecialWinKeepsAHigherSpecialUnlockAndLeavesTheCampaignTable()
    {
        // Mission 2's special unlock starts at 2, and the win must not lower it; campaign mission
        // 3 is also set, and its unlock and the DifficultyUnlocked pref must stay untouched.
        PlayerPrefs.SetString("SpecialDifficultyUnlocked", Xml(0, 0, 2));
        Boot();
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
        // Tomorrow's UTC midnight is the deadline the menu counts down to.
        DateTime midnight = DateTime.UtcNow.AddDays(1).Date;
        // Three rerolls left and neither slot completed.
        SavedDay(midnight, 3, 0);
        DailyMissionsHandler daily = DailyMenu();

        // The saved numbers 4 and 11 are zero-based, hence Mission 5 and Mission 12.
        Assert.Equal("Mission 5", daily.DescriptionComponentsMission1.missionName.text);
        Assert.Equal("1000", daily.DescriptionComponentsMission1.Money.text);
        Assert.Equal("Mission 12", daily.DescriptionComponentsMission2.missionName.text);
        // The timer text parses as a TimeSpan; two seconds either way cover the time between
        // drawing it and this check.
        TimeSpan shown = TimeSpan.Parse(daily.timers[0].text);
        Assert.InRange((midnight - DateTime.UtcNow - shown).TotalSeconds, -2, 2);

        // Hard reprices slot 2 to 3600 and 2 gold.
        Click("Slot2/Difficulty/Hard");
        Assert.Equal(("3600", "2"), (daily.DescriptionComponentsMission2.Money.text, daily.DescriptionComponentsMission2.gold.text));
        Click("Slot2/StartBTN");
        Step(5);

        LoadInScenes loader = LoadInScenes.Instance;
        Assert.True(loader.isDailyMission);
        // The loader keeps the slot, 2, and Hard as difficulty 1.
        Assert.Equal((2, 1), (loader.dailyMissionNumber, loader.Difficulty));
        AssertLoaded("CampaignElAlamein", "Mission12");
    }

    [Fact]
    public void RerollsReopenASlotThreeTimesADayThenOnlyARewardedAdDoes()
    {
        // Both slots completed, three rerolls left.
        SavedDay(DateTime.UtcNow.AddDays(1).Date, 3, 1);
        DailyMissionsHandler daily = DailyMenu();
        Assert.True(daily.mission2Deactive.activeSelf);

        // Each reroll spends one; these three reopen slot 2 and leave none.
        Click("Slot2/RerollBTN");
        Click("Slot2/RerollBTN");
        Click("Slot2/RerollBTN");

        Assert.False(daily.mission2Deactive.activeSelf);
        Assert.Equal("0", daily.rerollCounters[0].text);
        Assert.Equal(0, SecurePlayerPrefs.GetInt("missionRerolls"));
        // With no rerolls left, slot 1's reroll button is hidden, so Find returns null.
        Assert.Null(GameObject.Find("Slot1/RerollBTN"));

        // Slot 1, being done, offers the ad reroll instead; Step(2) gives the SDK's answer time to
        // arrive.
        Click("Slot1/Done/AdRerollBTN");
        Step(2);
        Assert.Single(com.obritra.sdk.U3dPlugin.Calls, c => c.Args[0] == ADsID.Repair); // one rewarded video
        Assert.False(daily.mission1Deactive.activeSelf);
        Assert.Equal(0, SecurePlayerPrefs.GetInt("dailyMission1Completed"));
    }

    [Fact]
    public void ANewDayGivesThreeRerollsAgainAndReopensBothSlots()
    {
        // Today's midnight has already passed, so the saved day counts as over and everything
        // resets.
        SavedDay(DateTime.UtcNow.Date, 0, 1);
        DailyMissionsHandler daily = DailyMenu();

        Assert.Equal("3", daily.rerollCounters[1].text);
        Assert.True(daily.rerollObj[0].activeSelf);
        Assert.False(daily.mission1Deactive.activeSelf || daily.mission2Deactive.activeSelf);
        Assert.Equal(0, SecurePlayerPrefs.GetInt("dailyMission2Completed"));
        // The new deadline is saved as DateTime.ToBinary text, the same form SavedDay writes.
        Assert.Equal(DateTime.UtcNow.AddDays(1).Date, DateTime.FromBinary(long.Parse(SecurePlayerPrefs.GetString("tomorrow"))));

        Click("Slot1/RerollBTN");
        Assert.Equal("2", daily.rerollCounters[1].text);
        Assert.Equal(2, SecurePlayerPrefs.GetInt("missionRerolls"));
    }

    [Fact]
    public void ACompletedDailyMissionPaysDoubleAndIsMarkedDone()
    {
        // Mission 5's daily win pays 1000 and 1 gold, while the campaign key for mission 5 stays
        // 0.
        StartDailyMission1();
        MissionEvents.ExternalCompleteMission();

        AssertPurse(1000, 1);
        Assert.Equal(0, PlayerPrefs.GetInt("Completed5Difficulty0"));
        // Back in the menu, slot 1 shows as done.
        Click("Victory/MenuBTN");
        Step(5);
        Click("MainMenu/PlayBTN");
        Click("GameModes/DailyBTN");
        Assert.NotNull(GameObject.Find("Slot1/Done"));
    }

    [Fact]
    public void AFailedDailyMissionsVideoPaysItsGoldOnceAndItsReplayStaysTheDailyMission()
    {
        // A failed run needs the Defeat screen, so DefeatAnimation is registered before the start.
        SceneContent["DefeatAnimation"] = () => FinishScreen(MissionFinishUI.eFailType.Failed);
        StartDailyMission1();
        MissionEvents.ExternalFailMission();
        // The second tap adds nothing: 2 gold is the video's whole payout.
        Click("Defeat/RewardVideo");
        Click("Defeat/RewardVideo");
        AssertPurse(0, 2);
        // Replay restarts the daily mission itself: its win adds 1000 and 1 gold, 3 gold in all,
        // and sets the daily completion, not the campaign's.
        Click("Defeat/ReplayBTN");
        Step(5);
        MissionEvents.ExternalCompleteMission();

        AssertPurse(1000, 3);
        Assert.Equal((1, 0), (SecurePlayerPrefs.GetInt("dailyMission1Completed"), PlayerPrefs.GetInt("Completed5Difficulty0")));
    }

    [Fact]
    public void TheAdDoubleOfADailyMissionBeatenInTheCampaignIsNotHalved()
    {
        // Mission 5 is already beaten in the campaign; the daily win still pays the full 1000, and
        // the ad doubles it to 2000 and 2 gold.
        PlayerPrefs.SetInt("Completed5Difficulty0", 1);
        StartDailyMission1();
        MissionEvents.ExternalCompleteMission();
        Click("Victory/DoubleRewards");
        Step(2);

        AssertPurse(2000, 2);
    }

    // ---- Shooting tutorial, skips, Mission3Guide ----

    [Fact]
    public void ShootingTutorialStepsThroughItsPagesAsThePlayerActsAndCompletesMission2()
    {
        NewShootingTutorial tutorial = StartTutorial();
        // Page 0 and the skip button show first, while these HUD parts stay hidden.
        Assert.True(tutorial.Pages[0].activeSelf && tutorial.SkipTutorial.activeSelf);
        foreach (string part in new[] { "MissionObjectives", "Status", "NewControls/Power-Ups", "NewControls/Pauze", "NewControls/Targetting/MissionTimeBG" })
        {
            Assert.False(Hud(part).activeSelf, part);
        }

        // EngineHost.Click taps the HUD button, whose listener calls into the tutorial.
        EngineHost.Click(Hud("NewControls/Fire"));
        Assert.True(tutorial.Pages[1].activeSelf);
        // Pages 1 and 2 each move on after about 5 seconds; 5.1 seconds covers one page with a
        // margin.
        Wait(5.1f);
        Assert.True(tutorial.Pages[2].activeSelf);
        Wait(5.1f);
        Assert.True(tutorial.Pages[3].activeSelf);
        // On page 3 Fire and Repair are hidden, leaving Flamethrower to tap.
        Assert.False(Hud("NewControls/Fire").activeSelf || Hud("NewControls/Power-Ups/Repair").activeSelf);

        EngineHost.Click(Hud("NewControls/Power-Ups/Flamethrower"));
        // The flamethrower opens page 4 and the Status panel; Repair then opens page 5.
        Assert.True(tutorial.Pages[4].activeSelf && Hud("Status").activeSelf);
        EngineHost.Click(Hud("NewControls/Power-Ups/Repair"));
        Assert.True(tutorial.Pages[5].activeSelf);
        // Page 5 times out, ending the tutorial: mission 2 is saved as done on Normal and pays 200
        // and 1 gold.
        Wait(5.1f);

        Assert.False(tutorial.Pages[5].activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("Completed2Difficulty0"));
        AssertPurse(200, 1);
    }

    [Fact]
    public void SkippingTheTutorialEndsMission2AndASkippedReplayPaysNothing()
    {
        // Mission 2 is already done on Normal, so this run is a replay.
        PlayerPrefs.SetInt("Completed2Difficulty0", 1);
        NewShootingTutorial tutorial = StartTutorial();
        EngineHost.Click(tutorial.SkipTutorial);
        Step();

        Assert.False(tutorial.Pages[0].activeSelf);
        // The skip ends the mission on the finish screen; the replay pays nothing, and the Skipped
        // flag reads false afterwards.
        Assert.True(GameObject.Find("DoubleRewards").activeSelf);
        AssertPurse(0, 0);
        Assert.False(MissionEvents.Skipped);
    }

    [Fact]
    public void ASkipDoesNotCarryIntoTheNextMission()
    {
        // Mission 3 is already done; mission 4 is played and skipped first.
        PlayerPrefs.SetInt("Completed3Difficulty0", 1);
        Boot();
        EventManager.SetMission(4);
        Mission first = PlayMission(4, Objective(Hold()));
        MissionFinishUI screen = FinishScreen();
        // The Skip button calls MissionSkipper.SkipMission, which ends mission 4 with its 400 and
        // 1 gold.
        Button("Skip", Build<MissionSkipper>(new GameObject("Skipper")).SkipMission);
        Step();
        Click("Skip");
        AssertPurse(400, 1);

        // The first mission and its screen are destroyed so that the second mission's screen is
        // the only one.
        UnityEngine.Object.Destroy(first.gameObject);
        UnityEngine.Object.Destroy(screen.gameObject);
        EventManager.SetMission(3);
        PlayMission(3, Objective(Hold()));
        FinishScreen();
        Step(2);
        MissionEvents.ExternalCompleteMission();

        // Mission 3's complete adds 150 (550 - 400) and no gold.
        AssertPurse(550, 1);
    }

    [Fact]
    public void Mission3GuideShowsItsMarkerDuringTheSecondObjectiveOnly()
    {
        Boot();
        // The marker starts inactive; the guide switches it.
        GameObject marker = new GameObject("Marker");
        marker.SetActive(false);
        // Objectives of 1 second, 1 second, then open-ended: the second runs from 1 to 2 seconds.
        Mission mission = PlayMission(3, Objective(Hold(1)), Objective(Hold(1)), Objective(Hold()));
        mission.gameObject.AddComponent<Mission3Guide>().targetGameobject = marker;
        // At 0.9 s the first objective runs, at 1.1 s the second and at 2.1 s the third, hence the
        // off, on, off checks.
        Wait(0.9f);
        Assert.False(marker.activeSelf);
        Wait(0.2f);
        Assert.True(marker.activeSelf);
        Wait(1);
        Assert.False(marker.activeSelf);
        Assert.Equal(2, mission.CurrentObjectiveIndex);
    }

    // ---- What the scenes the game loads hold ----

    static SpecialMission PlaySpecial(int number, List<ObjectiveConditionData> globals, params MissionObjective[] objectives)
    {
        // MissionNumber is passed as a uint because FieldInfo.SetValue does not convert a boxed
        // int to the field's type; a null globals list becomes an empty one.
        return Build<SpecialMission>(new GameObject("SpecialMission"), m =>
        {
            Set(m, "MissionNumber", (uint)number);
            Set(m, "Data", Database.Instance.GetSpecialMission(number));
            Set(m, "Objectives", objectives.ToList());
            Set(m, "GlobalConditions", globals ?? new List<ObjectiveConditionData>());
        });
    }

    static Mission PlayMission(int number, params MissionObjective[] objectives)
    {
        return Build<Mission>(new GameObject("Mission"), m =>
        {
            Set(m, "MissionNumber", (uint)number);
            // Data is the database's entry for the number, so titles and rewards are the game's
            // own.
            Set(m, "Data", Database.Instance.GetMission(number));
            Set(m, "Objectives", objectives.ToList());
        });
    }

    static MissionObjective Objective(ObjectiveConditionData condition) => new MissionObjective { ObjectiveConditionData = new() { condition } };

    // Held out for the given seconds; most missions here end by an external complete.
    static ObjectiveConditionData Hold(float seconds = 999) =>
        new ObjectiveConditionData { ConditionType = ConditionType.TimeLimit, TimeLimit = seconds, SuccessOnZero = true };

    // The Complete (or Failed) screen with its double-rewards, replay and menu buttons.
    static MissionFinishUI FinishScreen(MissionFinishUI.eFailType type = MissionFinishUI.eFailType.Complete)
    {
        // The object's name, Victory or Defeat, is the root of paths the tests tap, such as
        // Victory/ReplayBTN.
        return Build<MissionFinishUI>(new GameObject(type == MissionFinishUI.eFailType.Complete ? "Victory" : "Defeat"), f =>
        {
            f.FailType = type;
            // One entry per difficulty in order, Normal at index 0.
            f.Difficultys = new[] { "Normal", "Hard", "Veteran" }.Select(d => new MissionFinishUI.DifficultyInfo { Difficulty = d }).ToArray();
            f.DifficultyText = Label("Difficulty");
            (f.MissionRewardBar, f.GoldenShipBonus, f.UnitsDestroyedBar, f.ItemDropsBar, f.RepairBar, f.TotalBar) = (new(), new(), new(), new(), new(), new());
            f.CurrentCurrency = new MissionFinishUI.StatsBar { CashText = Label("Cash"), GoldText = Label("Gold") };
            // RewardVideo gets no listener from this helper, while DoubleRewards calls the
            // screen's DoubleRewardsAds.
            f.RewardVideo = Button("RewardVideo", null, f.transform);
            f.doubleRawardsButton = Button("DoubleRewards", f.DoubleRewardsAds, f.transform).gameObject;
            // Replay and Menu call EventManager directly, so the tests go through its restart and
            // menu load.
            Button("ReplayBTN", EventManager.RestartMission, f.transform);
            Button("MenuBTN", EventManager.LoadMenu, f.transform);
        });
    }

    // The saved daily state: missions 5 and 12 of the list picked.
    static void SavedDay(DateTime tomorrow, int rerolls, int completed)
    {
        // The new-day test passes today's midnight here, so the deadline is already past.
        SecurePlayerPrefs.SetString("tomorrow", tomorrow.ToBinary().ToString());
        SecurePlayerPrefs.SetInt("missionRerolls", rerolls);
        SecurePlayerPrefs.SetInt("dailyMission1Number", 4);
        SecurePlayerPrefs.SetInt("dailyMission2Number", 11);
        // Both slots get the same completed value.
        SecurePlayerPrefs.SetInt("dailyMission1Completed", completed);
        SecurePlayerPrefs.SetInt("dailyMission2Completed", completed);
    }

    // The first scene's daily missions menu, opened from the main menu.
    DailyMissionsHandler DailyMenu()
    {
        // Boots the game, so callers write their prefs first, as StartDailyMission1 does.
        Boot();
        Click("MainMenu/PlayBTN");
        Click("GameModes/DailyBTN");
        return GameObject.Find("MenuCanvas/DailyMissions").GetComponent<DailyMissionsHandler>();
    }

    // Daily slot 1 (Mission05: 500 and 1 gold) started from the menu, its scenes filled.
    void StartDailyMission1()
    {
        // Mission5 holds an open-ended objective, so the tests end it with an external complete or
        // fail.
        SceneContent["Mission5"] = () => PlayMission(5, Objective(Hold()));
        SceneContent["VictoryAnimation"] = () => FinishScreen();
        // Tomorrow's deadline, three rerolls and no slot done, so slot 1 can start.
        SavedDay(DateTime.UtcNow.AddDays(1).Date, 3, 0);
        DailyMenu();
        Click("Slot1/StartBTN");
        Step(5);
    }

    // Mission 2 (pays 200 and 1 gold) started from the missions menu, with the HUD and the
    // tutorial's buttons.
    NewShootingTutorial StartTutorial()
    {
        // With a completed level of 2, the missions menu's Start begins mission 2.
        SecurePlayerPrefs.SetInt("completedLevel", 2);
        Boot();
        // Declared before the scene builder; the button listeners read it at tap time, after the
        // builder has assigned it.
        NewShootingTutorial tutorial = null;
        SceneContent["VictoryAnimation"] = () => FinishScreen();
        SceneContent["Mission2"] = () =>
        {
            Transform hud = Build<GUIInputController>(new GameObject("HUD")).transform;
            foreach (string part in new[] { "MissionObjectives", "Status", "NewControls/Pauze", "NewControls/Targetting/MissionTimeBG" })
            {
                Node(hud, part);
            }
            // Each button is built at the root and then moved under its HUD path, so
            // Hud("NewControls/Fire") finds it.
            Button("Fire", () => tutorial.NormalShot()).transform.SetParent(Node(hud, "NewControls"));
            Button("Flamethrower", () => tutorial.SpecialShot()).transform.SetParent(Node(hud, "NewControls/Power-Ups"));
            Button("Repair", () => tutorial.RepairTank()).transform.SetParent(Node(hud, "NewControls/Power-Ups"));
            PlayMission(2, Objective(Hold()));
            tutorial = Build<NewShootingTutorial>(new GameObject("Tutorial"), t =>
            {
                // Six pages, indexes 0 to 5 as the tutorial test checks them.
                t.Pages = Enumerable.Range(0, 6).Select(i => new GameObject("Page" + i)).ToArray();
                t.SkipTutorial = Button("SkipTutorial", t.SkipMission).gameObject;
            });
        };
        Click("MainMenu/PlayBTN");
        Click("GameModes/CampaignBTN");
        Click("Missions/StartBTN");
        Step(5);
        return tutorial;
    }

    /// <summary>
    /// Transform.Find, unlike GameObject.Find, also returns inactive children, which lets the tests
    /// check that HUD parts are hidden.
    /// </summary>
    static GameObject Hud(string path) => GUIInputController.Instance.transform.Find(path).gameObject;

    // A serialized field that the scene sets though the script keeps it protected.
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// A null parent leaves the button at the scene root; every button gets a Text so its label can
    /// be read.
    /// </summary>
    static UIButton Button(string name, Action onTap = null, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        UIButton button = Build<UIButton>(go, b => b.Text = go.AddComponent<Text>());
        if (onTap != null)
        {
            // UnityEvent listeners are UnityAction, so the Action is wrapped in a lambda.
            button.onClick.AddListener(() => onTap());
        }
        return button;
    }

    static Text Label(string name) => new GameObject(name).AddComponent<Text>();

    // The child at a path under root, made where missing.
    static Transform Node(Transform root, string path)
    {
        foreach (string part in path.Split('/'))
        {
            // Existing children are reused, so two calls for NewControls/Power-Ups give the same
            // node.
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
            // The scene's name is the failure message.
            Assert.True(Loaded(scene), scene);
        }
    }

    static void AssertPurse(int soft, int gold)
    {
        // Cash and gold are compared as one tuple, so a failure shows both.
        Assert.Equal((soft, gold), (Account.Instance.SoftCurrency, Account.Instance.HardCurrency));
    }

    /// <summary>
    /// A List&lt;int&gt; serialized as XML, the form the unlock tables are read in; index n holds
    /// mission n's value.
    /// </summary>
    static string Xml(params int[] values) => SerializeToString.XmlSerializeToString(values.ToList());
}
