/*
 * Turns one commander card into a shop and selection control. Awake wires prices and click
 * handlers once. While the card is enabled, it follows Account.OnChanged to mark itself selected
 * when its index is the current commander. It counts as unlocked when the record isn't Locked or
 * the account owns it. A price click unlocks the commander only when Account.PurchaseItem reports
 * success.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.UI;
using WelbeVel.Utility;

public class CommanderUI : CommanderBase
{
	public Image Selected;

	[Space]
	public UIButton HardCurrencyButton;
	public UIButton SoftCurrencyButton;
	public UIButton SelectButton;

	private void Awake()
	{
		SetCommanderUI(base.CommanderData);
		if (HardCurrencyButton != null)
		{
			HardCurrencyButton.Text.text = base.CommanderData.HardCurrency.ToString();
			HardCurrencyButton.onClick.AddListener(delegate
			{
				PurchaseCommander(CurrencyType.HardCurrency);
			});
		}
		if (SoftCurrencyButton != null)
		{
			SoftCurrencyButton.Text.text = UtilityFunctions.ConvertToMoney(base.CommanderData.SoftCurrency).ToString();
			SoftCurrencyButton.onClick.AddListener(delegate
			{
				PurchaseCommander(CurrencyType.SoftCurrency);
			});
		}
		if (SelectButton != null)
		{
			SelectButton.onClick.AddListener(OnSelect);
		}
	}

	protected void OnEnable()
	{
		Singleton<Account>.Instance.OnChanged += OnAccountChanged;
		// Called once right away so the card is correct before the first account change arrives.
		OnAccountChanged();
	}

	protected void OnDisable()
	{
		Singleton<Account>.Instance.OnChanged -= OnAccountChanged;
	}

	protected void OnAccountChanged()
	{
		if (Selected != null)
		{
			Selected.gameObject.SetActive(Singleton<Account>.Instance.CurrentCommandorIndex == index);
		}
		if (base.CommanderData.Locked)
		{
			UnLocked(Singleton<Account>.Instance.ContainsCommandor(index), base.CommanderData);
		}
		else
		{
			UnLocked(true, base.CommanderData);
		}
	}

	protected override void UnLocked(bool value, CommanderDataObject commanderData)
	{
		base.UnLocked(value, commanderData);
		if (SelectButton != null)
		{
			SelectButton.Interactable = value;
		}
		if (HardCurrencyButton != null)
		{
			// Purchase buttons show only while the commander is locked and only for a nonzero
			// price, so a price of 0 in one currency hides that button entirely.
			HardCurrencyButton.gameObject.SetActive(!value && base.CommanderData.HardCurrency != 0);
		}
		if (SoftCurrencyButton != null)
		{
			SoftCurrencyButton.gameObject.SetActive(!value && base.CommanderData.SoftCurrency != 0);
		}
	}

	protected void OnSelect()
	{
		Singleton<Account>.Instance.CurrentCommandorIndex = index;
	}

	protected void PurchaseCommander(CurrencyType currencyType)
	{
		if (Singleton<Account>.Instance.PurchaseItem((currencyType == CurrencyType.SoftCurrency) ? base.CommanderData.SoftCurrency : base.CommanderData.HardCurrency, currencyType))
		{
			Singleton<Account>.Instance.UnlockCommandor(index);
		}
	}
}
