using System;
using System.Linq;
using System.Reflection;
using com.obritra.sdk;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.Garage;
using WelbeVel.Serialize;
using WelbeVel.UI;
using Xunit;

// Jobs of the garage (issue 9): upgrading a ship stat, the current ship, the unlock nudge and
// the commanders, each from the garage objects a scene would hold.
public class GarageTests : GameTest
{
    const UpgradeSlotType Armor = UpgradeSlotType.Armor;

    GameObject shopItem;

    [Fact]
    public void UpgradePaysThePriceRaisesTheLevelAndSavesItButIsRefusedWhenShort()
    {
        Account.Instance.SoftCurrency = 250;
        UpgradeItemUI armor = Upgrades(Garage(Ship("Alpha")), Armor)[0];
        Step();
        Assert.Equal("100", armor.UpradeButton.Text.text);

        EngineHost.Click(armor.UpradeButton.gameObject);

        Assert.Equal(150, Account.Instance.SoftCurrency);
        Assert.Equal(1, SavedLevel("Alpha"));
        Assert.Equal("200", armor.UpradeButton.Text.text);
        Assert.Equal("30", armor.ShipStatsUI.ValueText.text); // the preview of level 2 of 10..60
        Assert.Contains(U3dPlugin.Calls, c => c.Args.SequenceEqual(new[] { "Upgrades", "Alpha_SoftCurrency1", "", "", "" }));

        EngineHost.Click(armor.UpradeButton.gameObject); // 200 asked, 150 left

        Assert.Equal(150, Account.Instance.SoftCurrency);
        Assert.Equal(1, SavedLevel("Alpha"));
    }

    [Fact]
    public void SwitchingToASlotAtLevelFourOffersOnlyTheAdWhichGivesTheLastLevel()
    {
        SaveLevel("Alpha", Armor, 4);
        Account.Instance.SoftCurrency = 1000;
        UpgradeItemUI[] pages = Upgrades(Garage(Ship("Alpha")), UpgradeSlotType.PrimaryGun, Armor);
        Step();
        EngineHost.Click(pages[0].transform.parent.GetComponent<UISwitchMenu>().NextButton.gameObject);
        UpgradeItemUI armor = pages[1];
        Assert.True(armor.UpgradeButtonAds.activeSelf);
        Assert.False(armor.UpradeButton.gameObject.activeSelf);

        EngineHost.Click(armor.UpgradeButtonAds);
        Step(2);

        Assert.Contains(U3dPlugin.Calls, c => c.Method == "U3dCallIOS" && c.Args[0] == ADsID.Upgrade);
        Assert.Equal(5, SavedLevel("Alpha"));
        Assert.Equal(1000, Account.Instance.SoftCurrency);
        Assert.Equal(I2.Loc.ScriptLocalization.Get("Upgrade Menu/Full Label"), armor.UpradeButton.Text.text);
        Assert.False(armor.UpradeButton.Interactable);
    }

    [Fact]
    public void WithNoAdTheLastLevelIsNotGivenAndTheDialogSaysSo()
    {
        SaveLevel("Alpha", Armor, 4);
        U3dPlugin.AdsAvailable = false;
        DialogMgr dialog = Build<DialogMgr>(new GameObject("DialogMgr"), d =>
        {
            d.dialog = new GameObject("Dialog");
            d.text = d.dialog.AddComponent<Text>();
        });
        UpgradeItemUI armor = Upgrades(Garage(Ship("Alpha")), Armor)[0];
        Step();

        EngineHost.Click(armor.UpgradeButtonAds);
        Step(2);

        Assert.Equal(4, armor.CurrentSlotInfo.Level);
        Assert.Equal("暂无广告", dialog.text.text);
        Assert.DoesNotContain(U3dPlugin.Calls, c => c.Method == "U3dCallIOS");
    }

