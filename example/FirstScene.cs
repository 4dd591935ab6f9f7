using System.Collections.Generic;
using System.Reflection;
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
using WelbeVel.LoadingScreen;
using WelbeVel.SpinTheWheel;
using WelbeVel.TimeHelper;
using WelbeVel.UI;

// The first scene, "GUI", as Unity would load it: the managers kept through scene loads, then the
// menu canvas with the names and paths the game's code looks up. Objects whose scripts read their
// inspector fields in Awake or OnEnable are built inactive and switched on once filled in.
public static class FirstScene
{
    public static void Build()
    {
        BuildManagers();
        BuildMenus();
    }

    public static void BuildManagers()
    {
        var managers = Add("Managers");
        managers.AddComponent<DontDestroyOnLoad>();
        managers.AddComponent<Account>();
        Content(managers.AddComponent<Database>());
        managers.AddComponent<LevelManager>();
        managers.AddComponent<GameStats>();
        managers.AddComponent<LoadInScenes>();
        managers.AddComponent<UnityCallSDK>().index = 0;

        // The store, where every caller finds it, and its purchase messages: the catalogue (each
        // product by its SDK id, the gem and starter packs bought again and again) and two offers
        // of four hours every day, gem packs in turn and one of two at random.
        var store = Add("IAPStore", managers.transform, false).AddComponent<IAPStore>();
        var products = new[]
        {
            ("Hardcurrency1", "51", false), ("Hardcurrency2", "5", false), ("Hardcurrency3", "7", true), ("Hardcurrency4", "8", true), ("Hardcurrency5", "9", true),
            ("Hardcurrency6", "10", true), ("StarterPack1", "57", true), ("StarterPack2", "58", true), ("StarterPack3", "59", true), ("German_Tiger", "60", false)
        };
        foreach ((string id, string sdkId, bool consumable) in products)
        {
            store.IAPInfo.Products.Add(new SDKProduct { ID = id, ProductGroup = "", GlobalPlatformId = sdkId, Consumable = consumable });
        }
        store.IAPInfo.SpecialOffers.Add(Offer("DailyOffer", ProductOrder.InOrder, "Hardcurrency2", "Hardcurrency3", "Hardcurrency4"));
        store.IAPInfo.SpecialOffers.Add(Offer("RandomOffer", ProductOrder.Random, "Hardcurrency5", "Hardcurrency6"));
        store.gameObject.AddComponent<IAPMessage>();
        store.gameObject.SetActive(true);

        var dialog = Add("DialogMgr").AddComponent<DialogMgr>();
        dialog.dialog = Add("Dialog", dialog.transform, false);
        dialog.text = Label("Text", dialog.dialog.transform);
        var mask = Add("MaskMgr").AddComponent<MaskMgr>();
        mask.mask = Add("Mask", mask.transform, false);

        var loading = Add("LoadingScreen");
        loading.AddComponent<DontDestroyOnLoad>();
        var screen = loading.AddComponent<LoadingScreen>();
        screen.Content = Add("Content", loading.transform, false);
        var bar = loading.AddComponent<ProgressBar>();
        bar.Bar = Add("Bar", screen.Content.transform).AddComponent<Image>();
        bar.Text = Label("Percent", screen.Content.transform);
        var background = Add("Background", screen.Content.transform, false);
        background.AddComponent<RawImage>();
        background.AddComponent<LoadingScreenImage>().Screens = new[] { new Texture(), new Texture() };
        background.SetActive(true);
        var tip = Add("Tip", screen.Content.transform, false);
        tip.AddComponent<LoadingScreenTips>().text = tip.AddComponent<Text>();
        tip.SetActive(true);
        var dots = Label("Loading", screen.Content.transform);
        dots.text = "Loading";
        dots.gameObject.AddComponent<LoadingText>().textComponent = dots;
        loading.AddComponent<StartFakeLoading>();
    }

