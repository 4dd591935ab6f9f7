using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using com.obritra.sdk;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.GamerServices.DailyReward;
using WelbeVel.GamerServices.DailyReward.Model;
using WelbeVel.Garage;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.SpecialOffers;
using WelbeVel.IAP.SpecialOffers.UI;
using WelbeVel.IAP.Store;
using WelbeVel.IAP.UI;
using WelbeVel.Serialize;
using WelbeVel.TimeHelper;
using WelbeVel.UI;
using Xunit;

// Jobs of the store (issue 11): paid gems and VIP, free gems and unlocks by rewarded ads, kept
// rewards, special offers, purchase messages, the daily reward cards and the ads around the game.
public class StoreTests : GameTest
{
    const IAPButton.ButtonState Hide = IAPButton.ButtonState.DisableObject;
    const IAPButton.ButtonState Grey = IAPButton.ButtonState.DisableInteractable;

    [Fact]
    public void BuyingGemsStaysUnpaidUntilTheStoreCompletesItThenTheHeaderShowsThem()
    {
        Text gold = Header();
        Sdk();
        Store();
        EngineHost.Click(Button<IAPButtonDefault>("Hardcurrency3").gameObject);
        Step(3);
        Assert.Equal(0, Account.Instance.HardCurrency);
        Assert.Equal(1, Called("7"));

        Assert.True(U3dPlugin.CompletePurchase("7"));
        Step(2);
        Assert.Equal(275, PlayerPrefs.GetInt("HardCurrency"));
        Assert.Equal("275", gold.text);
        Assert.False(U3dPlugin.CompletePurchase("7")); // paid once, granted once
    }

    [Fact]
    public void TheOnceOnlyGiftByAnAdGreysItsButtonEvenAfterARestart()
    {
        Text gold = Header();
        DialogMgr dialog = Dialog();
        Sdk();
        Store(P("Hardcurrency1"));
        IAPButtonDefault gift = Button<IAPButtonDefault>("Hardcurrency1", Grey, "HardCurrency1");

        EngineHost.Click(gift.gameObject);
        Step(2);
        Assert.Equal("金条 +50", dialog.text.text);
        Assert.False(Interactable(gift));
        Assert.Null(GameObject.Find("HardCurrency1/IAP_frame/BTN_frame"));
        EngineHost.Click(gift.gameObject);
        Step(2);
        Assert.Equal(50, Account.Instance.HardCurrency);
        Assert.Equal("50", gold.text);

        EngineHost.Reset(); // the next session, prefs kept
        Sdk();
        Store(P("Hardcurrency1"));
        gift = Button<IAPButtonDefault>("Hardcurrency1", Grey, "HardCurrency1");
        EngineHost.Click(gift.gameObject);
        Assert.False(Interactable(gift));
        Assert.Equal(0, Called("51"));
    }

    [Fact]
    public void WithNoAdAvailableAToastSaysSoAndNoAdIsShownOrRewarded()
    {
        U3dPlugin.AdsAvailable = false;
        DialogMgr dialog = Dialog();
        Sdk(index: 0);
        Store();
        Menus("MainMenu", "Pause");
        IAPButtonDefault gift = Button<IAPButtonDefault>("Hardcurrency1", Grey, "HardCurrency1");
        Step();

        EngineHost.Click(gift.gameObject);
        EngineHost.Click(MenuButton("Pause"));
        Step(3);

        Assert.Equal("暂无广告", dialog.text.text);
        Assert.Equal(0, Account.Instance.HardCurrency);
        Assert.True(Interactable(gift));
        Assert.DoesNotContain(U3dPlugin.Calls, c => c.Method == "U3dCallIOS" && c.Args[0] != "112"); // no banner, no pause ad
    }

