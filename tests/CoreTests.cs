/*
 * Drives the game's core screens through the engine host and checks what they show. Each test
 * either boots the first scene or builds a component by hand, then taps objects by hierarchy path,
 * advances 1/60 s frames and asserts on texts, active objects, the menu manager's state, the
 * account and saved prefs. U3dPlugin stands between the game and the SDK: tests set its
 * AdsAvailable flag and read the Calls it records. The base class resets the engine and prefs for
 * each test, and tests that depend on a static field set it themselves.
 */
using System.Collections.Generic;
using com.obritra.sdk;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.LoadingScreen;
using WelbeVel.UI;
using Xunit;

// Jobs of the core: the start, menus, message boxes and toasts, button feedback,
// currency display, controls settings, the rate prompt and first-visit hints. The first scene is
// the example's own FirstScene.
public class CoreTests : GameTest
{
    /// <summary>
    /// Creates a child named for path lookups such as "UpgradeBTN/Active" and returns its T,
    /// reusing the one the new GameObject already carries (its Transform, when T is Transform)
    /// instead of adding a second.
    /// </summary>
    static T Child<T>(string name, Component parent) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    [Fact]
    public void StartLoadsBehindTheFakeLoadingScreenInitsTheSdkAndOpensTheMainMenu()
    {
        // The seed must be set before Build, because the loading screen makes its draw while the
        // first scene is built.
        Random.InitState(1); // a draw that shows a tip
        FirstScene.Build();
        // One second is 60 frames, so the fake loading screen is expected to be part way through
        // here.
        Wait(1);

        // The trailing percent sign is trimmed so that a label such as "52%" parses to 52;
        // int.Parse would throw on the sign.
        int percent = int.Parse(TextAt("LoadingScreen/Content/Percent").TrimEnd('%'));
        Assert.InRange(percent, 40, 60);
        Assert.StartsWith("Loading Screen Tips/Tip ", TextAt("Content/Tip"));
        Assert.NotNull(Find("Content/Background").GetComponent<RawImage>().texture);
        Assert.Equal("Loading.", TextAt("Content/Loading"));
        // SDK init is checked through the call U3dPlugin recorded, with its first argument
        // compared as a string.
        Assert.Contains(U3dPlugin.Calls, c => c.Method == "U3dCallIOS" && c.Args[0] == "800");
        Assert.True(SingleData<UnityCallSDK>.Instance.isInitSucced);
        Assert.Equal("MainMenu", MenuManager.Instance.CurrentMenuName);

        // Together with the earlier second this is 2.1 s, by which time the loading screen must be
        // gone and the main menu usable.
        Wait(1.1f);
        Assert.Null(Find("LoadingScreen/Content"));
        Assert.NotNull(Find("MenuCanvas/MainMenu/PlayBTN"));
    }

    [Fact]
    public void MenuButtonsOpenWithTheEffectGoBackThroughTheHistoryAndCloseAll()
    {
        Boot();
        // Settings slides in from below. Right after the click its y lies between -999 and -1, and
        // MainMenu is already hidden.
        Click("MainMenu/SettingsBTN");
        Transform settings = Find("MenuCanvas/Settings").transform;
        Assert.InRange(settings.localPosition.y, -999f, -1f);
        Assert.Null(Find("MenuCanvas/MainMenu"));
        // 0.3 s is 18 frames, enough for the open slide to come to rest at the origin.
        Wait(0.3f);
        Assert.Equal(Vector3.zero, settings.localPosition);

        // Back shows MainMenu at once, while Settings stays visible until its close slide has
        // played.
        Click("Settings/BackBTN");
        Assert.NotNull(Find("MenuCanvas/MainMenu"));
        Assert.InRange(settings.localPosition.y, -999f, -1f);
        Wait(0.3f);
        Assert.Null(Find("MenuCanvas/Settings"));
        // Only MainMenu is left in the history.
        Assert.Equal(1, MenuManager.Instance.HistoryCount);

        // Back on the lone startup menu keeps it; close-all empties the history.
        MenuManager.Instance.CloseCurrentMenu();
        Assert.Equal("MainMenu", MenuManager.Instance.CurrentMenuName);
        Click("MainMenu/PlayBTN");
        // An unknown menu id yields null and must leave GameModes on screen, since its Endless
        // button is tapped next.
        Assert.Null(MenuManager.Instance.OpenMenu("Nowhere"));
        // EngineHost.Click does not step a frame, unlike Click, so the menus have to close within
        // the click itself.
        EngineHost.Click(Find("GameModes/EndlessBTN")); // the menus close as endless mode loads
        Assert.Equal(0, MenuManager.Instance.HistoryCount);
        Assert.Null(Find("MenuCanvas/GameModes"));
        Assert.Null(Find("MenuCanvas/MainMenu"));
    }

