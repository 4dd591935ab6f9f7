/*
 * Drives the garage and commanders menus of the booted first scene and checks the account, the
 * saved ship stats, the SDK and analytics call logs and the on-screen texts after each tap. Each
 * test seeds PlayerPrefs or SecurePlayerPrefs before Boot, because the booted account and garage
 * take their starting cash, owned ships and levels from there. Reopen restarts with those prefs
 * kept, to model a later launch. SaveLevel and SavedLevel share one XML format under the ship ID
 * plus "_Stats", so a level written by one is the level the other reads back. One nudge test
 * builds the UnlockMessageLayout scene objects itself and wires their private fields through Set.
 */
using System.Linq;
using com.obritra.sdk;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.Analytics;
using WelbeVel.Garage;
using WelbeVel.Serialize;
using WelbeVel.UI;
using Xunit;

// Jobs of the garage: upgrading a ship stat, the current ship, the unlock nudge and
// the commanders, each from the first scene's garage and commanders menus. The T34 is free, the
// Tiger costs 5000; armour runs from 10 to 60 in five steps of 100, 200, 300 and 400 cash, then 10 gold.
public class GarageTests : GameTest
{
    const string T34 = "Russian_T34_76";

    /// <summary>
    /// Looked up again on each call, so it sees the button as the menu last left it;
    /// GameObject.Find skips inactive objects, so a hidden button makes this throw instead of
    /// returning a component.
    /// </summary>
    static UIButton UpgradeButton() => GameObject.Find("Armor/UpgradeBTN").GetComponent<UIButton>();

    static GarageMenu Garage() => GameObject.Find("Upgrades/Garage").GetComponent<GarageMenu>();

    /// <summary>
    /// The cash is written before Boot so the booted account starts with exactly this amount; the
    /// first test's 250 - 100 = 150 depends on it.
    /// </summary>
    void OpenGarage(int soft)
    {
        PlayerPrefs.SetInt("SoftCurrency", soft);
        Boot();
        Click("MainMenu/GarageBTN");
    }

    [Fact]
    public void UpgradePaysThePriceRaisesTheLevelAndSavesItButIsRefusedWhenShort()
    {
        // 250 covers the first step (100) but not the first two (100 + 200 = 300), so the second
        // tap below is the one that gets refused.
        OpenGarage(250);
        Assert.Equal("100", TextAt("UpgradeBTN/Text"));

        Click("Armor/UpgradeBTN");
        Assert.Equal(150, Account.Instance.SoftCurrency);
        Assert.Equal(1, SavedLevel(T34));
        Assert.Equal("200", TextAt("UpgradeBTN/Text"));
        Assert.Equal("30", TextAt("ShipStats/Value")); // the preview of level 2 of 10..60
        Assert.Contains(U3dPlugin.Calls, c => c.Args.SequenceEqual(new[] { "Upgrades", T34 + "_SoftCurrency1", "", "", "" }));

        Click("Armor/UpgradeBTN"); // 200 asked, 150 left
        // Both values stay as they were: a refused upgrade neither charges nor saves a level.
        Assert.Equal((150, 1), (Account.Instance.SoftCurrency, SavedLevel(T34)));
    }

    [Fact]
    public void TheGarageReopenedAfterAPurchaseMessageOverItOpensWithItsInfoButton()
    {
        // With zero cash nothing is spent; the purchase is completed only once the garage is open
        // again, so its message appears over the garage and not over the store.
        OpenGarage(0);
        Click("Upgrades/BackBTN");
        Click("MainMenu/StoreBTN");
        Click("IAP/Hardcurrency3/IAP_frame");
        Click("IAP/BackBTN");
        Click("MainMenu/GarageBTN");
        U3dPlugin.CompletePurchase("7");
        // The SDK answers a frame after its call, so the OK button exists only after this Step.
        Step();
        Click("MessageOkay/OkBTN");
        Click("Upgrades/BackBTN");
        // Screens logged so far are dropped, so the check below sees only the reopen.
        AnalyticsManager.Screens.Clear();
        Click("MainMenu/GarageBTN");
        // GameObject.Find ignores inactive objects, so a found InfoBTN means the garage really is
        // showing.
        Assert.NotNull(GameObject.Find("Upgrades/InfoBTN"));
        Assert.Equal(new[] { "Menu name:Upgrades" }, AnalyticsManager.Screens);
    }