    [Fact]
    public void WatchingAnAdUnlocksATankSavesItTellsTheGarageAndHidesTheOffer()
    {
        GarageMenu garage = Garage("German_PanzerIII", "German_Tiger");
        Sdk();
        Store();
        EngineHost.Click(Button<IAPButtonDefault>("German_Tiger", holder: "TigerOffer").gameObject);
        Step(2);

        Assert.Equal(1, Called("60"));
        Assert.True(Owned("German_Tiger"));
        Assert.Equal("German_Tiger", garage.CurrentItem.ShipID);
        Assert.True(garage.CurrentItem.ShipStats.Unlocked);
        Assert.Equal(1, Account.Instance.CurrentShipIndex);
        Assert.Null(GameObject.Find("TigerOffer"));
    }

    [Fact]
    public void TheStarterPackCountsItsAdsDownAndIsGivenAtZero()
    {
        DialogMgr dialog = Dialog();
        Sdk();
        Store();
        MenuManager menus = Menus("MainMenu");
        IAPButtonDefault pack = Button<IAPButtonDefault>("StarterPack2");
        Step();

        EngineHost.Click(pack.gameObject);
        Step(2);
        Assert.Equal("继续观看1次解锁", dialog.text.text);
        Assert.Equal("观看1次解锁", menus.startpackage2.text);
        Assert.Equal(0, Account.Instance.HardCurrency);

        EngineHost.Click(pack.gameObject);
        Step(2);
        Assert.Equal(50, Account.Instance.HardCurrency);
        Assert.Equal(5000, Account.Instance.SoftCurrency);
        Assert.Equal(10, PlayerPrefs.GetInt("Special_" + SpecialType.Repair));
        Assert.Equal(2, PlayerPrefs.GetInt("startpackage2"));
        Assert.Equal("观看2次解锁", menus.startpackage2.text);
    }

    [Fact]
    public void RewardsWithNoButtonListeningAreKeptUntilOneWakesAndOwnedProductsHideOrGrey()
    {
        UnityCallSDK sdk = Sdk();
        Step();
        foreach (string id in new[] { "57", "65", "25" }) // answers arriving after their buttons are gone
        {
            sdk.gameObject.SendMessage("SDKCallU3D", id + "|0");
        }
        Assert.Equal(1, PlayerPrefs.GetInt("StarterPack1"));
        Assert.Equal(0, Account.Instance.HardCurrency);

        PlayerPrefs.SetInt("IAPProduct_Hardcurrency2", 1);
        PlayerPrefs.SetInt("IAPProduct_German_Tiger", 1);
        Store(P("Hardcurrency2"), P("German_Tiger"), P("German_Panther"));
        IAPButtonDefault vip = Button<IAPButtonDefault>("Hardcurrency2", Hide);
        IAPButtonDefault tiger = Button<IAPButtonDefault>("German_Tiger", Grey);
        IAPButtonDefault panther = Button<IAPButtonDefault>("German_Panther", Grey);

        Assert.Equal(25, Account.Instance.HardCurrency);
        Assert.Equal(2500, Account.Instance.SoftCurrency);
        Assert.Equal(0, PlayerPrefs.GetInt("StarterPack1"));
        Assert.True(Owned("USA_M4_Sherman"));
        Assert.True(Owned("German_PanzerIII"));
        Assert.False(vip.gameObject.activeSelf);
        Assert.True(tiger.gameObject.activeSelf);
        Assert.False(Interactable(tiger));
        Assert.True(Interactable(panther));
    }

    [Fact]
    public void TheDailyOfferStartsWithTheStoreShowsItsProductsInOrderCountsDownAndSaves()
    {
        DailyOffer offer = Offer("Daily", TimeSpan.FromSeconds(1), ProductOrder.InOrder, new[] { "A", "B", "C" });
        Store(offer, "A", "B", "C");
        var announced = new List<bool>();
        offer.OnNewOffer += (o, on) => announced.Add(on);
        Step();
        var button = Button<IAPButtonCurrentSpecialOffer>("Daily", setup: OfferParts);
        Step();

        Assert.Equal("B", button.IAPProduct.ID); // InOrder steps on from the first before showing
        Assert.True(button.DiscountGameObject.activeSelf);
        Assert.Equal(0, SecurePlayerPrefs.GetInt("DailyOffer_Index_Daily", -1));
        Assert.Equal(1, Saved("Daily")[0].CurrentProduct);

        Thread.Sleep(1100);
        Step(2);
        Assert.Equal("C", button.IAPProduct.ID);
        Assert.Equal(2, Saved("Daily")[0].CurrentProduct);
        Assert.Equal(new[] { true, true }, announced);
    }