    // The game's content, assets in Unity: 29 missions and 29 special missions, two commanders,
    // two tanks with their armour upgrades, the garage's item and a crate of each pickup; the
    // prefabs wait inactive under the Database.
    static void Content(Database db)
    {
        var prefabs = Add("Prefabs", db.transform, false);
        // Special missions' enemies grow stronger with the difficulty, and more so against a ship
        // below the second.
        var hard = new SpecialMissionDataObject.Difficulty { Type = DifficultyType.Hard, BaseDifficultyModifier = 0.25f, TargetShip = 1, IncreasePerLowerShip = 0.1f };
        var veteran = new SpecialMissionDataObject.Difficulty { Type = DifficultyType.Veteran, BaseDifficultyModifier = 0.5f, TargetShip = 1, IncreasePerLowerShip = 0.1f };
        for (int i = 1; i <= 29; i++)
        {
            db.Missions.Add(new MissionDataObject { name = "Mission" + i.ToString("00"), SubTitle = "Mission " + i, EasyMoneyReward = 100 * i, EasyGoldReward = 1, MediumMoneyReward = 150 * i, MediumGoldReward = 2, HardMoneyReward = 200 * i, HardGoldReward = 3 });
            db.SpecialMissions.Add(new SpecialMissionDataObject { name = "SpecialMission" + i.ToString("00"), SubTitle = "Special mission " + i, EasyMoneyReward = 150 * i, EasyGoldReward = 2, MediumMoneyReward = 200 * i, MediumGoldReward = 3, HardMoneyReward = 250 * i, HardGoldReward = 4, DifficultyModifiers = { new SpecialMissionDataObject.Difficulty(), hard, veteran } });
        }
        db.Commanders.Add(new CommanderDataObject { Name = "Ace", Rank = 1, PrimaryGun = 0.2f });
        db.Commanders.Add(new CommanderDataObject { Name = "Bishop", Rank = 3, Armor = 0.4f, Locked = true, SoftCurrency = 1000, HardCurrency = 20 });
        GameObject shell = Shell("Shell", prefabs.transform), torpedo = Shell("Torpedo", prefabs.transform);
        foreach ((string id, int price) in new[] { ("Russian_T34_76", 0), ("German_Tiger", 5000) })
        {
            var prices = new List<PlayerShipData.UpgradeCurrency>();
            for (int level = 1; level <= 5; level++)
            {
                prices.Add(new PlayerShipData.UpgradeCurrency { Currency = level < 5 ? 100 * level : 10, CurrencyType = level < 5 ? CurrencyType.SoftCurrency : CurrencyType.HardCurrency });
            }
            var armor = new PlayerShipData.UpgradeInfo { UpgradeSlot = UpgradeSlotType.Armor, BaseValue = 10, MaxValue = 60, UpgradeCurrencys = prices.ToArray() };
            var tank = Tank(prefabs.transform, shell, torpedo).AddComponent<ShipObject>();
            tank.ShipData = new PlayerShipData { name = id, UIFriendlyName = id, SoftCurrency = price, UpgradeItems = new[] { armor } };
            db.Tanks.Add(new Database.Tank { ID = id, Prefab = tank.gameObject, ShopItem = true });
        }
        Add("ShopItem", prefabs.transform).AddComponent<GaragePlayer>();
        foreach (PickupType type in System.Enum.GetValues(typeof(PickupType)))
        {
            var crate = Add("Crate", prefabs.transform).AddComponent<Pickup>();
            crate.Type = type;
            crate.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            Add("Box", crate.transform);
            db.Pickups.Add(new Database.Pickup { Type = type, Prefab = crate.gameObject });
        }
    }

    // The menu canvas; built again each time the GUI scene loads. The order of the menus counts:
    // the MenuManager knows index 8 as the garage.
    public static MenuManager BuildMenus()
    {
        var canvas = Add("MenuCanvas", null, false);
        var manager = canvas.AddComponent<MenuManager>();
        manager.StartupMenu = "MainMenu";
        var menus = new List<MenuInfo>();
        var header = Add("Header", canvas.transform);
        Currency(Add("GoldBG", header.transform), CurrencyType.HardCurrency);
        Currency(Add("CoinBG", header.transform), CurrencyType.SoftCurrency);

        GameObject main = MainMenu(menus, canvas);
        GameObject settings = Settings(menus, canvas);
        MessageBoxes(menus, canvas);
        Campaign(menus, canvas);
        Store(menus, canvas, manager);
        Commanders(menus, canvas);
        Garage(menus, canvas);
        Wheels(menus, canvas, main.transform.Find("DailySpinBTN").GetComponent<SpinWheelNotification>());
        DailyMissions(menus, canvas);
        DailyReward(menus, canvas, main);
        SpecialMissions(menus, canvas);
        Rate(canvas, main);

        manager.Menus = menus.ToArray();
        canvas.SetActive(true);
        // Unity wakes what the scene holds active before the MenuManager hides its menus, so an
        // effect registers with its menu; the MenuManager here woke first.
        settings.SetActive(true);
        settings.SetActive(false);
        return manager;
    }