    [Fact]
    public void AMenuWithTwoEffectsRaisesEachEventOnceAndOneWaitingForItsSlideShowsTheNextMenuAfterIt()
    {
        Boot();
        MenuInfo settings = MenuManager.Instance.GetMenuInfo("Settings");
        var raised = new List<string>();
        settings.MenuOpen.AddListener(() => raised.Add("open"));
        settings.MenuClosed.AddListener(() => raised.Add("closed"));
        settings.MenuDisable.AddListener(() => raised.Add("disabled"));
        var slide = settings.MenuRect.GetComponent<MenuEffectLocation>();
        // Both slides are made to wait, so the menu that comes next is held back until the close
        // slide ends.
        slide.OpenEffect.WaitToFinish = slide.CloseEffect.WaitToFinish = true;

        Click("MainMenu/SettingsBTN");
        // Exact equality shows that open fires once even though Settings has two effects, and that
        // MenuDisable has not fired.
        Assert.Equal(new[] { "open" }, raised);
        Wait(0.3f);
        Click("Settings/BackBTN");
        // Closing adds one "closed" entry and still no "disabled".
        Assert.Equal(new[] { "open", "closed" }, raised);
        Assert.Null(Find("MenuCanvas/MainMenu")); // held until the slide ends
        Wait(0.3f);
        Assert.NotNull(Find("MenuCanvas/MainMenu"));
        Assert.Null(Find("MenuCanvas/Settings"));
    }

    [Fact]
    public void MenuQueuedForASceneOpensWhenThatSceneLoads()
    {
        Boot();
        // The menu is queued by scene name. One frame later it is still not open, because
        // Essentials has not been loaded.
        MenuManager.OpenMenuInScene("IAP", "Essentials");
        Step();
        Assert.Null(Find("MenuCanvas/IAP"));

        // The additive load and the sceneLoaded handling need two frames before the queued menu
        // opens.
        SceneManager.LoadSceneAsync("Essentials", LoadSceneMode.Additive);
        Step(2);
        Assert.Equal("IAP", MenuManager.Instance.CurrentMenuName);
        Assert.NotNull(Find("MenuCanvas/IAP"));
    }

    [Fact]
    public void MessageBoxShowsTheMenuOfItsTypeAndClosesOnTheChosenButton()
    {
        Boot();
        bool confirmed = false, cancelled = false;
        // A Default message takes a message, a title and confirm and cancel callbacks, and it is
        // shown in the "MessageBox" menu.
        MenuManager.Instance.MessageBox("Buy the tank?", "Garage", MessageType.Default, () => confirmed = true, () => cancelled = true);
        Step();
        Assert.Equal("Buy the tank?", TextAt("MessageBox/Message"));
        Assert.Equal("Garage", TextAt("MessageBox/Title"));

        // Cancel runs only the cancel callback, closes the box and returns to the menu beneath it.
        Click("MessageBox/CancelBTN");
        Assert.True(cancelled);
        Assert.False(confirmed);
        Assert.Null(Find("MenuCanvas/MessageBox"));
        Assert.Equal("MainMenu", MenuManager.Instance.CurrentMenuName);

        // The two-argument overload with the Okay type opens the separate "MessageOkay" menu, so
        // the menu is chosen by message type.
        MenuManager.Instance.MessageBox("Purchase failed", MessageType.Okay);
        Step();
        Assert.Equal("MessageOkay", MenuManager.Instance.CurrentMenuName);
        Assert.Equal("Purchase failed", TextAt("MessageOkay/Message"));
    }