    [Fact]
    public void AtLevelFourOnlyTheAdIsOfferedWhichGivesTheLastLevel()
    {
        // Level 4 is one below the top level of 5, so the cash upgrade is hidden and only the ad
        // path is left, even with 1000 cash on hand.
        SaveLevel(T34, 4);
        OpenGarage(1000);
        Assert.Null(GameObject.Find("Armor/UpgradeBTN"));

        Click("Armor/UpgradeAdsBTN");
        // The ad's reward comes back through the SDK a frame or more later, so the checks wait two
        // frames.
        Step(2);
        Assert.Contains(U3dPlugin.Calls, c => c.Method == "U3dCallIOS" && c.Args[0] == ADsID.Upgrade);
        Assert.Equal((5, 1000), (SavedLevel(T34), Account.Instance.SoftCurrency));
        // At the top level the upgrade button is found again, now showing the full label and
        // disabled.
        Assert.Equal(I2.Loc.ScriptLocalization.Get("Upgrade Menu/Full Label"), UpgradeButton().Text.text);
        Assert.False(UpgradeButton().Interactable);
    }

    [Fact]
    public void WithNoAdTheLastLevelIsNotGivenAndTheDialogSaysSo()
    {
        SaveLevel(T34, 4);
        // With no ad available the tap must never reach the SDK; the dialog text is compared
        // literally.
        U3dPlugin.AdsAvailable = false;
        OpenGarage(0);
        Click("Armor/UpgradeAdsBTN");
        Step(2);

        Assert.Equal(4, SavedLevel(T34));
        Assert.Equal("暂无广告", TextAt("DialogMgr/Dialog/Text"));
        Assert.DoesNotContain(U3dPlugin.Calls, c => c.Method == "U3dCallIOS" && c.Args[0] == ADsID.Upgrade);
    }

    [Fact]
    public void CurrentShipShowsTheGaragesShipAndOnlyAnOwnedOneBecomesCurrent()
    {
        // Index 1 is the Tiger in the garage's list and index 0 the T34, as the name checks below
        // confirm.
        PlayerPrefs.SetInt("CurrentShipIndex", 1);
        SaveLevel("German_Tiger", 0); // owned
        OpenGarage(0);
        Assert.Equal("German_Tiger", TextAt("CurrentShip/Name"));

        // Next makes the shown ship current only if it is owned; the T34 is, so the index follows
        // it to 0.
        Click("Garage/NextBTN");
        Assert.Equal((T34, 0), (TextAt("CurrentShip/Name"), Account.Instance.CurrentShipIndex));
        // The next ship, the owned Tiger, becomes current again at index 1.
        Click("Garage/NextBTN");
        Assert.Equal(1, Account.Instance.CurrentShipIndex);

        SecurePlayerPrefs.SetString("German_Tiger_Stats", ""); // the next start, the Tiger not owned
        PlayerPrefs.SetInt("CurrentShipIndex", 0);
        Reopen();
        // Now the unowned Tiger is shown, but the current index stays on the T34's 0.
        Click("Garage/NextBTN");
        Assert.Equal(("German_Tiger", 0), (TextAt("CurrentShip/Name"), Account.Instance.CurrentShipIndex));
    }

    [Fact]
    public void NudgeShowsTheDearestAffordableShipOnEveryFifthVisitAndGoesToIt()
    {
        OpenGarage(6000);
        // The loop checks visits 1 to 4 before each Reopen, so its last Reopen is the fifth visit,
        // the one the nudge is due on; 6000 cash covers the Tiger's 5000.
        for (int visit = 2; visit <= 5; visit++)
        {
            Assert.False(GameObject.Find("UnlockMessage/Tab"));
            Reopen();
        }
        // The tab shows only after a couple of frames.
        Step(2);
        Click("Tab/CheckoutBTN");

        Assert.Null(GameObject.Find("UnlockMessage/Tab"));
        Assert.Equal("German_Tiger", Garage().CurrentItem.ShipID);
    }

    [Fact]
    public void NudgeSkipsAShipTooDear()
    {
        // A counter of 4 makes this boot the fifth visit; 4999 is one short of the Tiger's 5000,
        // so no nudge shows and the counter stays at 4 rather than being reset or advanced.
        PlayerPrefs.SetInt("NEWUNLOCK_TIMENOTSHOWEN", 4);
        OpenGarage(4999);
        Step(2);

        Assert.Null(GameObject.Find("UnlockMessage/Tab"));
        Assert.Equal(4, PlayerPrefs.GetInt("NEWUNLOCK_TIMENOTSHOWEN"));
    }