    // 0: the main menu.
    static GameObject MainMenu(List<MenuInfo> menus, GameObject canvas)
    {
        var main = Menu(menus, "MainMenu", canvas);
        var play = Open(main, "PlayBTN", "GameModes");
        play.AddComponent<Image>();
        play.AddComponent<ColorTint>();
        play.AddComponent<LocalScale>();
        play.AddComponent<ForceFeedback>();
        Open(main, "SettingsBTN", "Settings");
        Open(main, "GarageBTN", "Upgrades");
        Open(main, "CommandersBTN", "Commanders");
        var spinButton = Open(main, "DailySpinBTN", "DailySpin");
        var spinning = spinButton.AddComponent<ContinuingRotation>();
        spinning.Normal = new ContinuingRotation.RotaionInfo { Enable = true, Rotation = new Vector3(0, 0, -1) };
        var spinBadge = spinButton.AddComponent<SpinWheelNotification>();
        spinBadge.NotificationText = Label("Badge", spinBadge.transform);
        spinBadge.gameObject.AddComponent<DailySpinGlow>().Glow = Add("Glow", spinBadge.transform);
        Open(main, "StoreBTN", "IAP");
        var owned = Add("OwnedInfo_OverlayMainMenu (1)", main.transform);
        owned.AddComponent<OwnedShipPanel>().Arrow = Add("Arrow", owned.transform, false);
        Button("InfoBTN", main.transform, () => owned.SetActive(true));
        var strength = Add("StrengthenPanel", main.transform, false);
        strength.AddComponent<StrengthPanel>().buttons = new[] { Add("OkBTN", strength.transform).AddComponent<Button>() };
        main.AddComponent<GUICheckStrengthen>().strengthenPanel = strength;
        return main;
    }

    // 1: controls settings, sliding in from below (its rotation effect stands still).
    static GameObject Settings(List<MenuInfo> menus, GameObject canvas)
    {
        var settings = Menu(menus, "Settings", canvas);
        var controls = settings.AddComponent<ControlsUI>();
        controls.PaddelsButton = Button("PaddelsBTN", settings.transform);
        controls.JoystickButton = Button("JoystickBTN", settings.transform);
        controls.TiltButton = Button("TiltBTN", settings.transform);
        controls.TouchButton = Button("TouchBTN", settings.transform);
        controls.ToggleButton = Button("AutoAimBTN", settings.transform);
        controls.ToggleButton.IsToggle = true;
        var picker = Button("CameraBTN", settings.transform).gameObject.AddComponent<ControlPicker>();
        picker.buttonText = Label("Text", picker.transform);
        picker.GetComponent<UIButton>().onClick.AddListener(picker.SwitchControls);
        Back(settings);
        var slide = settings.AddComponent<MenuEffectLocation>();
        slide.MenuId = "Settings";
        settings.AddComponent<MenuEffectRotation>().MenuId = "Settings";
        slide.OpenEffect.Duration = slide.CloseEffect.Duration = slide.DisableEffect.Duration = 0.25f;
        slide.CloseEffect.Coordinate = new Vector3(0, -1000, 0);
        return settings;
    }

    // 2 and 3: the message boxes, one per MessageType, over a blurred or a darkened screen.
    static void MessageBoxes(List<MenuInfo> menus, GameObject canvas)
    {
        for (int i = 0; i < 2; i++)
        {
            var box = Menu(menus, i == 0 ? "MessageBox" : "MessageOkay", canvas).AddComponent<MessageMenu>();
            box.MessageType = i == 0 ? MessageType.Default : MessageType.Okay;
            box.TitelText = Label("Title", box.transform);
            box.MessageText = Label("Message", box.transform);
            box.ConformButton = Button("OkBTN", box.transform);
            box.CancelButton = i == 0 ? Button("CancelBTN", box.transform) : null;
        }
        Add("Blur", canvas.transform.Find("MessageBox")).AddComponent<MenuEffectBlur>();
        Add("Vignette", canvas.transform.Find("MessageOkay")).AddComponent<MenuEffectVignetting>();
    }

