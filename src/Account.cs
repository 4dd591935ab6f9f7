using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel;
using WelbeVel.Serialize;

/// <summary>
/// The player's account: currencies, special power stock, chosen ship and commander, owned
/// commanders and control settings, loaded from PlayerPrefs on Awake. Currencies, settings and
/// owned commanders are written to PlayerPrefs as they change; the ship index and the specials
/// only by the Save methods. Listeners refresh on OnChanged, raised by AccountChanged; setting a
/// currency does not raise it.
/// </summary>
public class Account : Singleton<Account>
{
    private int _softCurrency;
    private int _hardCurrency;
    private int _currentCommandorIndex;
    private ThrottleType _movementControls;
    private ControlType _rotateControls;
    private bool _autoAim;
    private bool _canShowAd;
    private List<int> _commandors = new List<int>();

    public event Action OnChanged;

    public Dictionary<SpecialType, int> SpecialPowerAmounts { get; private set; }

    public int CurrentShipIndex { get; set; }

    public int SoftCurrency
    {
        get { return _softCurrency; }
        set
        {
            _softCurrency = value;
            PlayerPrefs.SetInt("SoftCurrency", value);
        }
    }

    public int HardCurrency
    {
        get { return _hardCurrency; }
        set
        {
            _hardCurrency = value;
            PlayerPrefs.SetInt("HardCurrency", value);
        }
    }

    /// <summary>
    /// Choosing a commander is saved and shown at once.
    /// </summary>
    public int CurrentCommandorIndex
    {
        get { return _currentCommandorIndex; }
        set
        {
            _currentCommandorIndex = value;
            PlayerPrefs.SetInt("CurrentCommandorIndex", value);
            AccountChanged();
        }
    }

    public ThrottleType MovementControls
    {
        get { return _movementControls; }
        set
        {
            _movementControls = value;
            PlayerPrefs.SetInt("MovementControls", (int)value);
        }
    }

    public ControlType RotateControls
    {
        get { return _rotateControls; }
        set
        {
            _rotateControls = value;
            PlayerPrefs.SetInt("RotateControls", (int)value);
        }
    }

    public bool AutoAim
    {
        get { return _autoAim; }
        set
        {
            _autoAim = value;
            PlayerPrefs.SetInt("AutoAim", value ? 1 : 0);
        }
    }

    /// <summary>
    /// True until a purchase turns ads off.
    /// </summary>
    public bool CanShowAd
    {
        get { return _canShowAd; }
        set
        {
            _canShowAd = value;
            PlayerPrefs.SetInt("CanShowAd", value ? 1 : 0);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        _softCurrency = PlayerPrefs.GetInt("SoftCurrency", 0);
        _hardCurrency = PlayerPrefs.GetInt("HardCurrency", 0);
        _currentCommandorIndex = PlayerPrefs.GetInt("CurrentCommandorIndex", 0);
        _movementControls = (ThrottleType)PlayerPrefs.GetInt("MovementControls", 0);
        _rotateControls = (ControlType)PlayerPrefs.GetInt("RotateControls", 0);
        _autoAim = PlayerPrefs.GetInt("AutoAim", 0) == 1;
        _canShowAd = PlayerPrefs.GetInt("CanShowAd", 1) == 1;
        CurrentShipIndex = PlayerPrefs.GetInt("CurrentShipIndex", 0);
        _commandors = SerializeToString.XmlDeserializeFromString<List<int>>(PlayerPrefs.GetString("Commandors", string.Empty)) ?? new List<int>();
        // Every type has an entry, so callers can add to any of them.
        SpecialPowerAmounts = new Dictionary<SpecialType, int>();
        foreach (SpecialType type in Enum.GetValues(typeof(SpecialType)))
        {
            SpecialPowerAmounts[type] = PlayerPrefs.GetInt("Special_" + type, 0);
        }
    }

    public void AccountChanged()
    {
        if (OnChanged != null)
        {
            OnChanged();
        }
    }

    /// <summary>
    /// Takes amount from the balance of currencyType and notifies listeners; when the balance is
    /// short nothing is taken and false is returned.
    /// </summary>
    public bool PurchaseItem(int amount, CurrencyType currencyType)
    {
        if (currencyType == CurrencyType.HardCurrency)
        {
            if (HardCurrency < amount)
            {
                return false;
            }
            HardCurrency -= amount;
        }
        else
        {
            if (SoftCurrency < amount)
            {
                return false;
            }
            SoftCurrency -= amount;
        }
        AccountChanged();
        return true;
    }

    public bool ContainsCommandor(int index)
    {
        return _commandors.Contains(index);
    }

    public void UnlockCommandor(int index)
    {
        if (!_commandors.Contains(index))
        {
            _commandors.Add(index);
        }
        PlayerPrefs.SetString("Commandors", SerializeToString.XmlSerializeToString(_commandors));
        AccountChanged();
    }

    /// <summary>
    /// Writes what is not written as it changes: the ship index and the specials.
    /// </summary>
    public void Save()
    {
        SaveShipIndex();
        SaveSpecials();
    }

    public void SaveShipIndex()
    {
        PlayerPrefs.SetInt("CurrentShipIndex", CurrentShipIndex);
        PlayerPrefs.Save();
    }

    public void SaveSpecials()
    {
        foreach (KeyValuePair<SpecialType, int> special in SpecialPowerAmounts)
        {
            PlayerPrefs.SetInt("Special_" + special.Key, special.Value);
        }
        PlayerPrefs.Save();
    }
}
