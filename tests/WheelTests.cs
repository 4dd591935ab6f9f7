/*
 * Drives the first scene by clicking objects and reading their texts, then checks the wheel's
 * results in the saved prefs, the header and the account. SpinOnto fixes each spin's outcome by
 * saving the roll before the wheel opens, so every prize test picks its slot. The tests also
 * preset and read the SpinCount, NextFreeSpin and IAPSpins keys directly to build or check the
 * wheel's state.
 */
using System;
using System.Threading;
using com.obritra.sdk;
using I2.Loc;
using UnityEngine;
using WelbeVel;
using WelbeVel.SpinTheWheel;
using Xunit;

// Jobs of the wheels, from the first scene: the daily free spin and its badge
// and glow, spinning for each kind of prize, spins by video and bought spins.
public class WheelTests : FirstSceneTest
{
    // Spins the free wheel (or the bought spins' one) onto slot, as a roll saved before the wheel
    // opened and not claimed yet, and closes the wheel again; the prize shown. The slots: cash,
    // gold, free spins, gems, the locked tank.
    static string SpinOnto(int slot, string wheel = "FreeWheel", string spinButton = "SpinBTN")
    {
        SecurePlayerPrefs.SetInt("SpinTheWheel_GenerateItem", slot);
        Click("MainMenu/DailySpinBTN");
        Click(wheel + "/Wheel/" + spinButton);
        Wait(5);
        string prize = TextAt(wheel + "/Prize");
        // Closing the wheel returns to the main menu, so the next SpinOnto can open it again.
        Click("DailySpin/BackBTN");
        return prize;
    }

    [Fact]
    public void TheStartGivesTheDailySpinOnceAndSetsTheNextADayLater()
    {
        Boot();
        Assert.Equal("3", TextAt("MainMenu/DailySpinBTN/Badge")); // a new player's 2 and the daily one
        long next = long.Parse(SecurePlayerPrefs.GetString("SpinTheWheel_NextFreeSpin"));
        // The next free spin is saved as UTC ticks; it must lie a day from now, at most a minute
        // earlier to allow for the time Boot took.
        Assert.InRange(DateTime.UtcNow.AddDays(1).Ticks - next, 0, TimeSpan.TicksPerMinute);

        Click("MainMenu/DailySpinBTN");
        Click("DailySpin/BackBTN");
        // Reopening the wheel gives no second daily spin; the count stays 3.
        Click("MainMenu/DailySpinBTN");
        Assert.Equal(3, SecurePlayerPrefs.GetInt("SpinTheWheel_SpinCount"));
    }

    [Fact]
    public void AnOpenWheelChecksForTheDailySpinEveryHundredSeconds()
    {
        SecurePlayerPrefs.SetInt("SpinTheWheel_SpinCount", 0);
        SecurePlayerPrefs.SetString("SpinTheWheel_NextFreeSpin", DateTime.UtcNow.AddSeconds(1).Ticks.ToString());
        Boot();
        Click("MainMenu/DailySpinBTN");
        Wait(50);
        // The saved time has not passed yet, so nothing is given.
        Assert.Equal(0, SecurePlayerPrefs.GetInt("SpinTheWheel_SpinCount"));

        Thread.Sleep(1100); // the saved time passes
        // Once the real clock is past the saved time, a full hundred of waiting reaches the next
        // check, which gives the one spin.
        Wait(100);
        Assert.Equal(1, SecurePlayerPrefs.GetInt("SpinTheWheel_SpinCount"));
    }

    [Fact]
    public void CashAndGoldPrizesAreNamedInThePopupShowInTheHeaderAndTheGlowGoesOutWithTheLastSpin()
    {
        Boot();
        Assert.NotNull(Find("MainMenu/DailySpinBTN/Glow"));
        Assert.Equal("500 " + ScriptLocalization.Get("Daily Spins/Cash Reward"), SpinOnto(0));
        Assert.Equal("500", TextAt("Header/CoinBG/Value"));
        SpinOnto(1);
        Assert.Equal("5", TextAt("Header/GoldBG/Value"));
        SpinOnto(3);
        // Slot 1 gave 5 gold and slot 3 adds 10 more to the same value: 5 + 10 = 15.
        Assert.Equal("15", TextAt("Header/GoldBG/Value"));
        Assert.Equal("0", TextAt("MainMenu/DailySpinBTN/Badge"));

        Click("MainMenu/DailySpinBTN");
        Click("DailySpin/FreeWheel/Wheel/SpinBTN"); // no spin left
        Wait(5);
        // With no spins left the button gives nothing; gold stays 15.
        Assert.Equal("15", TextAt("Header/GoldBG/Value"));

        Restart();
        Assert.Null(Find("MainMenu/DailySpinBTN/Glow"));
    }