    // 4: game modes: the campaign, endless mode, the daily and the special missions; 5: the
    // campaign's missions.
    static void Campaign(List<MenuInfo> menus, GameObject canvas)
    {
        var modes = Menu(menus, "GameModes", canvas);
        modes.AddComponent<GameModelsPanel>().Guide = Add("Guide", modes.transform, false);
        Open(modes, "CampaignBTN", "Missions");
        var endless = Button("EndlessBTN", modes.transform).gameObject;
        endless.AddComponent<PlayEndless>();
        endless.AddComponent<MenuButton>().Type = MenuButton.ButtonType.CloseAllMenus;
        Open(modes, "DailyBTN", "DailyMissions");
        Open(modes, "SpecialBTN", "SpecialMissions");
        Back(modes);
        var missions = Menu(menus, "Missions", canvas);
        var arrow = Add("Arrow", missions.transform, false);
        arrow.AddComponent<AnimationArrow_Double>();
        missions.AddComponent<MissionsPanel>().Arrow = arrow;
        var list = missions.AddComponent<CanPlayMission>();
        MissionList(missions, list.buttons, list.StartMission, out list.DifficultyToggleGroup, out list.HardLocked, out list.VeteranLocked);
        list.HardButton = list.DifficultyToggleGroup.Toggles[1];
        list.VeteranButton = list.DifficultyToggleGroup.Toggles[2];
    }

    // 6: the store: the once-only gift, VIP and gems (owned ones greyed, an offer's product
    // marked), free gems by an ad, the starter packs by ads with their texts, the fully-upgraded
    // garage tank by an ad, and the two offers.
    static void Store(List<MenuInfo> menus, GameObject canvas, MenuManager manager)
    {
        var store = Menu(menus, "IAP", canvas);
        foreach (string id in new[] { "HardCurrency1", "Hardcurrency2", "Hardcurrency3" })
        {
            var gems = StoreButton<IAPButtonSpecialOffer>(store, id, id.Replace("HardCurrency", "Hardcurrency"));
            gems.ProductPurchaseState = IAPButton.ButtonState.DisableInteractable;
            gems.TimerObject = (gems.TimerText = Label("Timer", gems.transform)).gameObject;
            gems.DiscountGameObject = Add("Discount", gems.transform);
            gems.DefaultPriceGameObject = Add("DefaultPrice", gems.transform);
            Add("BTN_frame", gems.transform);
        }
        Button("FreeGemsBTN", store.transform, () => SingleData<UnityCallSDK>.Instance.Diamon_Free());
        manager.startpakage1 = Label("Text", StoreButton<IAPButtonDefault>(store, "StarterPack1", "StarterPack1").transform);
        manager.startpackage2 = Label("Text", StoreButton<IAPButtonDefault>(store, "StarterPack2", "StarterPack2").transform);
        manager.startpakage3 = Label("Text", StoreButton<IAPButtonDefault>(store, "StarterPack3", "StarterPack3").transform);
        StoreButton<IAPButtonDefault>(store, "FullyUpgraded", "FULLYUPGRADED");
        IAPButtonCurrentSpecialOffer[] offers = { StoreButton<IAPButtonCurrentSpecialOffer>(store, "DailyOffer", "DailyOffer"), StoreButton<IAPButtonRandomSpecialOffer>(store, "RandomOffer", "RandomOffer") };
        foreach (IAPButtonCurrentSpecialOffer offer in offers)
        {
            offer.TimerText = Label("Timer", offer.transform);
            offer.DiscountGameObject = Add("Discount", offer.transform);
            offer.SpecialOfferGameObject = offer.transform.parent.gameObject;
        }
        Back(store);
    }

    // 7: the commanders, a card each, and the current one.
    static void Commanders(List<MenuInfo> menus, GameObject canvas)
    {
        var commanders = Menu(menus, "Commanders", canvas);
        for (int i = 0; i < 2; i++)
        {
            var card = Add("Commander" + i, commanders.transform).AddComponent<CommanderUI>();
            card.index = i;
            card.Name = Label("Name", card.transform);
            card.Selected = Add("Selected", card.transform).AddComponent<Image>();
            card.HardCurrencyButton = Button("GoldBTN", card.transform, null, true);
            card.SoftCurrencyButton = Button("CashBTN", card.transform, null, true);
            card.SelectButton = Button("SelectBTN", card.transform);
        }
        var current = Add("CurrentCommander", commanders.transform).AddComponent<CurrentCommanderUI>();
        current.Name = Label("Name", current.transform);
        Back(commanders);
    }