    [Fact]
    public void NudgeAfterAMissionLoadsTheMenusWhereTheGarageShowsTheShip()
    {
        PlayerPrefs.SetInt("NEWUNLOCK_TIMENOTSHOWEN", 4);
        PlayerPrefs.SetInt("SoftCurrency", 6000);
        // Whenever DefeatAnimation loads it gets an UnlockMessageManager whose private fields are
        // set by reflection: the shop item prefab from the database, the layout built below and
        // cash pricing.
        SceneContent["DefeatAnimation"] = () => Build<UnlockMessageManager>(new GameObject("UnlockMessages"), m =>
        {
            Set(m, "shopItem", Database.Instance.transform.Find("Prefabs/ShopItem").gameObject);
            Set(m, "messageTab", Layout());
            Set(m, "useSoftCurreny", true);
        });
        Boot();
        Click("MainMenu/PlayBTN");
        Click("GameModes/CampaignBTN");
        Click("Missions/StartBTN");
        // Four frames let the mission and its scenes load and the nudge appear before checkout is
        // tapped.
        Step(4);
        Click("Tab/CheckoutBTN");
        Step();

        // Checkout brings back the GUI scene; the garage opened afterwards starts on the Tiger,
        // and the pending flag then reads 0.
        Assert.Equal("GUI", SceneManager.GetActiveScene().name);
        Click("MainMenu/GarageBTN");
        Step(2);
        Assert.Equal("German_Tiger", Garage().CurrentItem.ShipID);
        Assert.Equal(0, PlayerPrefs.GetInt("NEWUNLOCK_HASTOSHOW"));
    }

    [Fact]
    public void CommanderIsRefusedWhenCashIsShortThenBoughtWithGoldSelectedAndShownAsCurrent()
    {
        // 999 is one short of the 1000 cash price, and 25 gold covers the gold price, which costs
        // 20 (25 down to 5).
        PlayerPrefs.SetInt("SoftCurrency", 999);
        PlayerPrefs.SetInt("HardCurrency", 25);
        Boot();
        Click("MainMenu/CommandersBTN");
        Assert.Equal("Ace", TextAt("CurrentCommander/Name"));

        Click("Commander1/CashBTN"); // 1000 asked
        Click("Commander1/SelectBTN"); // not owned
        // Nothing changes: no cash spent, commander 1 not owned, the current index still 0, the
        // Ace.
        Assert.Equal((999, false, 0), (Account.Instance.SoftCurrency, Account.Instance.ContainsCommandor(1), Account.Instance.CurrentCommandorIndex));

        Click("Commander1/GoldBTN");
        Assert.Equal((5, true), (Account.Instance.HardCurrency, Account.Instance.ContainsCommandor(1)));
        // Once bought, the gold button is hidden, so Find returns null.
        Assert.Null(GameObject.Find("Commander1/GoldBTN"));

        Click("Commander1/SelectBTN");
        // The selection goes straight into PlayerPrefs as well as onto the account.
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentCommandorIndex"));
        Assert.NotNull(GameObject.Find("Commander1/Selected"));
        Assert.Equal("Bishop", TextAt("CurrentCommander/Name"));
    }

    // The nudge's message, hidden until shown.
    static UnlockMessageLayout Layout() => Build<UnlockMessageLayout>(new GameObject("UnlockMessage"), layout =>
    {
        // GameObject.Find ignores inactive objects, so the tests read a null tab as the nudge not
        // shown.
        var tab = new GameObject("Tab");
        tab.transform.SetParent(layout.transform);
        tab.SetActive(false);
        Set(layout, "tab", tab);
        Set(layout, "text_description", tab.AddComponent<Text>());
        foreach (string button in new[] { "cancel", "checkout", "close" })
        {
            // "checkout" becomes "CheckoutBTN", the child the tests tap as Tab/CheckoutBTN, while
            // the fields keep the lower-case form, as in bt_checkout.
            var go = new GameObject(char.ToUpper(button[0]) + button.Substring(1) + "BTN");
            go.transform.SetParent(tab.transform);
            Set(layout, "bt_" + button, go.AddComponent<UIButton>());
        }
    });

    /// <summary>
    /// Writes a non-public instance field by name; GetField returns null for a misspelt or public
    /// field, so the call then throws a NullReferenceException rather than doing nothing.
    /// </summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);

    // The next start of the game, prefs kept, back in the garage.
    void Reopen()
    {
        Restart();
        Click("MainMenu/GarageBTN");
    }

    // A ship's saved stats: owned, the armour at the given level.
    static void SaveLevel(string ship, int level)
    {
        // The default stats include an armour entry; it is changed in place before the whole
        // object is serialized.
        ShipStats stats = CharacterShip.CreateDefaultShipsStats(true);
        stats.Upgrades.Find(u => u.SlotType == UpgradeSlotType.Armor).Level = level;
        SecurePlayerPrefs.SetString(ship + "_Stats", SerializeToString.XmlSerializeToString(stats));
    }

    /// <summary>
    /// Reads the armour level back from the same key SaveLevel and the game write, in the same XML
    /// format.
    /// </summary>
    static int SavedLevel(string ship) => SerializeToString.XmlDeserializeFromString<ShipStats>(
        SecurePlayerPrefs.GetString(ship + "_Stats")).Upgrades.Find(u => u.SlotType == UpgradeSlotType.Armor).Level;
}