    [Fact]
    public void CurrentShipUIShowsTheGaragesShipAndOnlyAnOwnedOneBecomesCurrent()
    {
        PlayerPrefs.SetInt("CurrentShipIndex", 2);
        GarageMenu garage = Garage(Ship("Alpha"), Ship("Bravo", 500), Ship("Charlie"));
        CurrentShipUI ui = Build<CurrentShipUI>(new GameObject("CurrentShip"), c =>
        {
            c.GarageMenu = garage;
            c.NameTexts = new[] { Add<Text>("Name", c.transform) };
        });
        Step();
        Assert.Equal("Charlie tank", ui.NameTexts[0].text);

        EngineHost.Click(garage.NextButton.gameObject);
        Assert.Equal("Alpha tank", ui.NameTexts[0].text);
        Assert.Equal(0, Account.Instance.CurrentShipIndex);

        EngineHost.Click(garage.NextButton.gameObject);
        Assert.Equal("Bravo tank", ui.NameTexts[0].text);
        Assert.Equal(0, Account.Instance.CurrentShipIndex); // Bravo is not owned
    }

    [Fact]
    public void NudgeShowsTheDearestAffordableShipOnEveryFifthCheckAndGoesToIt()
    {
        Account.Instance.SoftCurrency = 600;
        GarageMenu garage = Garage(Ship("Alpha"), Ship("Bravo", 500), Ship("Charlie", 300), Ship("Delta", 900));
        UnlockMessageLayout layout = Layout();
        for (int check = 1; check <= 5; check++)
        {
            UnlockMessageManager manager = Nudge(garage, layout);
            Step(2);
            Assert.Equal(check == 5, Tab(layout).activeSelf);
            UnityEngine.Object.Destroy(manager.gameObject);
        }

        EngineHost.Click(Tab(layout).transform.Find("Checkout").gameObject);

        Assert.False(Tab(layout).activeSelf);
        Assert.Equal("Bravo", garage.CurrentItem.ShipID);
    }

    [Fact]
    public void NudgeSkipsShipsTooDearOrNotForSale()
    {
        PlayerPrefs.SetInt("NEWUNLOCK_TIMENOTSHOWEN", 4);
        Account.Instance.SoftCurrency = 100;
        GarageMenu garage = Garage(Ship("Alpha"), Ship("Bravo", 500), Ship("Reward", 0, dailyReward: true));
        UnlockMessageLayout layout = Layout();
        Nudge(garage, layout);
        Step(2);

        Assert.False(Tab(layout).activeSelf);
        Assert.Equal(4, PlayerPrefs.GetInt("NEWUNLOCK_TIMENOTSHOWEN"));
    }

    [Fact]
    public void NudgeOutsideTheMenuLoadsTheGuiSceneWhereTheGarageShowsTheShip()
    {
        EngineHost.Reset("Mission");
        PlayerPrefs.SetInt("NEWUNLOCK_TIMENOTSHOWEN", 4);
        Account.Instance.SoftCurrency = 600;
        PlayerShipData[] ships = { Ship("Alpha"), Ship("Bravo", 500) };
        Catalogue(ships);
        UnlockMessageLayout layout = Layout();
        Nudge(null, layout);
        Step(2);

        EngineHost.Click(Tab(layout).transform.Find("Checkout").gameObject);
        Step();

        Assert.Equal("GUI", SceneManager.GetActiveScene().name);
        GarageMenu garage = Garage(ships); // the GUI scene's objects
        Nudge(garage, Layout());
        Step(2);
        Assert.Equal("Bravo", garage.CurrentItem.ShipID);
        Assert.Equal(0, PlayerPrefs.GetInt("NEWUNLOCK_HASTOSHOW"));
    }

