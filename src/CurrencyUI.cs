/*
 * Keeps a text label showing the account's hard or soft currency, refreshing on every Account
 * change while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.UI;
using WelbeVel.Utility;

public class CurrencyUI : MonoBehaviour
{
	public CurrencyType Currency;

	public Text CurrencyText;

	protected void OnEnable()
	{
		Singleton<Account>.Instance.OnChanged += OnChanged;
		OnChanged();
	}

	protected void OnDisable()
	{
		Singleton<Account>.Instance.OnChanged -= OnChanged;
	}

	protected void OnChanged()
	{
		if (CurrencyText != null)
		{
			CurrencyText.text = GetCurrency(Currency);
		}
		// Each refresh also enables the MenuManager on the object named MenuCanvas, which must
		// exist in the scene or GameObject.Find returns null and this line throws.
		if (!GameObject.Find("MenuCanvas").GetComponent<MenuManager>().enabled)
		{
			GameObject.Find("MenuCanvas").GetComponent<MenuManager>().enabled = true;
		}
	}

	protected string GetCurrency(CurrencyType currency)
	{
		switch (currency)
		{
		case CurrencyType.HardCurrency:
			return Singleton<Account>.Instance.HardCurrency.ToString();
		case CurrencyType.SoftCurrency:
			return UtilityFunctions.ConvertToMoney(Singleton<Account>.Instance.SoftCurrency);
		default:
			return "0";
		}
	}
}
