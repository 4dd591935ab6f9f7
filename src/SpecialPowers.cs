/*
 * Drives the special power buttons and their count labels from the account's stock. On each
 * account change it rewires the repair button (the first entry) and the flamethrower button (the
 * second entry). Outside scene indices 1 to 3, an empty stock routes the button to a rewarded ad
 * and shows an ad image. Otherwise the button raises EventManager.SpecialClicked with an amount of
 * 1. Ad callbacks add one to the stock, save, unpause and show a notice.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.UI;

public class SpecialPowers : MonoBehaviour
{
    [System.Serializable]
    public class Power
    {
        public SpecialType Type;
        public UIButton Button;
        public Text Label;
        public GameObject Infinity;

        [HideInInspector]
        public int Amount;
    }

    public UnityEngine.Color NormalColor = UnityEngine.Color.white;
    public UnityEngine.Color EmptyColor = UnityEngine.Color.red;
    public List<Power> Specials = new List<Power>();
    public GameObject RepairAdImage;
    public GameObject TorpedoAdImage;
    private void Start()
    {
        foreach (var spec in Specials)
        {
            // Turns on the infinity marker of the flamethrower entry only when the current ship's
            // ID is "UK_Crocodile".
            if (spec.Type == SpecialType.Flamethrower && Database.Instance.Tanks[Account.Instance.CurrentShipIndex].ID == "UK_Crocodile")
            {
                spec.Infinity.SetActive(true);
            }
        }
    }
    protected void OnEnable()
    {
        Account.Instance.OnChanged += OnChanged;
        // Refreshes immediately so the buttons and labels match the stock as soon as the panel is
        // enabled.
        OnChanged();
    }

    protected void OnDisable()
    {
        Account.Instance.OnChanged -= OnChanged;
    }

    private void Onclick(SpecialType type)
    {
        EventManager.SpecialClicked(type, 1);
    }

    private void OnSpecialAmountReceived(SpecialType type, int amount)
    {
        Debug.Log("Special recieved: " + type.ToString());
        var spec = Specials.Find((x) => { return x.Type == type; });
        if (spec != null)
        {
            spec.Amount = amount;
            spec.Label.text = amount.ToString();
            spec.Label.color = amount != 0 ? Color.white : Color.red;
            Account.Instance.AccountChanged();
        }
    }

    public void AdsRepair()
    {
        SingleData<UnityCallSDK>.Instance.Repair(AdsRepairCallBack);
    }

    public void AdsRepairCallBack()
    {
        Account.Instance.SpecialPowerAmounts[SpecialType.Repair] += 1;
        Account.Instance.AccountChanged();
        Account.Instance.Save();
        PlayerPrefsManager.isPause = false;
        // Setting the time scale back to 1 resumes gameplay together with the pause flag.
        Time.timeScale = 1f;
        DialogMgr.Instance.ShowText("获得修理道具*1");
    }

    public void AdsTorpedo()
    {
        SingleData<UnityCallSDK>.Instance.Torpedo(AdsTorpedoCallBack);
    }

    public void AdsTorpedoCallBack()
    {
        // The torpedo ad adds to the flamethrower stock, which the second button spends and whose
        // label includes torpedoes.
        Account.Instance.SpecialPowerAmounts[SpecialType.Flamethrower] += 1;
        Account.Instance.AccountChanged();
        Account.Instance.Save();
        PlayerPrefsManager.isPause = false;
        Time.timeScale = 1f;
        DialogMgr.Instance.ShowText("获得喷火器弹药*1");
    }

    private void OnChanged()
    {
        Debug.Log(PlayerPrefsManager.SelectSceneIndex);
        // Specials must hold repair at index 0 and flamethrower at index 1. In scenes 1, 2 and 3 a
        // stock of zero or less still keeps the normal click handler.
        if (PlayerPrefsManager.SelectSceneIndex != 1 && PlayerPrefsManager.SelectSceneIndex != 2 && PlayerPrefsManager.SelectSceneIndex != 3 && Account.Instance.SpecialPowerAmounts[SpecialType.Repair] <= 0)
        {
            RepairAdImage.SetActive(true);
            // Clearing the listeners first keeps repeated refreshes from stacking handlers, so one
            // tap fires one action.
            Specials[0].Button.onClick.RemoveAllListeners();
            Specials[0].Button.onClick.AddListener(AdsRepair);
            Debug.Log(Account.Instance.SpecialPowerAmounts[SpecialType.Repair]);
        }
        else
        {
            RepairAdImage.SetActive(false);
            Specials[0].Button.onClick.RemoveAllListeners();
            Specials[0].Button.onClick.AddListener(() =>
            {
                Onclick(SpecialType.Repair);
            });
            Debug.Log(Account.Instance.SpecialPowerAmounts[SpecialType.Repair]);

        }

        if (PlayerPrefsManager.SelectSceneIndex != 1 && PlayerPrefsManager.SelectSceneIndex != 2 && PlayerPrefsManager.SelectSceneIndex != 3 && Account.Instance.SpecialPowerAmounts[SpecialType.Flamethrower] <= 0)
        {
            TorpedoAdImage.SetActive(true);
            Specials[1].Button.onClick.RemoveAllListeners();
            Specials[1].Button.onClick.AddListener(AdsTorpedo);
        }
        else
        {
            TorpedoAdImage.SetActive(false);
            Specials[1].Button.onClick.RemoveAllListeners();
            Specials[1].Button.onClick.AddListener(() =>
            {
                Onclick(SpecialType.Flamethrower);
            });
        }

        foreach (var spec in Specials)
        {
            if (Account.Instance.SpecialPowerAmounts.ContainsKey(spec.Type))
            {
                var amount = Account.Instance.SpecialPowerAmounts[spec.Type];
                if (spec.Type == SpecialType.Flamethrower)
                {
                    // Example: flamethrower 1 and torpedo 3 shows 4.
                    amount = Account.Instance.SpecialPowerAmounts[SpecialType.Flamethrower] + Account.Instance.SpecialPowerAmounts[SpecialType.Torpedo];
                }
                spec.Label.text = amount.ToString();
                spec.Label.color = amount <= 0 ? EmptyColor : NormalColor;
            }
            else
            {
                spec.Label.text = "0";
                spec.Label.color = EmptyColor;
            }
        }
    }
}
