using System;
using System.Threading;
using com.obritra.sdk;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.Garage;
using WelbeVel.SpinTheWheel;
using WelbeVel.UI;
using Xunit;

// Jobs of the spin wheel (issue 10): the daily free spin, spinning for a prize, paid spins, spins
// by video and the badges, each from the wheel objects a scene would hold.
public class WheelTests : GameTest
{
    const float SpinTime = 5f; // a turn of the wheel (4 s) and a margin

    [Fact]
    public void OpeningTheWheelGivesTheDailySpinOnceAndSetsTheNextADayLater()
    {
        DailySpin wheel = Wheel<DailySpin>(true, Soft(1, 500));

        Assert.Equal(3, SecurePlayerPrefs.GetInt("SpinTheWheel_SpinCount")); // a new player's 2 and the daily one
        long next = long.Parse(SecurePlayerPrefs.GetString("SpinTheWheel_NextFreeSpin"));
        Assert.InRange(DateTime.UtcNow.AddDays(1).Ticks - next, 0, TimeSpan.TicksPerMinute);

        wheel.gameObject.SetActive(false);
        wheel.gameObject.SetActive(true);
        Assert.Equal(3, wheel.SpinCount);
    }

    [Fact]
    public void AnOpenWheelChecksForTheDailySpinEveryHundredSeconds()
    {
        SaveSpins(0, DateTime.UtcNow.AddSeconds(1));
        DailySpin wheel = Wheel<DailySpin>(true, Soft(1, 500));
        Wait(50);
        Assert.Equal(0, wheel.SpinCount);

        Thread.Sleep(1100); // the saved time passes
        Wait(100);

        Assert.Equal(1, SecurePlayerPrefs.GetInt("SpinTheWheel_SpinCount"));
    }

    [Fact]
    public void SpinGrantsThePrizeShowsItAndUsesTheSpinAndWithNoSpinLeftDoesNothing()
    {
        SaveSpins(1);
        DailySpin wheel = Wheel<DailySpin>(true, Soft(1, 500), Hard(0, 50));
        Step();

        EngineHost.Click(wheel.SpinButton.gameObject);
        Assert.False(wheel.SpinButton.Interactable);
        Wait(SpinTime);

        Assert.Equal(500, Account.Instance.SoftCurrency);
        Assert.Equal(0, Account.Instance.HardCurrency);
        Assert.Equal("500 " + ScriptLocalization.Get("Wheel/Coins"), wheel.TextShakeEffect.Text.text);
        Assert.Equal(0, SecurePlayerPrefs.GetInt("SpinTheWheel_SpinCount"));
        Assert.Equal(-1, SecurePlayerPrefs.GetInt("SpinTheWheel_GenerateItem"));

        EngineHost.Click(wheel.SpinButton.gameObject);
        Wait(SpinTime);

        Assert.Equal(500, Account.Instance.SoftCurrency);
        Assert.Equal(0, SecurePlayerPrefs.GetInt("SpinTheWheel_SpinCount"));
    }

    [Fact]
    public void APendingResultIsKeptUntilClaimedEvenInSlotZero()
    {
        SaveSpins(2);
        SecurePlayerPrefs.SetInt("SpinTheWheel_GenerateItem", 0); // rolled, then the game was closed
        DailySpin wheel = Wheel<DailySpin>(true, Soft(0, 500), Hard(1, 50));
        Step();

        EngineHost.Click(wheel.SpinButton.gameObject);
        Wait(SpinTime);
        Assert.Equal(500, Account.Instance.SoftCurrency);
        Assert.Equal(0, Account.Instance.HardCurrency);

        EngineHost.Click(wheel.SpinButton.gameObject);
        Wait(SpinTime);
        Assert.Equal(50, Account.Instance.HardCurrency);
    }

    [Fact]
    public void TheLastWinnerWeighsAThirdOfItsOwnWeight()
    {
        SaveSpins(1);
        SecurePlayerPrefs.SetInt("SpinTheWheel_LastGenerateItem", 1);
        DailySpin wheel = Wheel<DailySpin>(true, Soft(0, 500), Hard(3, 50));
        Step();

        EngineHost.Click(wheel.SpinButton.gameObject);
        Wait(SpinTime);

        Assert.Equal(50, Account.Instance.HardCurrency);
    }