    // 8: the garage: the ships, the current one, the armour upgrade and the nudge towards a ship
    // the player can afford; on opening, the MenuManager shows the first "InfoBTN" and hides child 1.
    static void Garage(List<MenuInfo> menus, GameObject canvas)
    {
        var upgrades = Menu(menus, "Upgrades", canvas);
        Button("InfoBTN", upgrades.transform);
        Add("Hint", upgrades.transform);
        var garage = Add("Garage", upgrades.transform).AddComponent<GarageMenu>();
        garage.Name = "Shop";
        garage.ShopItem = Singleton<Database>.Instance.transform.Find("Prefabs/ShopItem").GetComponent<GaragePlayer>();
        garage.PreviousButton = Button("PreviousBTN", garage.transform);
        garage.NextButton = Button("NextBTN", garage.transform);
        var ship = Add("CurrentShip", upgrades.transform).AddComponent<CurrentShipUI>();
        ship.GarageMenu = garage;
        ship.NameTexts = new[] { Label("Name", ship.transform) };
        var slots = Add("UpgradeMenu", upgrades.transform).AddComponent<UISwitchMenu>();
        var armor = Add("Armor", slots.transform).AddComponent<UpgradeItemUI>();
        slots.Menus = new[] { armor.gameObject };
        armor.SlotType = UpgradeSlotType.Armor;
        armor.GarageMenu = garage;
        armor.UIToggleGroup = slots.gameObject.AddComponent<UIToggleGroup>();
        armor.ShipStatsUI = Add("ShipStats", slots.transform).AddComponent<ShipStatsUI>();
        armor.ShipStatsUI.ValueText = Label("Value", armor.ShipStatsUI.transform);
        armor.UpradeButton = Button("UpgradeBTN", armor.transform, null, true);
        armor.UpgradeButtonAds = Button("UpgradeAdsBTN", armor.transform, armor.OnClickAds).gameObject;
        armor.UpgradeBarImages = new Image[5];
        for (int i = 0; i < 5; i++)
        {
            armor.UpgradeBarImages[i] = Add("Bar" + i, armor.transform).AddComponent<Image>();
        }
        var upgradeButtons = Add("Buttons", armor.transform).AddComponent<UpgradeBTN>();
        upgradeButtons.button = armor.UpradeButton.gameObject;
        upgradeButtons.buttonAds = armor.UpgradeButtonAds;
        var layout = Add("UnlockMessage", upgrades.transform).AddComponent<UnlockMessageLayout>();
        var tab = Add("Tab", layout.transform, false);
        Set(layout, "tab", tab);
        Set(layout, "text_description", Label("Description", tab.transform));
        Set(layout, "bt_cancel", Button("CancelBTN", tab.transform));
        Set(layout, "bt_checkout", Button("CheckoutBTN", tab.transform));
        Set(layout, "bt_close", Button("CloseBTN", tab.transform));
        var nudge = Add("UnlockMessages", upgrades.transform).AddComponent<UnlockMessageManager>();
        Set(nudge, "shopItem", garage.ShopItem.gameObject);
        Set(nudge, "messageTab", layout);
        Set(nudge, "inMenu", true);
        Set(nudge, "garageMenu", garage);
        Set(nudge, "useSoftCurreny", true);
        // The locked tank's unlock by ads, its text the count of ads still to watch.
        canvas.GetComponent<MenuManager>().BuyTank = Label("Text", StoreButton<IAPButtonDefault>(upgrades, "TigerUnlock", "German_Tiger").transform);
        Back(upgrades);
    }

    // 9: the wheels: the daily free one (a spin for a video too) and the paid one with the count of
    // its bought spins; the main menu's badge counts the free spins.
    static void Wheels(List<MenuInfo> menus, GameObject canvas, SpinWheelNotification spinBadge)
    {
        var wheels = Menu(menus, "DailySpin", canvas);
        var free = Wheel<DailySpin>(wheels, "FreeWheel", "SpinBTN");
        spinBadge.SpinTheWheelObject = free;
        var video = Button("VideoSpinBTN", wheels.transform).gameObject.AddComponent<VideoAdFreeSpinButton>();
        video.SpinTheWheelObject = free;
        var paid = Wheel<PaidSpin>(wheels, "DailySpinDouble", "SpinButtonActive");
        var spinsLeft = Add("DailySpinsSign", paid.Wheel).AddComponent<SpinWheelNotification>();
        (spinsLeft.SpinTheWheelObject, spinsLeft.NotificationText) = (paid, Label("SpinsLeft", spinsLeft.transform));
        foreach (int amount in new[] { 1, 3, 5 })
        {
            Button("Buy" + amount + "BTN", paid.transform, () => paid.BuySpins(amount));
        }
        Back(wheels);
    }

