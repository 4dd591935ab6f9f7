/*
 * Taps the store, garage, daily reward and main menus of the booted first scene and checks
 * purchases, ad rewards, offers and ad calls through the U3dPlugin call log and the saved prefs.
 * FirstSceneTest adds three lookups the store tests share: a button's interactable state, how many
 * U3dCallIOS calls went out with a given ID, and whether a ship's saved stats mark it unlocked.
 * Purchases stay unpaid until the test completes them on the plugin and steps a frame, and SDK
 * answers can also be sent straight to the Managers object with SendMessage. Restart, or
 * EngineHost.Reset and Boot with prefs edited in between, stands for a later launch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using com.obritra.sdk;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.Garage;
using WelbeVel.IAP.SpecialOffers;
using WelbeVel.IAP.SpecialOffers.UI;
using WelbeVel.IAP.Store;
using WelbeVel.Serialize;
using WelbeVel.UI;
using Xunit;

// The first scene's objects, found by path and tapped as the player taps them; the SDK answers a
// frame after its call.
public abstract class FirstSceneTest : GameTest
{
    protected static bool Interactable(string path) => Find(path).GetComponent<UIButton>().Interactable;
    protected static int Called(string id) => U3dPlugin.Calls.Count(c => c.Method == "U3dCallIOS" && c.Args[0] == id);
    /// <summary>
    /// Ownership is read as the literal &lt;Unlocked&gt;true&lt;/Unlocked&gt; in the saved XML.
    /// </summary>
    protected static bool Owned(string ship) => SecurePlayerPrefs.GetString(ship + "_Stats").Contains("<Unlocked>true</Unlocked>");
}

// Jobs of the store, from the first scene: the catalogue and its purchases, the
// purchase message, the special offers, the unlock and starter-pack buttons by ads, the daily
// reward cards and the ads around the game.
public class StoreTests : FirstSceneTest
{
    [Fact]
    public void AGemPackStaysBuyableAndTheVipIsOwnedOnceTheSdkCompletesThemEvenAfterARestart()
    {
        Boot();
        Click("MainMenu/StoreBTN");
        Click("IAP/Hardcurrency3/IAP_frame");
        Click("IAP/Hardcurrency2/IAP_frame");
        Assert.Equal(0, Account.Instance.HardCurrency); // unpaid

        Assert.True(U3dPlugin.CompletePurchase("7") && U3dPlugin.CompletePurchase("5"));
        // One frame lets both answers arrive; the gold header then shows 405.
        Step();
        Assert.Equal("405", TextAt("Header/GoldBG/Value"));
        // Hardcurrency3 stays buyable while Hardcurrency2 is greyed as owned, and both states hold
        // after the restart.
        Assert.True(Interactable("IAP/Hardcurrency3/IAP_frame"));
        Assert.False(Interactable("IAP/Hardcurrency2/IAP_frame"));

        Restart();
        Click("MainMenu/StoreBTN");
        Assert.True(Interactable("IAP/Hardcurrency3/IAP_frame"));
        Assert.False(Interactable("IAP/Hardcurrency2/IAP_frame"));
    }

    [Fact]
    public void TheOneStoreEveryCallerFindsShowsTheMessageOfACompletedPurchase()
    {
        Boot();
        Click("MainMenu/StoreBTN");
        Click("IAP/Hardcurrency3/IAP_frame");
        Assert.Equal("IAP", MenuManager.Instance.CurrentMenuName);

        U3dPlugin.CompletePurchase("7");
        Step();
        // One IAPStore exists, the purchase message has replaced the store as the current menu,
        // and CanShowAd is false afterwards.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<IAPStore>());
        Assert.Equal("MessageOkay", MenuManager.Instance.CurrentMenuName);
        Assert.Equal("IAP Product", TextAt("MessageOkay/Title"));
        Assert.Equal("Messages/Purchase Success Text", TextAt("MessageOkay/Message"));
        Assert.False(Account.Instance.CanShowAd);
    }

    [Fact]
    public void AnOfferRunsFromTheStartShowsItsProductTimeAndDiscountBuysUnpaidAndStepsOnInOrder()
    {
        Boot();
        Click("MainMenu/StoreBTN");
        var offer = Find("IAP/DailyOffer/IAP_frame").GetComponent<IAPButtonCurrentSpecialOffer>();
        Assert.Equal("Hardcurrency3", offer.IAPProduct.ID); // InOrder steps on from the first before showing
        // The countdown starts just under four hours and shows red; the pattern allows any second
        // from 50 to 59, since booting takes some time.
        Assert.Contains("<color=red> 03:59:5", offer.TimerText.text);
        Assert.True(offer.DiscountGameObject.activeSelf);
        Assert.Matches(@"^03:59:5\d$", TextAt("IAP/Hardcurrency3/IAP_frame/Timer")); // the pack's own button
        Assert.NotNull(Find("IAP/Hardcurrency3/IAP_frame/Discount"));
        Click("IAP/DailyOffer/IAP_frame");
        // The offer's tap sends one SDK call with ID 7 and pays nothing yet.
        Assert.Equal(1, Called("7"));
        Assert.Equal(0, Account.Instance.HardCurrency);

        EngineHost.Reset(); // later that day, a second before the offer ends
        string key = "DailyOffer_OffersDataList_DailyOffer";
        var saved = SerializeToString.XmlDeserializeFromString<List<DailyOfferData>>(SecurePlayerPrefs.GetString(key));
        // Offers are saved one per weekday, indexed by DayOfWeek; today's countdown and next-offer
        // time are set to end one second from now, in DateTime ticks.
        DailyOfferData today = saved[(int)DateTime.Now.DayOfWeek];
        today.CountDownTime = today.NextOfferDelay = DateTime.Now.AddSeconds(1).Ticks;
        SecurePlayerPrefs.SetString(key, SerializeToString.XmlSerializeToString(saved));
        Boot();
        Click("MainMenu/StoreBTN");
        // A real 1.1-second sleep, because the offer times are DateTime.Now ticks, not game time.
        Thread.Sleep(1100);
        Step(2);
        // The expired offer moves on in order from Hardcurrency3 to Hardcurrency4, and the old
        // pack loses its discount.
        Assert.Equal("Hardcurrency4", Find("IAP/DailyOffer/IAP_frame").GetComponent<IAPButtonCurrentSpecialOffer>().IAPProduct.ID);
        Assert.Null(Find("IAP/Hardcurrency3/IAP_frame/Discount"));
    }

    [Fact]
    public void TheOnceOnlyGiftByAnAdIsNoPurchaseAndIsGreyedAsOwnedEvenAfterARestart()
    {
        Boot();
        Click("MainMenu/StoreBTN");
        Click("IAP/HardCurrency1/IAP_frame");
        // The gift pays through a dialog, not the purchase message: the menu stays IAP and ads
        // stay allowed.
        Assert.Equal("金条 +50", TextAt("DialogMgr/Dialog/Text"));
        Assert.Equal(("IAP", true), (MenuManager.Instance.CurrentMenuName, Account.Instance.CanShowAd));
        Assert.False(Interactable("IAP/HardCurrency1/IAP_frame"));
        Assert.Null(Find("HardCurrency1/IAP_frame/BTN_frame"));

        Restart();
        Click("MainMenu/StoreBTN");
        Click("IAP/HardCurrency1/IAP_frame");
        // After the restart the greyed button neither sends the call with ID 51 nor pays again;
        // gold stays 50.
        Assert.Equal(0, Called("51"));
        Assert.Equal(50, Account.Instance.HardCurrency);
    }

    [Fact]
    public void TheGaragesUnlockButtonUnlocksTheLockedTankByAnAdAndGoes()
    {
        Boot();
        Click("MainMenu/GarageBTN");
        // One tap sends the call with ID 60; the Tiger is then owned, shown in the garage, and its
        // unlock button is gone.
        Click("Upgrades/TigerUnlock/IAP_frame");

        Assert.Equal(1, Called("60"));
        Assert.True(Owned("German_Tiger"));
        Assert.Equal("German_Tiger", Find("Upgrades/Garage").GetComponent<GarageMenu>().CurrentItem.ShipID);
        Assert.Null(Find("Upgrades/TigerUnlock"));
    }

    [Fact]
    public void TheStarterPackCountsItsAdsDownAndTheFullyUpgradedButtonTakesTheGaragesTank()
    {
        Boot();
        // The garage is opened first, so it has a current tank for FullyUpgraded to take.
        Click("MainMenu/GarageBTN");
        Click("Upgrades/BackBTN");
        Click("MainMenu/StoreBTN");
        Click("IAP/StarterPack2/IAP_frame");
        // The first ad only counts down: the dialog and label change and no gold is paid.
        Assert.Equal("继续观看1次解锁", TextAt("DialogMgr/Dialog/Text"));
        Assert.Equal("观看1次解锁", TextAt("IAP/StarterPack2/IAP_frame/Text"));
        Assert.Equal(0, Account.Instance.HardCurrency);

        Click("IAP/StarterPack2/IAP_frame");
        // The second ad pays the pack, 50 gold, 5000 cash and 10 repair specials, and the label
        // moves on.
        Assert.Equal((50, 5000, 10), (Account.Instance.HardCurrency, Account.Instance.SoftCurrency, PlayerPrefs.GetInt("Special_" + SpecialType.Repair)));
        Assert.Equal("观看2次解锁", TextAt("IAP/StarterPack2/IAP_frame/Text"));

        // FullyUpgraded sends one call with the T34's ad ID and leaves the T34 owned.
        Click("IAP/FullyUpgraded/IAP_frame");
        Assert.Equal(1, Called(ADsID.Russian_T34_76));
        Assert.True(Owned("Russian_T34_76"));
    }

    [Fact]
    public void RewardsAnsweredWithNoButtonListeningAreGivenWhenTheStoreButtonsWake()
    {
        Boot();
        foreach (string id in new[] { "57", "25" }) // a starter pack and an upgraded tank
        {
            // Each answer goes to the Managers object's SDKCallU3D as "id|0".
            Find("Managers").SendMessage("SDKCallU3D", id + "|0");
        }
        Assert.Equal(0, Account.Instance.HardCurrency);

        Click("MainMenu/StoreBTN");
        // Opening the store wakes its buttons, which pay the held rewards, 25 gold, 2500 cash and
        // the PanzerIII, while StarterPack1 stays at 0.
        Assert.Equal((25, 2500), (Account.Instance.HardCurrency, Account.Instance.SoftCurrency));
        Assert.Equal(0, PlayerPrefs.GetInt("StarterPack1"));
        Assert.True(Owned("German_PanzerIII"));
    }

    [Fact]
    public void TodaysDailyRewardPaysItsGoldOnceTheMenuClosesItselfAfterItsDelayAndBackLeavesIt()
    {
        Boot();
        Click("MainMenu/DailyRewardBTN");
        Assert.NotNull(Find("DailyReward/Day1/Current"));
        Assert.NotNull(Find("DailyReward/Day2/Locked"));
        // Day 1 is current and day 2 locked, its label showing its gold.
        Assert.Equal("Daily Rewards/Day Button 2: 20 Gold", TextAt("DailyReward/Day2/Text"));

        // Claiming pays 10 gold and records day index 0 in the claimed-days XML; after 2 seconds
        // the menu returns to the main menu by itself.
        Click("DailyReward/Day1/Current/ClaimBTN");
        Assert.NotNull(Find("DailyReward/Day1/Claimed"));
        Assert.Equal("10", TextAt("Header/GoldBG/Value"));
        Assert.Contains("<int>0</int>", PlayerPrefs.GetString("DailyReward_ClaimedDays", ""));
        Wait(2);
        Assert.Equal("MainMenu", MenuManager.Instance.CurrentMenuName);

        // Reopened, today's claim button is gone, and Back leaves with gold still at 10.
        Click("MainMenu/DailyRewardBTN");
        Assert.Null(Find("DailyReward/Day1/Current/ClaimBTN"));
        Click("DailyReward/BackBTN");
        Assert.Equal(("MainMenu", 10), (MenuManager.Instance.CurrentMenuName, Account.Instance.HardCurrency));
    }

    [Fact]
    public void TheBannerShowsFromTheStartAndTheTimedInterstitialFollowsTheLoadingOne()
    {
        PlayerPrefs.SetInt("PlayerFirstGoGame", 1); // a returning player
        Boot();
        // One call with ID 126 goes out at boot.
        Assert.Equal(1, Called("126"));

        Click("MainMenu/PlayBTN");
        Click("GameModes/EndlessBTN");
        // Starting Endless sends one call with ID 113 at once; ID 106 follows only between 49 and
        // 51 seconds later, and the time scale is back to 1 afterwards.
        Assert.Equal(1, Called("113"));
        Wait(49);
        Assert.Equal(0, Called("106"));
        Wait(2);
        Assert.Equal(1, Called("106"));
        Assert.Equal(1f, Time.timeScale);
    }
}