    [Fact]
    public void OfferButtonsShowTheOfferUntilItsProductIsBoughtByTheStoresCompletion()
    {
        Header();
        Sdk();
        IAPStore store = Store(Offer("Random", TimeSpan.FromHours(1), ProductOrder.Random, new[] { "Hardcurrency2" }), "Hardcurrency2", "Hardcurrency3");
        store.IAPInfo.Products.ForEach(p => p.GlobalPlatformId = p.ID == "Hardcurrency2" ? "5" : "7");
        Step();
        var random = Button<IAPButtonRandomSpecialOffer>("Random", setup: b => { OfferParts(b); b.ShowDefaultOffer = false; });
        var vip = Button<IAPButtonSpecialOffer>("Hardcurrency2", Grey, setup: Decorations);
        var gems = Button<IAPButtonSpecialOffer>("Hardcurrency3", Grey, setup: Decorations);
        Step();

        Assert.Equal("Hardcurrency2", random.IAPProduct.ID);
        Assert.True(Interactable(random));
        Assert.Contains("<color=red> 00:5", random.TimerText.text);
        Assert.True(vip.DiscountGameObject.activeSelf && vip.DefaultPriceGameObject.activeSelf);
        Assert.Matches(@"^00:5\d:\d\d$", vip.TimerText.text);
        Assert.False(gems.DiscountGameObject.activeSelf);

        EngineHost.Click(vip.gameObject);
        Step(2);
        Assert.True(vip.DiscountGameObject.activeSelf); // unpaid: still on offer
        U3dPlugin.CompletePurchase("5");
        Step(2);

        Assert.Equal(130, Account.Instance.HardCurrency);
        Assert.False(vip.DiscountGameObject.activeSelf);
        Assert.False(Interactable(vip));
        Assert.False(Interactable(random));
        Assert.False(random.SpecialOfferGameObject.activeSelf);
        Assert.True(Interactable(gems));
    }

    [Fact]
    public void APurchaseShowsItsSuccessOrErrorMessageInTheMessageBox()
    {
        I2.Loc.ScriptLocalization.Terms["Messages/Purchase Success Text"] = "Thank you!";
        Header();
        Sdk();
        MessageMenu box = MessageBox();
        MenuManager menus = Menus("MainMenu", "Message");
        IAPStore store = Store(P("Hardcurrency2", "5"));
        Build<IAPMessage>(new GameObject("IAPMessage"), m => { });
        IAPButtonDefault vip = Button<IAPButtonDefault>("Hardcurrency2", Hide);
        Step();

        EngineHost.Click(vip.gameObject);
        Step(2);
        Assert.Equal("MainMenu", menus.CurrentMenuName);
        U3dPlugin.CompletePurchase("5");
        Step(2);

        Assert.Equal("Message", menus.CurrentMenuName);
        Assert.Equal("Thank you!", box.MessageText.text);
        Assert.Equal("IAP Product", box.TitelText.text);
        Assert.False(Account.Instance.CanShowAd);
        Assert.False(vip.gameObject.activeSelf);
        EngineHost.Click(box.ConformButton.gameObject);
        Assert.Equal("MainMenu", menus.CurrentMenuName);

        store.ProductPurchaseFailed("Hardcurrency2", "Payment declined"); // as the billing service would
        Assert.Equal("Payment declined", box.MessageText.text);
        Assert.Equal("IAP Error", box.TitelText.text);
    }