    // 10: the daily missions: two slots, each with its texts, rerolls and start.
    static void DailyMissions(List<MenuInfo> menus, GameObject canvas)
    {
        var daily = Menu(menus, "DailyMissions", canvas).AddComponent<DailyMissionsHandler>();
        daily.missions = Singleton<Database>.Instance.Missions.ToArray();
        daily.timers = new[] { Label("Timer", daily.transform) };
        daily.refreshText = Add("RefreshText", daily.transform, false);
        daily.missionsCompletedText = Add("AllDoneText", daily.transform, false);
        daily.DescriptionComponentsMission1 = Slot(daily, 1, daily.RefreshMission1, daily.SetMission1Difficulty, daily.StartMission1, out daily.mission1Deactive, out Text rerolls1);
        daily.DescriptionComponentsMission2 = Slot(daily, 2, daily.RefreshMission2, daily.SetMission2Difficulty, daily.StartMission2, out daily.mission2Deactive, out Text rerolls2);
        daily.rerollObj = new[] { rerolls1.transform.parent.gameObject, rerolls2.transform.parent.gameObject };
        daily.rerollCounters = new[] { rerolls1, rerolls2 };
        Back(daily.gameObject);
    }

    // 11: the daily reward, opened from the main menu: a card a day for a week (its claimed,
    // today's and locked faces, the claim button on today's face, its text) and Back; claiming
    // today's card closes the menu once every day so far is claimed.
    static void DailyReward(List<MenuInfo> menus, GameObject canvas, GameObject main)
    {
        var daily = Menu(menus, "DailyReward", canvas);
        var cards = new DailyCard[7];
        for (int i = 0; i < cards.Length; i++)
        {
            var card = cards[i] = Add("Day" + (i + 1), daily.transform).AddComponent<DailyCard>();
            (card.Titel, card.CardNumber, card.Ammount, card.CloseMenu) = ("Gold", i + 1, 10 * (i + 1), "DailyReward");
            (card.UnlockedCard, card.CurrentCard, card.LockedCard) = (Add("Claimed", card.transform), Add("Current", card.transform), Add("Locked", card.transform));
            card.CurrentButton = Button("ClaimBTN", card.CurrentCard.transform);
            card.CardExpression = new[] { new PageExpressionInfo { PageExpression = "{Localise} {CardNumber}: {Ammount} {Titel}", PageText = Label("Text", card.transform) } };
        }
        daily.AddComponent<DailyRewardModel>().Cards = cards;
        Back(daily);
        Open(main, "DailyRewardBTN", "DailyReward");
    }

    // 12: the special missions, listed as the campaign's missions are.
    static void SpecialMissions(List<MenuInfo> menus, GameObject canvas)
    {
        var special = Menu(menus, "SpecialMissions", canvas);
        var list = special.AddComponent<CanPlaySpecialMission>();
        MissionList(special, list.buttons, list.StartMission, out list.DifficultyToggleGroup, out list.HardLocked, out list.VeteranLocked);
        list.HardButton = list.DifficultyToggleGroup.Toggles[1];
        list.VeteranButton = list.DifficultyToggleGroup.Toggles[2];
    }

    // The rate prompt over every menu, and the main menu's button that brings it back.
    static void Rate(GameObject canvas, GameObject main)
    {
        var rate = Add("RateScreen", canvas.transform).AddComponent<RateScreen>();
        rate.Screen = Add("RatePopup", rate.transform, false);
        Button("RateNowBTN", rate.Screen.transform, rate.Rate);
        Button("NotNowBTN", rate.Screen.transform, rate.NotNow);
        rate.RateButton = Button("RateBTN", main.transform, () => rate.Screen.SetActive(true)).gameObject;
        rate.RateButton.SetActive(false);
    }

    static GameObject Add(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, Transform parent)
    {
        return Add(name, parent).AddComponent<Text>();
    }

    // A button; with a label, its Text is a child "Text".
    static UIButton Button(string name, Transform parent, UnityAction onClick = null, bool label = false)
    {
        var button = Add(name, parent).AddComponent<UIButton>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        if (label)
        {
            button.Text = Label("Text", button.transform);
        }
        return button;
    }

    static GameObject Open(GameObject menu, string name, string menuId)
    {
        var button = Button(name, menu.transform).gameObject;
        button.AddComponent<MenuButton>().MenuId = menuId;
        return button;
    }