    [Fact]
    public void TheFreeSpinsPrizeAddsSpinsAndTheTankPrizeNamesAndUnlocksTheLockedTankAndKeepsItsUpgrades()
    {
        PlayerPrefs.SetInt("SoftCurrency", 100);
        Boot();
        Click("MainMenu/GarageBTN");
        Click("Upgrades/BackBTN");
        string prize = SpinOnto(2);
        int spins = int.Parse(TextAt("MainMenu/DailySpinBTN/Badge"));
        // The start's 3 spins less the one used leave 2, so a badge of 3 to 5 means the prize gave
        // 1 to 3 spins, the number its text names.
        Assert.InRange(spins, 3, 5);
        Assert.Equal(spins - 2 + " " + ScriptLocalization.Get("Daily Spins/Free Spins Reward"), prize);

        Assert.Equal("Tiger", SpinOnto(4));
        Assert.True(Owned("German_Tiger"));
        Assert.Equal(1, Account.Instance.CurrentShipIndex);

        Click("MainMenu/GarageBTN"); // the Tiger's armour upgraded, then the Tiger won again
        Click("Armor/UpgradeBTN");
        Click("Upgrades/BackBTN");
        SpinOnto(4);
        // Winning an owned tank again keeps its saved stats, armour level 1 included.
        Assert.Contains("<Level>1</Level>", SecurePlayerPrefs.GetString("German_Tiger_Stats"));
    }

    [Fact]
    public void WatchingTheVideoAddsASpin()
    {
        Boot();
        Click("MainMenu/DailySpinBTN");
        Click("DailySpin/VideoSpinBTN");
        Click("DailySpin/BackBTN");

        Assert.Equal(1, Called(ADsID.Clothing));
        // One video spin on top of the start's 3: badge and saved count both read 4.
        Assert.Equal("4", TextAt("MainMenu/DailySpinBTN/Badge"));
        Assert.Equal(4, SecurePlayerPrefs.GetInt("SpinTheWheel_SpinCount"));
    }

    [Fact]
    public void BoughtSpinsStayUnpaidUntilCompletedEachSpinsFromTheirOwnShownCountAndTheDebugKeyAddsOne()
    {
        Boot();
        Click("MainMenu/DailySpinBTN");
        Click("DailySpin/DailySpinDouble/Buy3BTN");
        Assert.Equal(1, Called(ADsID.IAPSpinNum3));
        // Until the purchase completes, no spins are given and the bought wheel's button stays
        // disabled.
        Assert.False(Interactable("DailySpinDouble/Wheel/SpinButtonActive"));

        Assert.True(U3dPlugin.CompletePurchase(ADsID.IAPSpinNum3));
        Step();
        Assert.Equal(3, SecurePlayerPrefs.GetInt("SpinTheWheel_IAPSpins"));
        Assert.Equal("3", TextAt("DailySpinDouble/Wheel/DailySpinsSign/SpinsLeft"));
        Click("DailySpin/BackBTN");
        SpinOnto(0, "DailySpinDouble", "SpinButtonActive");
        SpinOnto(1, "DailySpinDouble", "SpinButtonActive");
        Assert.Equal((500, 5), (Account.Instance.SoftCurrency, Account.Instance.HardCurrency));
        // The two bought spins gave 500 cash and 5 gold and took the bought count from 3 to 1,
        // leaving the free count at 3.
        Assert.Equal(1, SecurePlayerPrefs.GetInt("SpinTheWheel_IAPSpins"));
        Assert.Equal(3, SecurePlayerPrefs.GetInt("SpinTheWheel_SpinCount"));

        Click("MainMenu/DailySpinBTN");
        Assert.Equal("1", TextAt("DailySpinDouble/Wheel/DailySpinsSign/SpinsLeft"));
        Input.SetKey(KeyCode.A, true); // the SDK's answer "11", one spin
        Step(2);
        Assert.Equal(2, SecurePlayerPrefs.GetInt("SpinTheWheel_IAPSpins"));
        // The debug key raises the bought spins from 1 to 2, in the prefs and on the wheel.
        Assert.Equal("2", TextAt("DailySpinDouble/Wheel/DailySpinsSign/SpinsLeft"));
    }
}