    [Fact]
    public void FreeGemsShowANoAdToastForTwoSecondsOrPayTwoGoldBarsAfterTheAd()
    {
        Boot();
        Click("MainMenu/StoreBTN");
        // With no ad available, the free gems button shows a toast under DialogMgr instead.
        U3dPlugin.AdsAvailable = false;
        Click("IAP/FreeGemsBTN");
        Assert.Equal("暂无广告", TextAt("DialogMgr/Dialog/Text"));
        // The toast is still there at 1.9 s and gone by 2.1 s, so it lasts about two seconds (120
        // frames).
        Wait(1.9f);
        Assert.NotNull(Find("DialogMgr/Dialog"));
        Wait(0.2f);
        Assert.Null(Find("DialogMgr/Dialog"));

        // With an ad available, the reward arrives one frame after the click. Prefs were cleared,
        // so the hard currency goes from 0 to 2.
        U3dPlugin.AdsAvailable = true;
        Click("IAP/FreeGemsBTN");
        Step();
        Assert.Equal(2, Singleton<Account>.Instance.HardCurrency);
        Assert.Equal("金条 +2", TextAt("DialogMgr/Dialog/Text"));
    }

    [Fact]
    public void PressedPlayButtonTintsShrinksAndVibratesAndTheSpinButtonTurns()
    {
        Boot();
        GameObject play = Find("MainMenu/PlayBTN");
        var tint = play.GetComponent<ColorTint>();
        var image = play.GetComponent<Image>();
        // The vibration count is captured first so the click can be shown to add exactly one.
        int vibrations = Handheld.vibrations;
        // The daily spin button turns every frame, so its rotation changes after a single step.
        Quaternion spin = Find("MainMenu/DailySpinBTN").transform.rotation;
        Step();
        Assert.NotEqual(spin, Find("MainMenu/DailySpinBTN").transform.rotation);

        // A pointer down with no pointer up holds the press. After 0.2 s the tint has reached the
        // pressed colour and the button has shrunk to between 90 % and 99 % of its size.
        play.GetComponent<UIButton>().OnPointerDown(new PointerEventData());
        Wait(0.2f);
        Assert.Equal(tint.pressedColor, image.color);
        Assert.InRange(play.transform.localScale.y, 0.9f, 0.99f);

        // A full tap vibrates once and opens GameModes.
        Click("MainMenu/PlayBTN");
        Assert.Equal(vibrations + 1, Handheld.vibrations);
        Assert.Equal("GameModes", MenuManager.Instance.CurrentMenuName);
    }