    [Fact]
    public void FreeSpinPrizeShowsTheNumberOfSpinsGranted()
    {
        UnityEngine.Random.InitState(5);
        SaveSpins(1);
        FreeSpinWheelItem prize = Slot<FreeSpinWheelItem>(1, f => f.Amount = 3);
        DailySpin wheel = Wheel<DailySpin>(true, prize);
        prize.SpinTheWheelObject = wheel;
        Step();

        EngineHost.Click(wheel.SpinButton.gameObject);
        Wait(SpinTime);

        Assert.InRange(wheel.SpinCount, 1, 2); // the seed rolls fewer than Amount
        Assert.Equal(wheel.SpinCount + " " + ScriptLocalization.Get("Daily Spins/Free Spins Reward"), wheel.TextShakeEffect.Text.text);
    }

    [Fact]
    public void ShipPrizeUnlocksTheShipInTheGarageAndMakesItCurrent()
    {
        SaveSpins(1);
        GarageMenu garage = Garage();
        DailySpin wheel = Wheel<DailySpin>(true, Slot<IAPObjectWheelItem>(1, p => p.ProductId = "German_Tiger"));
        Step();
        Assert.False(garage.Items[1].ShipStats.Unlocked);

        EngineHost.Click(wheel.SpinButton.gameObject);
        Wait(SpinTime);

        Assert.Equal("German_Tiger", garage.CurrentItem.ShipID);
        Assert.True(garage.CurrentItem.ShipStats.Unlocked);
        Assert.Equal(1, Account.Instance.CurrentShipIndex);
        Assert.Contains("<Unlocked>true</Unlocked>", SecurePlayerPrefs.GetString("German_Tiger_Stats"));
    }

    [Fact]
    public void PaidSpinsStayUnpaidUntilThePurchaseIsCompletedThenSpinFromTheirOwnCount()
    {
        SaveSpins(0);
        PaidSpin paid = Wheel<PaidSpin>(true, Soft(1, 500));
        UIButton buyThree = Build<UIButton>(new GameObject("BuyThree"), b => b.onClick.AddListener(() => paid.BuySpins(3)));
        Step();

        EngineHost.Click(buyThree.gameObject);
        Step(5);
        Assert.Contains(U3dPlugin.Calls, c => c.Method == "U3dCallIOS" && c.Args[0] == ADsID.IAPSpinNum3);
        Assert.Equal(0, paid.SpinCount);
        Assert.False(paid.SpinButton.Interactable);

        Assert.True(U3dPlugin.CompletePurchase(ADsID.IAPSpinNum3));
        Step(2);
        Assert.Equal(3, SecurePlayerPrefs.GetInt("SpinTheWheel_IAPSpins"));

        EngineHost.Click(paid.SpinButton.gameObject);
        Wait(SpinTime);
        Assert.Equal(500, Account.Instance.SoftCurrency);
        Assert.Equal(2, SecurePlayerPrefs.GetInt("SpinTheWheel_IAPSpins"));
        Assert.Equal(0, SecurePlayerPrefs.GetInt("SpinTheWheel_SpinCount"));
    }

    [Fact]
    public void WatchingTheVideoAddsASpin()
    {
        SaveSpins(0);
        DailySpin wheel = Wheel<DailySpin>(true, Soft(1, 500));
        VideoAdFreeSpinButton video = Build<VideoAdFreeSpinButton>(new GameObject("VideoSpin"), v =>
        {
            v.gameObject.AddComponent<UIButton>();
            v.SpinTheWheelObject = wheel;
        });
        Step();

        EngineHost.Click(video.gameObject);
        Step(2);

        Assert.Contains(U3dPlugin.Calls, c => c.Method == "U3dCallIOS" && c.Args[0] == ADsID.Clothing);
        Assert.Equal(1, SecurePlayerPrefs.GetInt("SpinTheWheel_SpinCount"));
        Assert.True(wheel.SpinButton.Interactable);
    }

