/*
 * Shows the stock of one special power type in a text label and recolours the label when the count
 * is zero or less. The label refreshes whenever the account changes. A zero torpedo or
 * flamethrower count shows the two stocks added together, and a zero repair count can show the
 * last non-zero repair count instead.
 */
using UnityEngine.UI;
using UnityEngine;
using WelbeVel;

public class SpecialPowerNotification : MonoBehaviour
{

    public Text NotificationText;
    public SpecialType SpecialType;
    public Color NormalColor = Color.white;
    public Color EmptyColor = Color.red;

    int nums;
    int repairnums;
    private void OnEnable()
    {
        Account.Instance.OnChanged += OnChanged;
        // Refreshes at once, so the label is correct before the first account change arrives.
        OnChanged();
    }
    private void OnDisable()
    {
        Account.Instance.OnChanged -= OnChanged;
    }

    private void OnChanged()
    {
        if (NotificationText != null)
        {
            if (Account.Instance.SpecialPowerAmounts.ContainsKey(SpecialType))
            {
                var amount = Account.Instance.SpecialPowerAmounts[SpecialType];
                if (this.SpecialType == SpecialType.Flamethrower)
                {
                    nums = amount;
                }
                if (this.SpecialType == SpecialType.Repair && amount != 0)
                {
                    repairnums = amount;
                }
                if (amount == 0 && (this.SpecialType == SpecialType.Flamethrower || this.SpecialType == SpecialType.Torpedo))
                {
                    // Example: flamethrower 0 and torpedo 2 shows 2 in the normal colour.
                    amount = Account.Instance.SpecialPowerAmounts[SpecialType.Flamethrower] + Account.Instance.SpecialPowerAmounts[SpecialType.Torpedo];
                }
                if (amount == 0 && repairnums != 0 && this.SpecialType == SpecialType.Repair)
                {
                    amount = repairnums;
                }
                NotificationText.text = amount.ToString();
                NotificationText.color = amount <= 0 ? EmptyColor : NormalColor;
            }
            else
            {
                // A type missing from the account's dictionary shows as an empty stock.
                NotificationText.text = "0";
                NotificationText.color = EmptyColor;
            }
        }
    }
}
