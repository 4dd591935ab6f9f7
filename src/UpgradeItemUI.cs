/*
 * Drives one upgrade slot row in the garage. It reads the current ship's level for its SlotType,
 * draws the level bar and labels, and shows either the price or a full label. It also handles
 * buying a level with currency or through an ad callback. OnItemChanged is the single refresh
 * path: it runs on Start, OnEnable, garage item changes, toggle selection and after each upgrade.
 * While this row's toggle index is the selected one, it previews the next level through
 * ShipStatsUI and CreateNewSet and records that in _wasSelected. The preview is reverted at the
 * current level once the row is deselected or disabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Garage;
using WelbeVel.UI;

/// <summary>
/// Per-slot record kept in the ship stats' Upgrades list. Because it is a class, the instance
/// returned by Find is the list entry itself, so raising Level changes the stored record.
/// </summary>
[Serializable]
public class UpgradeSlotInfo
{
    public int Level;
    public UpgradeSlotType SlotType;
}

public class UpgradeItemUI : MonoBehaviour
{
    [Header("Upgrade UI")]
    public UnityEngine.UI.Image[] UpgradeBarImages;
    public UnityEngine.UI.Text []UpgradeText;
    public UnityEngine.Color LockedColor;
    public UnityEngine.Color UnlockedColor;

    [Header("Button")]
    public UIButton UpradeButton;
    public GameObject UpgradeButtonAds;
    public GameObject GoldIcon;
    public GameObject MoneyIcon;

    [Header("Settings")]
    public UpgradeSlotType SlotType;
    public GarageMenu GarageMenu;
    /// <summary>
    /// Looks the slot up afresh on each read and also overwrites _currentSlotInfo; Find returns
    /// null when the ship has no entry for SlotType.
    /// </summary>
    public UpgradeSlotInfo CurrentSlotInfo
    {
        get
        {
            _currentSlotInfo = GarageMenu.CurrentItem.ShipStats.Upgrades.Find(x => x.SlotType == SlotType);
            return _currentSlotInfo; 
        }
    }

    [Header("ToggleGroup Settings")]
    public UpgradeSlotInfo _currentSlotInfo;
    public UIToggleGroup UIToggleGroup;
    public int ToggleGroupIndex;
    /// <summary>
    /// True while this row has pushed a next-level preview, so the preview is undone only once.
    /// </summary>
    protected bool _wasSelected;

    [Space]
    public ShipStatsUI ShipStatsUI;

    /// <summary>
    /// Hooked in Awake rather than OnEnable, so the click listener is added once per instance
    /// instead of on each enable.
    /// </summary>
    protected void Awake()
    {
        if (UpradeButton != null)
        {
            UpradeButton.onClick.AddListener(OnClick);
        }
    }

    protected void Start()
    {
        if (GarageMenu != null)
        {
            OnItemChanged();
        }
    }

    protected void OnEnable()
    {
        if (GarageMenu != null)
        {
            GarageMenu.OnItemChanged += OnItemChanged;
        }

        if (UIToggleGroup != null)
        {
            UIToggleGroup.OnSelected += OnToggleSelected;
        }

        // Called even without a GarageMenu; OnItemChanged returns early when the menu or its
        // CurrentItem is missing.
        OnItemChanged();
    }

    protected void OnDisable()
    {
        if (GarageMenu != null)
        {
            GarageMenu.OnItemChanged -= OnItemChanged;
        }

        if (UIToggleGroup != null)
        {
            UIToggleGroup.OnSelected -= OnToggleSelected;
        }

        // Reverts the preview when the row is disabled while selected, so the stats fall back to
        // the real level.
        if (_wasSelected)
        {
            if (_currentSlotInfo != null)
            {
                GarageMenu.CurrentItem.CreateNewSet(SlotType, _currentSlotInfo.Level, false);
                ShipStatsUI.SetUpgradeLevel(0, 0, 0); 
                _wasSelected = false;
            }
        }
            
    }

    /// <summary>
    /// Removing a handler that is not attached does nothing, so repeating the unsubscribe after
    /// OnDisable has no effect.
    /// </summary>
    protected void OnDestroy()
    {
        if (GarageMenu != null)
        {
            GarageMenu.OnItemChanged -= OnItemChanged;
        }
    }

    /// <summary>
    /// The index is ignored; OnItemChanged compares SelectedIndex against ToggleGroupIndex itself.
    /// </summary>
    protected void OnToggleSelected(int index)
    {
        OnItemChanged();
    }

    protected void OnItemChanged()
    {
        if (GarageMenu == null || GarageMenu.CurrentItem == null)
        {
            return;
        }

        _currentSlotInfo = GarageMenu.CurrentItem.ShipStats.Upgrades.Find(x => x.SlotType == SlotType);

        // At level 4 the ad button replaces the purchase button; every other level shows the
        // purchase button.
        if(_currentSlotInfo.Level == 4)
        {
            UpgradeButtonAds.SetActive(true);
            UpradeButton.gameObject.SetActive(false);
        }
        else
        {
            UpgradeButtonAds.SetActive(false);
            UpradeButton.gameObject.SetActive(true);
        }
        // The bar draws the next-level step only while this row is the selected toggle.
        SetUILevel(_currentSlotInfo.Level, (UIToggleGroup.SelectedIndex == ToggleGroupIndex));


        PlayerShipData playerShipData = GarageMenu.CurrentItem.PlayerShipData;
        // Price data comes from the ship's UpgradeItems matched by slot; with no entry, the button
        // text and icons keep their previous state.
        PlayerShipData.UpgradeInfo upgradeInfo = Array.Find(playerShipData.UpgradeItems, x => x.UpgradeSlot == SlotType);
        if (upgradeInfo != null)
        {
            SetButtonInfomation(upgradeInfo, _currentSlotInfo.Level);
        }


        //set ShipStats
        if (UIToggleGroup.SelectedIndex == ToggleGroupIndex)
        {
            // Example: at level 2 with MaxLevel 5, the preview target is Clamp(3, 0, 5) = 3; at
            // level 5 it stays 5.
            ShipStatsUI.SetUpgradeLevel(playerShipData.GetUpgradeLevel(SlotType, true), playerShipData.GetUpgradeLevel(SlotType, false), Mathf.Clamp(_currentSlotInfo.Level + 1, 0, ShipStatsUI.MaxLevel));
            // Called with the next level and true here, and with the current level and false when
            // reverting.
            GarageMenu.CurrentItem.CreateNewSet(SlotType, _currentSlotInfo.Level + 1, true);
            _wasSelected = true;
        }
        else
        {
            if (_wasSelected)
            {
                GarageMenu.CurrentItem.CreateNewSet(SlotType, _currentSlotInfo.Level, false);
                ShipStatsUI.SetUpgradeLevel(0, 0, 0);
                _wasSelected = false;
            }
        }
    }

    /// <summary>
    /// The upgrade happens only when the SDK singleton invokes OnClickAdsCallBack.
    /// </summary>
    public void OnClickAds()
    {
        SingleData<UnityCallSDK>.Instance.UpgradeShip(OnClickAdsCallBack);
    }
    /// <summary>
    /// Grants one level without charging. The price entry is fetched before Level rises, so the
    /// reported currency type belongs to the level just gained.
    /// </summary>
    public void OnClickAdsCallBack()
    {

        var upgradeInfo = GetUpgradeInfo();
        _currentSlotInfo.Level++;
        Debug.Log("GarageMenu.CurrentItem.name +upgradeInfo.CurrencyType+_currentSlotInfo.Level =" + GarageMenu.CurrentItem.name + "_" + upgradeInfo.CurrencyType + "_" + _currentSlotInfo.Level);
        // Event label joins the ship name, an underscore, the currency type and the new level; for
        // example, ship A, SoftCurrency and level 3 give A_SoftCurrency3.
        UnityCallSDK.U3dCallSDKGameProgress("Upgrades", GarageMenu.CurrentItem.name + "_" + upgradeInfo.CurrencyType + _currentSlotInfo.Level.ToString(), null, null, null);
        // The PlayerPrefs key (name, currency type and level with no separators) marks a level as
        // already reported, so UpgradesPlayer is sent once per ship, currency and level on this
        // device.
        if (PlayerPrefs.GetInt(GarageMenu.CurrentItem.name + upgradeInfo.CurrencyType + _currentSlotInfo.Level.ToString()) == 0)
        {
            PlayerPrefs.SetInt(GarageMenu.CurrentItem.name + upgradeInfo.CurrencyType + _currentSlotInfo.Level.ToString(), 1);
            UnityCallSDK.U3dCallSDKGameProgress("UpgradesPlayer", upgradeInfo.CurrencyType.ToString(), null, null, null);
        }
        // Saves the raised level before the refresh redraws from it.
        GarageMenu.CurrentItem.Save();
        OnItemChanged();

    }

    /// <summary>
    /// Charges the current level's price through Account.PurchaseItem. Only on success is the level
    /// raised, reported, saved and redrawn, so a failed purchase changes nothing.
    /// </summary>
    protected void OnClick()
    {
        PlayerShipData.UpgradeCurrency upgradeInfo = GetUpgradeInfo();
        if (Account.Instance.PurchaseItem(upgradeInfo.Currency, upgradeInfo.CurrencyType))
        {
            _currentSlotInfo.Level++;

            Debug.Log("GarageMenu.CurrentItem.name +upgradeInfo.CurrencyType+_currentSlotInfo.Level =" + GarageMenu.CurrentItem.name + "_" + upgradeInfo.CurrencyType + "_" + _currentSlotInfo.Level);
            UnityCallSDK.U3dCallSDKGameProgress("Upgrades", GarageMenu.CurrentItem.name + "_" + upgradeInfo.CurrencyType + _currentSlotInfo.Level.ToString(), null, null, null);
            if(PlayerPrefs.GetInt( GarageMenu.CurrentItem.name + upgradeInfo.CurrencyType + _currentSlotInfo.Level.ToString()) == 0)
            {
                PlayerPrefs.SetInt(GarageMenu.CurrentItem.name + upgradeInfo.CurrencyType + _currentSlotInfo.Level.ToString(), 1);
                UnityCallSDK.U3dCallSDKGameProgress("UpgradesPlayer", upgradeInfo.CurrencyType.ToString(), null, null, null);
            }

            GarageMenu.CurrentItem.Save();
            OnItemChanged();
        }
    }

    /// <summary>
    /// Picks the price entry for the slot's current level. For arrays of two or more entries, the
    /// scaling multiplies by (n - 1) and divides by (n - 1.0), which reduces to the level itself,
    /// and the clamp caps it at the last entry. For example, with 4 prices, level 2 gives index 2
    /// and level 6 gives 3.
    /// </summary>
    public PlayerShipData.UpgradeCurrency GetUpgradeInfo()
    {
        // This local shadows the field, so reading a price never changes _currentSlotInfo.
        UpgradeSlotInfo _currentSlotInfo = GarageMenu.CurrentItem.ShipStats.Upgrades.Find(x => x.SlotType == SlotType);

        PlayerShipData shipData = GarageMenu.CurrentItem.PlayerShipData;
        PlayerShipData.UpgradeInfo upgradeInfo = Array.Find(shipData.UpgradeItems, x => x.UpgradeSlot == SlotType);

        int level = Mathf.RoundToInt((_currentSlotInfo.Level / (upgradeInfo.UpgradeCurrencys.Length - 1.0f)) * (upgradeInfo.UpgradeCurrencys.Length - 1));
        level = Mathf.Clamp(level, 0, upgradeInfo.UpgradeCurrencys.Length -1);
        if (upgradeInfo.UpgradeCurrencys.Length == 0)
        {
            return null;
        }
        return upgradeInfo.UpgradeCurrencys[level];
    }

    /// <summary>
    /// At MaxLevel the button shows the localized full label and hides both icons. Otherwise it
    /// shows the price entry for this level, chosen as in GetUpgradeInfo, and lights the gold icon
    /// for hard currency or the money icon for soft currency.
    /// </summary>
    protected void SetButtonInfomation(PlayerShipData.UpgradeInfo upgradeInfo, int level)
    {
        if (level == ShipStatsUI.MaxLevel)
        {
            if (UpradeButton != null)
            {
                UpradeButton.Text.text = I2.Loc.ScriptLocalization.Get("Upgrade Menu/Full Label");
            }
            if (GoldIcon != null)
            {
                GoldIcon.SetActive(false);
            }
            if (MoneyIcon != null)
            {
                MoneyIcon.SetActive(false);
            }
            return;
        }

        int CurLevel = Mathf.RoundToInt((level / (upgradeInfo.UpgradeCurrencys.Length - 1.0f)) * (upgradeInfo.UpgradeCurrencys.Length - 1));
        CurLevel = Mathf.Clamp(CurLevel, 0, upgradeInfo.UpgradeCurrencys.Length - 1);

        if (upgradeInfo.UpgradeCurrencys.Length != 0)
        {
            PlayerShipData.UpgradeCurrency UpCurrency = upgradeInfo.UpgradeCurrencys[CurLevel];
            if (UpradeButton != null)
            {
                UpradeButton.Text.text = UpCurrency.Currency.ToString();
            }
            if (GoldIcon != null)
            {
                GoldIcon.SetActive(UpCurrency.CurrencyType == CurrencyType.HardCurrency);
            }
            if (MoneyIcon != null)
            {
                MoneyIcon.SetActive(UpCurrency.CurrencyType == CurrencyType.SoftCurrency);
            }
        }
    }

    /// <summary>
    /// Bars below level are shown in UnlockedColor. When active, the bar at index level is also
    /// shown in LockedColor and only the text at that index is visible; when inactive, all texts
    /// are hidden. Example: at level 2 with five bars and active, bars 0 and 1 are unlocked, bar 2
    /// is locked, and bars 3 and 4 are hidden.
    /// </summary>
    public void SetUILevel(int level, bool active)
    {
        for (int i = 0; i < UpgradeBarImages.Length; i++)
        {
            if (active)
            {
                UpgradeBarImages[i].gameObject.SetActive(i <= level);
                UpgradeBarImages[i].color = (i == level ? LockedColor : UnlockedColor);
            }
            else
            {
                UpgradeBarImages[i].gameObject.SetActive(i < level);
                UpgradeBarImages[i].color = UnlockedColor;
            }
        }

        for (int j = 0; j < UpgradeText.Length; j++)
        {
            if (active)
            {
                UpgradeText[j].gameObject.SetActive(j == level);
            }
            else
            {
                UpgradeText[j].gameObject.SetActive(false);
            }
        }
        if (UpradeButton != null)
        {
            // The button is disabled once level equals the number of bars, that is, when every bar
            // is filled.
            UpradeButton.Interactable = !(level == UpgradeBarImages.Length);
        }
    }
}