    [Fact]
    public void ButtonStateGroupShowsOneOfItsThreeButtonsAndClicksOnce()
    {
        // Built without Boot. The three buttons are children of the group so that paths such as
        // "UpgradeBTN/Active" resolve.
        var group = new GameObject("UpgradeBTN").AddComponent<ButtonStateGroup>();
        group.ActiveButton = Child<UIButton>("Active", group);
        group.InActiveButton = Child<UIButton>("InActive", group);
        group.SelectedButton = Child<UIButton>("Selected", group);
        int clicks = 0;
        group.OnClick.AddListener(() => clicks++);

        // InActive hides the Active button, and tapping the inactive one does not raise OnClick.
        group.ButtonState = State.InActive;
        Assert.Null(Find("UpgradeBTN/Active"));
        Click("UpgradeBTN/InActive");
        Assert.Equal(0, clicks);

        // Going through Selected and then setting Active twice must leave only Active shown and
        // must not make one tap count twice.
        group.ButtonState = State.Selected;
        group.ButtonState = State.Active;
        group.ButtonState = State.Active; // shown again while it shows
        Assert.Null(Find("UpgradeBTN/Selected"));
        Click("UpgradeBTN/Active");
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void CrossPlatformButtonTintsItsGraphicWhilePressed()
    {
        var go = new GameObject("FireBTN");
        var image = go.AddComponent<Image>();
        var button = go.AddComponent<CrossPlatformButton>();
        button.targetGraphic = image;

        // The tint follows pointer down and pointer up at once, with no frame stepped, using the
        // button's own ColorBlock.
        button.OnPointerDown(new PointerEventData());
        Assert.Equal(button.colors.pressedColor, image.color);
        button.OnPointerUp(new PointerEventData());
        Assert.Equal(button.colors.normalColor, image.color);
    }

    [Fact]
    public void CurrencyShowsMoneyTextAndFollowsTheAccount()
    {
        // The currencies are saved before Boot so that the account starts from them.
        PlayerPrefs.SetInt("SoftCurrency", 12500);
        PlayerPrefs.SetInt("HardCurrency", 30);
        Boot();
        // Soft currency is shown with a thousands separator, hard currency as a plain number.
        Assert.Equal("12,500", TextAt("Header/CoinBG/Value"));
        Assert.Equal("30", TextAt("Header/GoldBG/Value"));

        // The manager is disabled first. A purchase of 2,500 out of 12,500 is expected to succeed,
        // update the label to 10,000 at once and leave the manager enabled again.
        MenuManager.Instance.enabled = false;
        Assert.True(Singleton<Account>.Instance.PurchaseItem(2500, CurrencyType.SoftCurrency));
        Assert.Equal("10,000", TextAt("Header/CoinBG/Value"));
        Assert.True(MenuManager.Instance.enabled);
    }

    [Fact]
    public void ControlsSettingsAreSavedOnTheAccountAndRaised()
    {
        Boot();
        Click("MainMenu/SettingsBTN");
        Wait(0.3f);
        // The camera button switches its own label between Tilt and Touch, so two taps bring it
        // back to where it started.
        Assert.Equal("Tilt", TextAt("CameraBTN/Text"));
        Click("Settings/CameraBTN");
        Assert.Equal("Touch", TextAt("CameraBTN/Text"));
        Click("Settings/CameraBTN");
        Assert.Equal("Tilt", TextAt("CameraBTN/Text"));

        // The start values -1 and false make a handler that never fires fail the check below.
        int movement = -1, camera = -1;
        bool aim = false;
        EventManager.GenericDelegate<int> onMovement = v => movement = v, onCamera = v => camera = v;
        EventManager.GenericDelegate<bool> onAim = v => aim = v;
        // EventManager's events are reached through the type, so the handlers are removed after
        // the three taps and do not outlive the test.
        EventManager.OnSetMovementControl += onMovement;
        EventManager.OnSetCameraControl += onCamera;
        EventManager.OnToggleTargeting += onAim;
        Click("Settings/JoystickBTN");
        Click("Settings/TouchBTN");
        Click("Settings/AutoAimBTN");
        EventManager.OnSetMovementControl -= onMovement;
        EventManager.OnSetCameraControl -= onCamera;
        EventManager.OnToggleTargeting -= onAim;

        Account account = Singleton<Account>.Instance;
        // Each choice is stored on the account, saved to prefs as 1 and raised with 1 or true.
        Assert.Equal((ThrottleType.Joystick, ControlType.Touch, true), (account.MovementControls, account.RotateControls, account.AutoAim));
        Assert.Equal((1, 1, true), (movement, camera, aim));
        Assert.Equal((1, 1, 1), (PlayerPrefs.GetInt("MovementControls"), PlayerPrefs.GetInt("RotateControls"), PlayerPrefs.GetInt("AutoAim")));
        // The joystick button shows as selected and PaddelsBTN does not.
        Assert.True(Find("Settings/JoystickBTN").GetComponent<UIButton>().Selected);
        Assert.False(Find("Settings/PaddelsBTN").GetComponent<UIButton>().Selected);
    }

    [Fact]
    public void RatePromptOpensAtTheThirdWinNotNowPutsItOffAndRatingEndsIt()
    {
        // AskToRate starts at 2. A mission won in this session does not show the prompt at once;
        // it has to be open on the next start, where NotNow is tapped.
        PlayerPrefs.SetInt("AskToRate", 2);
        Boot();
        EventManager.MissionComplete();
        Assert.Null(Find("RateScreen/RatePopup"));

        Restart();
        // Not now resets the counter to 0, so the start after it shows no prompt.
        Click("RatePopup/NotNowBTN");
        Assert.Null(Find("RateScreen/RatePopup"));
        Assert.Equal(0, PlayerPrefs.GetInt("AskToRate"));
        Restart();
        Assert.Null(Find("RateScreen/RatePopup"));

        // The main menu's rate button opens the prompt on demand. Rate now opens the store page
        // for the bundle id, and after that neither the prompt nor the rate button come back.
        Click("MainMenu/RateBTN");
        Click("RatePopup/RateNowBTN");
        Assert.Equal("market://details?id=" + vg_interstitial.GBundleId, Application.openedURL);
        Restart();
        Assert.Null(Find("RateScreen/RatePopup"));
        Assert.Null(Find("MainMenu/RateBTN"));
    }

    [Fact]
    public void ModesGuideShowsOnTwoVisitsAndTheMissionsArrowOnOne()
    {
        Boot();
        Click("MainMenu/PlayBTN");
        // The guide is shown on the first GameModes visit.
        Assert.NotNull(Find("GameModes/Guide"));
        Click("GameModes/CampaignBTN");
        // The Missions arrow moves between 10 and 20 units along x over 0.5 s.
        float x = Find("Missions/Arrow").transform.localPosition.x;
        Wait(0.5f);
        Assert.InRange(Find("Missions/Arrow").transform.localPosition.x - x, 10f, 20f);
        Click("Missions/BackBTN");
        // The second GameModes visit still has the guide, the second Missions visit has no arrow,
        // and the third GameModes visit has no guide.
        Assert.NotNull(Find("GameModes/Guide"));
        Click("GameModes/CampaignBTN");
        Assert.Null(Find("Missions/Arrow"));
        Click("Missions/BackBTN");
        Assert.Null(Find("GameModes/Guide"));
    }

    [Fact]
    public void OwnedShipArrowShowsOnTheThirdMainMenuVisitOnly()
    {
        // The panel's visit counter is a private static field, so reflection sets it to 0 rather
        // than leaving it at whatever an earlier test reached.
        typeof(OwnedShipPanel).GetField("index", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 0);
        Boot();
        // Visits 2 to 4 come from returning out of GameModes, and the arrow must show only on
        // visit 3.
        for (int visit = 2; visit <= 4; visit++)
        {
            Click("MainMenu/PlayBTN");
            Click("GameModes/BackBTN");
            Assert.Equal(visit == 3, Find("OwnedInfo_OverlayMainMenu (1)/Arrow") != null);
        }
    }

    [Fact]
    public void StrengthenHintShowsAfterALostMissionUntilTenSecondsOrATap()
    {
        // The flag is set before Boot. The panel then shows on the main menu and hides by itself
        // after ten seconds, clearing the flag.
        PlayerPrefsManager.howStrengthen = true;
        Boot();
        Assert.NotNull(Find("MainMenu/StrengthenPanel"));
        Wait(10.1f);
        Assert.Null(Find("MainMenu/StrengthenPanel"));
        Assert.False(PlayerPrefsManager.howStrengthen);

        // With the flag set again, returning to the main menu shows the panel again. Tapping OK
        // hides it but leaves the flag set.
        PlayerPrefsManager.howStrengthen = true;
        Click("MainMenu/PlayBTN");
        Click("GameModes/BackBTN");
        Click("StrengthenPanel/OkBTN");
        Assert.Null(Find("MainMenu/StrengthenPanel"));
        Assert.True(PlayerPrefsManager.howStrengthen);
    }

    [Fact]
    public void InGameTipsFollowTheChosenMission()
    {
        var tips = new GameObject("GameUI").AddComponent<InGamePanel>();
        tips.tipRepair = Child<Transform>("TipRepair", tips).gameObject;
        tips.tipRadar = Child<Transform>("TipRadar", tips).gameObject;
        tips.tipRepair.SetActive(false);
        // Mission 6 is selected for one frame and then put back to 0 before the asserts, because
        // the field is static and would carry into later tests.
        PlayerPrefsManager.SelectSceneIndex = 6;
        Step();
        PlayerPrefsManager.SelectSceneIndex = 0;
        Assert.True(tips.tipRepair.activeSelf);
        Assert.False(tips.tipRadar.activeSelf);
    }
}