    static void Back(GameObject menu)
    {
        Button("BackBTN", menu.transform).gameObject.AddComponent<MenuButton>().Type = MenuButton.ButtonType.CloseCurrentMenu;
    }

    static void Currency(GameObject background, CurrencyType type)
    {
        var ui = Add("Value", background.transform).AddComponent<CurrencyUI>();
        ui.Currency = type;
        ui.CurrencyText = ui.gameObject.AddComponent<Text>();
    }

    static GameObject Menu(List<MenuInfo> menus, string id, GameObject canvas)
    {
        var rect = Add(id, canvas.transform);
        menus.Add(new MenuInfo
        {
            Id = id,
            Name = id,
            menuOrder = -1,
            MenuRect = (RectTransform)rect.transform,
            MenuOpen = new UnityEvent(),
            MenuDisable = new UnityEvent(),
            MenuClosed = new UnityEvent()
        });
        return rect;
    }

    // A wheel with its spin button under "Wheel", a slot of each prize kind (cash, gold, free spins,
    // gems as from the store, the locked tank) with the name its popup shows, the spin effect and
    // the prize popup.
    static T Wheel<T>(GameObject menu, string name, string spinButton) where T : DailySpin
    {
        var wheel = Add(name, menu.transform).AddComponent<T>();
        wheel.Wheel = Add("Wheel", wheel.transform).transform;
        wheel.SpinButton = Button(spinButton, wheel.Wheel);
        var cash = Add("CashSlot", wheel.Wheel).AddComponent<SoftCurrencyWheelItem>();
        (cash.Amount, cash.LocalisedID) = (500, "Daily Spins/Cash Reward");
        var gold = Add("GoldSlot", wheel.Wheel).AddComponent<HardCurrencyWheelItem>();
        (gold.Amount, gold.LocalisedID) = (5, "Daily Spins/Gold Reward");
        var spins = Add("SpinsSlot", wheel.Wheel).AddComponent<FreeSpinWheelItem>();
        spins.SpinTheWheelObject = wheel;
        var gems = Add("GemsSlot", wheel.Wheel).AddComponent<IAPCurrencyWheelItem>();
        (gems.Amount, gems.LocalisedID) = (10, "Daily Spins/Gold Reward");
        var tank = Add("TankSlot", wheel.Wheel).AddComponent<IAPObjectWheelItem>();
        tank.ProductId = "German_Tiger";
        Set(tank, "singleItemName", "Tiger");
        wheel.WheelItems = new WheelItemBase[] { cash, gold, spins, gems, tank };
        wheel.SpinEffect = Add("SpinEffect", wheel.transform, false);
        wheel.TextShakeEffect = Add("Prize", wheel.transform).AddComponent<TextShakeEffect>();
        wheel.TextShakeEffect.Text = wheel.TextShakeEffect.gameObject.AddComponent<Text>();
        return wheel;
    }

    // A daily mission slot "Slot<n>": its texts, the done cover with a new mission for a rewarded
    // video, the reroll button with its count, the difficulty picker and the start button.
    static DailyMissionsHandler.Descriptions Slot(DailyMissionsHandler daily, int n, UnityAction reroll, UnityAction<int> difficulty, UnityAction start, out GameObject done, out Text rerolls)
    {
        var slot = Add("Slot" + n, daily.transform).transform;
        done = Add("Done", slot, false);
        Button("AdRerollBTN", done.transform, () => daily.WatchAdForRefresh(n));
        rerolls = Label("Count", Button("RerollBTN", slot, reroll).transform);
        Difficulties(slot, difficulty);
        Button("StartBTN", slot, start);
        return new DailyMissionsHandler.Descriptions
        {
            missionName = Label("Name", slot),
            missionDescription = Label("Description", slot),
            missionOverview = Label("Overview", slot),
            gold = Label("Gold", slot),
            Money = Label("Money", slot)
        };
    }

    // The difficulty picker "Difficulty": Normal, Hard and Veteran, each tap handed on as its level.
    static UIToggleGroup Difficulties(Transform parent, UnityAction<int> choose)
    {
        var group = Add("Difficulty", parent).AddComponent<UIToggleGroup>();
        string[] names = { "Normal", "Hard", "Veteran" };
        group.Toggles = new UIButton[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            int level = i;
            group.Toggles[i] = Button(names[i], group.transform, choose == null ? null : () => choose(level));
        }
        return group;
    }