    [Fact]
    public void BadgeGivesTheDailySpinShowsTheCountAndTheGlowGoesOutWhenNoneIsLeft()
    {
        SaveSpins(0, DateTime.UtcNow.AddMinutes(-1));
        DailySpin wheel = Wheel<DailySpin>(false, Soft(1, 500)); // the wheel's screen is closed
        SpinWheelNotification badge = Build<SpinWheelNotification>(new GameObject("Badge"), b =>
        {
            b.SpinTheWheelObject = wheel;
            b.NotificationText = Add<Text>("Count", b.transform);
            b.NotificationObject = b.NotificationText.gameObject;
            b.HideIfZero = true;
        });
        Step();
        Assert.Equal("1", badge.NotificationText.text);
        Assert.True(Glow().activeSelf);

        wheel.gameObject.SetActive(true);
        EngineHost.Click(wheel.SpinButton.gameObject);
        Wait(SpinTime);

        Assert.Equal("0", badge.NotificationText.text);
        Assert.False(badge.NotificationObject.activeSelf);
        Assert.False(Glow().activeSelf);
    }

    static T Add<T>(string name, Transform parent) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    // The saved spin count and next free spin time (a day ahead unless given).
    static void SaveSpins(int spins, DateTime? nextFreeSpin = null)
    {
        SecurePlayerPrefs.SetInt("SpinTheWheel_SpinCount", spins);
        SecurePlayerPrefs.SetString("SpinTheWheel_NextFreeSpin", (nextFreeSpin ?? DateTime.UtcNow.AddDays(1)).Ticks.ToString());
    }

    static T Slot<T>(uint weight, Action<T> setup) where T : WheelItemBase
    {
        return Build<T>(new GameObject("Slot"), slot =>
        {
            slot.ChancesOfWinning = weight;
            setup(slot);
        });
    }

    static SoftCurrencyWheelItem Soft(uint weight, int amount)
    {
        return Slot<SoftCurrencyWheelItem>(weight, s => { s.Amount = amount; s.LocalisedID = "Wheel/Coins"; });
    }

    static HardCurrencyWheelItem Hard(uint weight, int amount)
    {
        return Slot<HardCurrencyWheelItem>(weight, s => s.Amount = amount);
    }

    // The wheel screen: the turning wheel, its spin button and effect, and the prize popup.
    static T Wheel<T>(bool open, params WheelItemBase[] slots) where T : DailySpin
    {
        var screen = new GameObject("DailySpin");
        screen.SetActive(open);
        return Build<T>(screen, w =>
        {
            w.WheelItems = slots;
            w.Wheel = new GameObject("Wheel").transform;
            w.Wheel.SetParent(w.transform);
            w.SpinButton = Add<UIButton>("SpinButton", w.transform);
            w.SpinEffect = new GameObject("SpinEffect");
            w.SpinEffect.transform.SetParent(w.transform);
            w.TextShakeEffect = Add<TextShakeEffect>("Popup", w.transform);
            w.TextShakeEffect.Text = w.TextShakeEffect.gameObject.AddComponent<Text>();
            w.TextShakeEffect.gameObject.SetActive(false);
        });
    }

    // The menu's glow, which looks at the saved spins when the menu opens.
    static GameObject Glow()
    {
        DailySpinGlow glow = Build<DailySpinGlow>(new GameObject("SpinGlow"), g => g.Glow = Add<Image>("Glow", g.transform).gameObject);
        Step();
        return glow.Glow;
    }

    // The garage with a free ship and the locked tank German_Tiger (the wheel's ship prize).
    static GarageMenu Garage()
    {
        Database database = new GameObject("Database").AddComponent<Database>();
        foreach (string id in new[] { "Alpha", "German_Tiger" })
        {
            var prefab = new GameObject(id);
            prefab.SetActive(false);
            prefab.AddComponent<ShipObject>().ShipData = new PlayerShipData { UIFriendlyName = id, SoftCurrency = id == "Alpha" ? 0 : 5000 };
            database.Tanks.Add(new Database.Tank { ID = id, Prefab = prefab, ShopItem = true });
        }
        var shopItem = new GameObject("ShopItem");
        shopItem.SetActive(false);
        return Build<GarageMenu>(new GameObject("Garage"), g =>
        {
            g.Name = "Shop";
            g.ShopItem = shopItem.AddComponent<GaragePlayer>();
        });
    }
}