    [Fact]
    public void TheDailyRewardCardsShowTheWeekAndClaimingTodayClosesTheMenuAfterItsDelay()
    {
        I2.Loc.ScriptLocalization.Terms["Daily Rewards/Day Button"] = "Day";
        DailyCard[] cards = DailyReward();
        MenuManager menus = Menus("DailyReward");
        Step();

        Assert.Equal(new[] { true, false, false }, cards.Select(c => c.CurrentCard.activeSelf));
        Assert.Equal(new[] { false, true, true }, cards.Select(c => c.LockedCard.activeSelf));
        Assert.Equal("Day 2: 20 Gems", cards[1].CardExpression[0].PageText.text);

        EngineHost.Click(cards[0].CurrentButton.gameObject);
        Assert.True(cards[0].UnlockedCard.activeSelf);
        Assert.Contains("<int>0</int>", PlayerPrefs.GetString("DailyReward_ClaimedDays", ""));
        Wait(1.5f);
        Assert.Equal("DailyReward", menus.CurrentMenuName);
        Wait(0.6f);
        Assert.Equal(0, menus.HistoryCount);
        Assert.False(cards[0].gameObject.activeInHierarchy);
    }

    [Fact]
    public void ClaimingTodayWithAnEarlierDayUnclaimedKeepsTheMenuOpen()
    {
        PlayerPrefs.SetString("DailyReward_StartDay", DateTime.UtcNow.Date.AddDays(-1).Ticks.ToString());
        DailyCard[] cards = DailyReward();
        MenuManager menus = Menus("DailyReward");
        Step();
        Assert.Equal(new[] { true, false, true }, cards.Select(c => c.LockedCard.activeSelf));

        EngineHost.Click(cards[1].CurrentButton.gameObject);
        Wait(3);
        Assert.True(cards[1].UnlockedCard.activeSelf);
        Assert.Equal("DailyReward", menus.CurrentMenuName);
    }

    [Fact]
    public void TheBannerShowsOnItsMenusAfterAStateQueryAndClosesOnTheOthers()
    {
        Sdk(index: 0);
        Menus("MainMenu", "IAP", "DailySpin");
        GameObject store = MenuButton("IAP");
        GameObject spin = MenuButton("DailySpin");
        Step(3);
        Assert.Equal(1, Called("126")); // once ThreadGetState has answered its query

        EngineHost.Click(store);
        Assert.NotEqual(0, Called("112"));
        Wait(55);
        Assert.Equal(1, Called("126"));

        EngineHost.Click(spin);
        Wait(50);
        Assert.Equal(2, Called("126"));
    }