    [Fact]
    public void CommanderIsRefusedWhenCashIsShortThenBoughtWithGoldSelectedAndShownAsCurrent()
    {
        Account.Instance.SoftCurrency = 999;
        Account.Instance.HardCurrency = 25;
        CommanderUI card = Commanders();
        CurrentCommanderUI current = Build<CurrentCommanderUI>(new GameObject("CurrentCommander"), c => c.Name = Add<Text>("Name", c.transform));
        Step();
        CommanderDataObject data = card.CommanderData;
        Assert.Equal("3", card.Rank.text);
        Assert.Equal("+ 2", card.PrimaryGunText.text);
        Assert.False(card.ArmorObject.activeSelf);
        Assert.Same(data.AvatarBW, card.Avatar.sprite);
        Assert.Equal("Ace", current.Name.text);

        EngineHost.Click(card.SoftCurrencyButton.gameObject); // 1000 asked
        EngineHost.Click(card.SelectButton.gameObject); // not owned
        Assert.Equal(999, Account.Instance.SoftCurrency);
        Assert.False(Account.Instance.ContainsCommandor(1));
        Assert.Equal(0, Account.Instance.CurrentCommandorIndex);

        EngineHost.Click(card.HardCurrencyButton.gameObject);
        Assert.Equal(5, Account.Instance.HardCurrency);
        Assert.True(Account.Instance.ContainsCommandor(1));
        Assert.Same(data.Avatar, card.Avatar.sprite);
        Assert.False(card.HardCurrencyButton.gameObject.activeSelf);

        EngineHost.Click(card.SelectButton.gameObject);
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentCommandorIndex"));
        Assert.True(card.Selected.gameObject.activeSelf);
        Assert.Equal("Bishop", current.Name.text);
    }

    static T Add<T>(string name, Transform parent) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    static UIButton Button(string name, Transform parent)
    {
        UIButton button = Add<UIButton>(name, parent);
        button.Text = Add<Text>("Text", button.transform);
        return button;
    }

    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    // A ship with an armour slot from 10 to 60 costing 100 to 400 cash, the last step 10 gold.
    static PlayerShipData Ship(string id, int soft = 0, bool dailyReward = false)
    {
        var prices = new[] { 100, 200, 300, 400 }.Select(p => new PlayerShipData.UpgradeCurrency { Currency = p })
            .Append(new PlayerShipData.UpgradeCurrency { Currency = 10, CurrencyType = CurrencyType.HardCurrency });
        var armor = new PlayerShipData.UpgradeInfo { UpgradeSlot = Armor, BaseValue = 10, MaxValue = 60, UpgradeCurrencys = prices.ToArray() };
        return new PlayerShipData { name = id, UIFriendlyName = id + " tank", SoftCurrency = soft, DailyRewards = dailyReward, UpgradeItems = new[] { armor } };
    }

    static void SaveLevel(string ship, UpgradeSlotType slot, int level)
    {
        ShipStats stats = CharacterShip.CreateDefaultShipsStats(true);
        stats.Upgrades.Find(u => u.SlotType == slot).Level = level;
        SecurePlayerPrefs.SetString(ship + "_Stats", SerializeToString.XmlSerializeToString(stats));
    }

    static int SavedLevel(string ship) => SerializeToString.XmlDeserializeFromString<ShipStats>(
        SecurePlayerPrefs.GetString(ship + "_Stats")).Upgrades.Find(u => u.SlotType == Armor).Level;

    // The Database with a shop tank (prefab with its ShipObject) per ship, and the garage's item prefab.
    void Catalogue(PlayerShipData[] ships)
    {
        Database database = new GameObject("Database").AddComponent<Database>();
        foreach (PlayerShipData data in ships)
        {
            var prefab = new GameObject(data.name);
            prefab.SetActive(false);
            prefab.AddComponent<ShipObject>().ShipData = data;
            database.Tanks.Add(new Database.Tank { ID = data.name, Prefab = prefab, ShopItem = true });
        }
        shopItem = new GameObject("ShopItem");
        shopItem.SetActive(false);
        shopItem.AddComponent<GaragePlayer>();
    }

    GarageMenu Garage(params PlayerShipData[] ships)
    {
        Catalogue(ships);
        return Build<GarageMenu>(new GameObject("Garage"), g =>
        {
            g.Name = "Shop";
            g.ShopItem = shopItem.GetComponent<GaragePlayer>();
            g.NextButton = Button("Next", g.transform);
        });
    }