    // A mission list: five episode pages of 29 mission buttons with the page buttons, the
    // difficulty picker with its locks, and Start.
    static void MissionList(GameObject menu, List<ButtonStateGroup> buttons, UnityAction start, out UIToggleGroup difficulty, out GameObject hardLocked, out GameObject veteranLocked)
    {
        var pages = menu.AddComponent<UISwitchMenu>();
        pages.Menus = new GameObject[5];
        pages.PreviousButton = Button("PreviousBTN", menu.transform);
        pages.NextButton = Button("NextBTN", menu.transform);
        for (int i = 1; i <= 29; i++)
        {
            int page = i < 4 ? 0 : i < 25 ? (i + 3) / 7 : 4;
            pages.Menus[page] = pages.Menus[page] ?? Add("Episode" + (page + 1), menu.transform);
            var group = Add("Mission" + i, pages.Menus[page].transform).AddComponent<ButtonStateGroup>();
            group.ActiveButton = Button("Active", group.transform, null, true);
            group.InActiveButton = Button("Locked", group.transform, null, true);
            group.SelectedButton = Button("Selected", group.transform, null, true);
            buttons.Add(group);
        }
        difficulty = Difficulties(menu.transform, null);
        hardLocked = Add("HardLocked", menu.transform);
        veteranLocked = Add("VeteranLocked", menu.transform);
        Button("StartBTN", menu.transform, start);
        Back(menu);
    }

    // A private field the inspector sets ([SerializeField]).
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    // A store button "<holder>/IAP_frame" (a UIButton and the store script) for a product or an offer.
    static T StoreButton<T>(GameObject parent, string holder, string productId) where T : IAPButtonDefault
    {
        var frame = Add("IAP_frame", Add(holder, parent.transform).transform);
        frame.AddComponent<UIButton>();
        T button = frame.AddComponent<T>();
        button.ProductId = productId;
        return button;
    }

    // An offer of four hours, again as soon as it ends, every day of the week.
    static DailyOffer Offer(string id, ProductOrder order, params string[] productIds)
    {
        var offer = new DailyOffer { ID = id };
        for (int day = 0; day < 7; day++)
        {
            offer.Offers.Add(new DailyOfferInfo { Week = (System.DayOfWeek)day, CustomTime = true, CountDownTime = new TimeInfo { Hours = 4 }, NextOfferDelay = new TimeInfo(), ProductOrder = order, ProductIds = new List<string>(productIds) });
        }
        return offer;
    }

    // A player's tank as the game looks it up: tagged "Player", its collider on the hull, the
    // player's scripts, its guns and the special weapon's launcher (the flamethrower fires the
    // torpedo fan), and the death fire. Every tank is named so that it spawns as
    // "TankPlayer(Clone)".
    static GameObject Tank(Transform prefabs, GameObject shell, GameObject torpedo)
    {
        var tank = Add("TankPlayer", prefabs);
        tank.tag = "Player";
        Add("Hull", tank.transform).AddComponent<BoxCollider>().gameObject.tag = "Player";
        tank.AddComponent<Rigidbody>();
        tank.AddComponent<Player>();
        tank.AddComponent<PlayerHealth>();
        tank.AddComponent<Targetting>();
        var guns = tank.AddComponent<PlayerFireable>();
        guns.shell = shell;
        guns.Guns = new[] { Add("Gun", tank.transform).AddComponent<Gun>() };
        var special = tank.AddComponent<SpecialFireable>();
        special.SpecialPowerType = SpecialType.Flamethrower;
        special.shell = torpedo;
        special.Guns = new[] { Add("Launcher", tank.transform).AddComponent<Gun>() };
        var death = Add("DeathFX", tank.transform).AddComponent<PlayDeathFX>();
        death.fire = new[] { Add("Fire", death.transform).AddComponent<ParticleSystem>() };
        return tank;
    }

    // A shell that flies straight, with its hit and miss effects and sounds.
    static GameObject Shell(string name, Transform prefabs)
    {
        var shell = Add(name, prefabs).AddComponent<Projectile>();
        shell.gameObject.AddComponent<MoveInDirection>();
        shell.HitFX = Add(name + "Hit", prefabs);
        shell.DestroyFX = Add(name + "Miss", prefabs);
        shell.HitClip = new AudioClip();
        shell.DestroyClip = new AudioClip();
        return shell.gameObject;
    }
}