    [Fact]
    public void InterstitialsGoToTheSdkAndTheTimedOneFollowsTheLoadingOneAfterItsInterval()
    {
        UnityCallSDK sdk = Sdk();
        GameObject mask = Build<MaskMgr>(new GameObject("Mask"), m => m.mask = Obj("MaskImage")).mask;
        Menus("MainMenu", "Pause", "AssistWeapons");
        Step();
        EngineHost.Click(MenuButton("Pause"));
        EngineHost.Click(MenuButton("AssistWeapons"));
        sdk.GameSucces(); // as MissionFinishUI and LoadInScenes call them
        sdk.GameFaily();
        sdk.Loading(() => { });
        Step(2);
        Assert.All(new[] { "105", "118", "114", "131", "113" }, id => Assert.Equal(1, Called(id)));

        Wait(49);
        Assert.Equal(0, Called("106"));
        for (int i = 0; i < 120 && Called("106") == 0; i++)
        {
            Step();
        }
        Assert.True(mask.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Step(2);
        Assert.False(mask.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheUpgradedPanzerIIIIsUnlockedByItsOwnAdNotThePanther2s()
    {
        GarageMenu garage = Garage("German_PanzerIII", "German_Panther2");
        Sdk();
        Store();
        EngineHost.Click(Button<IAPButtonDefault>("FULLYUPGRADED").gameObject);
        Step(2);

        Assert.Equal(1, Called("25"));
        Assert.True(Owned("German_PanzerIII"));
        Assert.False(Owned("German_Panther2"));
        Assert.Equal(0, PlayerPrefs.GetInt("German_Panther2"));
        Assert.Equal("German_PanzerIII", garage.CurrentItem.ShipID);
    }

    [Fact]
    public void AnOfferSlotIsOfferedUntilItsEndDayAndNotAfter()
    {
        DailyOffer offer = Offer("Ends", TimeSpan.FromHours(1), ProductOrder.InOrder, new[] { "A" }, new[] { "B" });
        offer.Offers[0].EndDay = 0; // ends at once
        offer.Offers[1].EndDay = 3;
        Store(offer, "A", "B");
        Step(2);

        Assert.True(offer.IsSpecialOffer);
        Assert.Equal("B", offer.GetProduct().ID);
    }

    [Fact]
    public void AFirstRunSavesTheNewOfferDataEvenWhenNoOfferStartsToday()
    {
        DailyOffer offer = Offer("Later", TimeSpan.FromHours(1), ProductOrder.InOrder, new[] { "A" });
        offer.Offers[0].Week = DateTime.Now.AddDays(1).DayOfWeek;
        Store(offer, "A");
        Step(2);

        Assert.False(offer.IsSpecialOffer);
        Assert.Single(Saved("Later"));
    }

    // A catalogue product; the SDK's answer gives its reward, so granting it adds nothing more.
    class Product : IAPProduct
    {
        protected override void ProductPurchase()
        {
        }
    }

    static Product P(string id, string platformId = null) => new Product { ID = id, ProductGroup = "", GlobalPlatformId = platformId };

    static GameObject Obj(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return go;
    }

    static Text Txt(string name, Transform parent = null) => Obj(name, parent).AddComponent<Text>();
    static bool Interactable(Component button) => button.GetComponent<UIButton>().Interactable;
    static int Called(string id) => U3dPlugin.Calls.Count(c => c.Method == "U3dCallIOS" && c.Args[0] == id);
    static bool Owned(string ship) => SerializeToString.XmlDeserializeFromString<ShipStats>(SecurePlayerPrefs.GetString(ship + "_Stats"))?.Unlocked == true;
    static List<DailyOfferData> Saved(string offerId) => SerializeToString.XmlDeserializeFromString<List<DailyOfferData>>(SecurePlayerPrefs.GetString("DailyOffer_OffersDataList_" + offerId));
    static UnityCallSDK Sdk(int index = -1) => Build<UnityCallSDK>(new GameObject("UnityCallSDK"), s => s.index = index);
    static Text Header() => Txt("Value", Obj("GoldBG", Obj("Header").transform).transform);
    static DialogMgr Dialog() => Build<DialogMgr>(new GameObject("DialogMgr"), d => d.text = (d.dialog = Obj("Dialog", d.transform)).AddComponent<Text>());
    static IAPStore Store(params IAPProduct[] products) => Build<IAPStore>(new GameObject("IAPStore"), s => s.IAPInfo.Products.AddRange(products));

    // The store with one product per id and the offer.
    static IAPStore Store(DailyOffer offer, params string[] ids) => Build<IAPStore>(new GameObject("IAPStore"), s =>
    {
        s.IAPInfo.Products.AddRange(ids.Select(id => P(id)));
        s.IAPInfo.SpecialOffers.Add(offer);
    });

    // A store button as the store menu holds it: its holder, the button (UIButton and the IAP
    // script) with its price text and frame.
    static T Button<T>(string productId, IAPButton.ButtonState state = Hide, string holder = null, Action<T> setup = null) where T : IAPButtonDefault
    {
        return Build<T>(Obj("IAP_frame", Obj(holder ?? productId + "Holder").transform), b =>
        {
            b.gameObject.AddComponent<UIButton>();
            b.ProductId = productId;
            b.ProductPurchaseState = state;
            b.PriceText = Txt("Price", b.transform);
            Obj("BTN_frame", b.transform);
            setup?.Invoke(b);
        });
    }

    static void OfferParts(IAPButtonCurrentSpecialOffer b)
    {
        b.ShowDefaultOffer = true;
        b.TimerObject = (b.TimerText = Txt("Timer", b.transform)).gameObject;
        b.DiscountGameObject = Obj("Discount", b.transform);
        b.SpecialOfferGameObject = b.transform.parent.gameObject;
    }

    static void Decorations(IAPButtonSpecialOffer b)
    {
        b.TimerObject = (b.TimerText = Txt("Timer", b.transform)).gameObject;
        b.DiscountGameObject = Obj("Discount", b.transform);
        b.DefaultPriceGameObject = Obj("DefaultPrice", b.transform);
    }

    // An offer of slots for today's weekday, each with its countdown and no delay before the next.
    static DailyOffer Offer(string id, TimeSpan countDown, ProductOrder order, params string[][] slots)
    {
        var offer = new DailyOffer { ID = id };
        offer.Offers.AddRange(slots.Select(products => new DailyOfferInfo { Week = DateTime.Now.DayOfWeek, CustomTime = true, ProductOrder = order,
            CountDownTime = new TimeInfo { Hours = countDown.Hours, Seconds = countDown.Seconds }, NextOfferDelay = new TimeInfo(), ProductIds = products.ToList() }));
        return offer;
    }

    // The menu manager with a plain menu per id (the first the startup menu), and the texts the
    // SDK writes the ad counts to.
    static MenuManager Menus(params string[] ids)
    {
        Obj("InfoBTN");
        return Build<MenuManager>(new GameObject("MenuManager"), m =>
        {
            m.Menus = ids.Select(id => new MenuInfo { Id = id, Name = id, MenuRect = (RectTransform)(GameObject.Find(id) ?? Obj(id)).transform,
                MenuOpen = new UnityEvent(), MenuDisable = new UnityEvent(), MenuClosed = new UnityEvent() }).ToArray();
            m.StartupMenu = ids[0];
            (m.startpakage1, m.startpackage2, m.startpakage3, m.BuyTank) = (Txt("Pack1"), Txt("Pack2"), Txt("Pack3"), Txt("BuyTank"));
        });
    }

    static GameObject MenuButton(string menuId) => Build<MenuButton>(new GameObject("Open" + menuId), b =>
    {
        b.gameObject.AddComponent<UIButton>();
        b.MenuId = menuId;
    }).gameObject;

    static MessageMenu MessageBox() => Build<MessageMenu>(new GameObject("Message"), m =>
    {
        m.MessageType = MessageType.Okay;
        m.TitelText = Txt("Title", m.transform);
        m.MessageText = Txt("Text", m.transform);
        m.ConformButton = Obj("Ok", m.transform).AddComponent<UIButton>();
    });

    // The daily reward menu: three cards (claimed, current and locked faces, the claim button on
    // the current face, a page text) and the model.
    static DailyCard[] DailyReward()
    {
        Transform menu = Obj("DailyReward").transform;
        DailyCard[] cards = Enumerable.Range(0, 3).Select(i => Build<DailyCard>(Obj("Day" + i, menu), c =>
        {
            (c.Titel, c.CardNumber, c.Ammount, c.CloseMenu) = ("Gems", i + 1, 10 * (i + 1), "DailyReward");
            (c.UnlockedCard, c.CurrentCard, c.LockedCard) = (Obj("Claimed", c.transform), Obj("Current", c.transform), Obj("Locked", c.transform));
            c.CurrentButton = Obj("Claim", c.CurrentCard.transform).AddComponent<UIButton>();
            c.CardExpression = new[] { new PageExpressionInfo { PageExpression = "{Localise} {CardNumber}: {Ammount} {Titel}", PageText = Txt("Page", c.transform) } };
        })).ToArray();
        Build<DailyRewardModel>(Obj("Model", menu), m => m.Cards = cards);
        return cards;
    }

    // The Database with a shop tank per id (the first the current ship) and the garage "Shop".
    static GarageMenu Garage(params string[] ids)
    {
        Database database = new GameObject("Database").AddComponent<Database>();
        foreach (string id in ids)
        {
            GameObject prefab = Obj(id);
            prefab.SetActive(false);
            prefab.AddComponent<ShipObject>().ShipData = new PlayerShipData { name = id, HardCurrency = 100 };
            database.Tanks.Add(new Database.Tank { ID = id, Prefab = prefab, ShopItem = true });
        }
        GameObject item = Obj("ShopItem");
        item.SetActive(false);
        GaragePlayer shopItem = item.AddComponent<GaragePlayer>();
        return Build<GarageMenu>(new GameObject("Garage"), g => (g.Name, g.ShopItem) = ("Shop", shopItem));
    }
}