    // The upgrade menu: a switch menu of one page per slot, each with its price and ad buttons,
    // level bar and UpgradeBTN; the slot toggles and the stat preview.
    static UpgradeItemUI[] Upgrades(GarageMenu garage, params UpgradeSlotType[] slots)
    {
        var pages = new UpgradeItemUI[slots.Length];
        Build<UISwitchMenu>(new GameObject("UpgradeMenu"), menu =>
        {
            menu.NextButton = Button("Next", menu.transform);
            var toggles = menu.gameObject.AddComponent<UIToggleGroup>();
            toggles.Toggles = new UIButton[0]; // the first page's slot is selected
            var stats = Add<ShipStatsUI>("ShipStats", menu.transform);
            stats.ValueText = Add<Text>("Value", stats.transform);
            for (int i = 0; i < slots.Length; i++)
            {
                UpgradeItemUI page = pages[i] = Add<UpgradeItemUI>(slots[i].ToString(), menu.transform);
                page.SlotType = slots[i];
                page.GarageMenu = garage;
                page.UIToggleGroup = toggles;
                page.ToggleGroupIndex = i;
                page.ShipStatsUI = stats;
                page.UpradeButton = Button("Upgrade", page.transform);
                UIButton ads = Button("UpgradeAds", page.transform);
                ads.onClick.AddListener(page.OnClickAds);
                page.UpgradeButtonAds = ads.gameObject;
                page.UpgradeBarImages = Enumerable.Range(0, 5).Select(n => Add<Image>("Bar" + n, page.transform)).ToArray();
                page.UpgradeText = new Text[0];
                UpgradeBTN buttons = Add<UpgradeBTN>("Buttons", page.transform);
                buttons.button = page.UpradeButton.gameObject;
                buttons.buttonAds = ads.gameObject;
                page.gameObject.SetActive(i == 0);
            }
            menu.Menus = pages.Select(p => p.gameObject).ToArray();
        });
        return pages;
    }

    static UnlockMessageLayout Layout()
    {
        return Build<UnlockMessageLayout>(new GameObject("UnlockMessage"), layout =>
        {
            var tab = new GameObject("Tab");
            tab.transform.SetParent(layout.transform);
            tab.SetActive(false);
            Set(layout, "tab", tab);
            Set(layout, "text_description", Add<Text>("Description", tab.transform));
            foreach (string button in new[] { "cancel", "checkout", "close" })
            {
                Set(layout, "bt_" + button, Button(char.ToUpper(button[0]) + button.Substring(1), tab.transform));
            }
        });
    }

    static GameObject Tab(UnlockMessageLayout layout) => layout.transform.Find("Tab").gameObject;

    UnlockMessageManager Nudge(GarageMenu garage, UnlockMessageLayout layout)
    {
        return Build<UnlockMessageManager>(new GameObject("UnlockMessages"), m =>
        {
            Set(m, "shopItem", shopItem);
            Set(m, "messageTab", layout);
            Set(m, "inMenu", garage != null);
            Set(m, "garageMenu", garage);
            Set(m, "useSoftCurreny", true);
        });
    }

    // Commanders 0 "Ace" (owned from the start) and 1 "Bishop" (locked: 1000 cash or 20 gold), and Bishop's card.
    static CommanderUI Commanders()
    {
        Database database = new GameObject("Database").AddComponent<Database>();
        database.Commanders.Add(new CommanderDataObject { Name = "Ace", Rank = 1, Avatar = new Sprite() });
        database.Commanders.Add(new CommanderDataObject
        {
            Name = "Bishop", Rank = 3, PrimaryGun = 0.4f, Avatar = new Sprite(), AvatarBW = new Sprite(),
            Locked = true, SoftCurrency = 1000, HardCurrency = 20
        });
        return Build<CommanderUI>(new GameObject("Commander1"), card =>
        {
            card.index = 1;
            card.Rank = Add<Text>("Rank", card.transform);
            card.Avatar = Add<Image>("Avatar", card.transform);
            card.PrimaryGunText = Add<Text>("PrimaryGun", card.transform);
            card.ArmorObject = Add<Image>("Armor", card.transform).gameObject;
            card.Selected = Add<Image>("Selected", card.transform);
            card.HardCurrencyButton = Button("Gold", card.transform);
            card.SoftCurrencyButton = Button("Cash", card.transform);
            card.SelectButton = Button("Select", card.transform);
        });
    }
}
