/*
 * A wheel spin paid for with purchased spins, reusing DailySpin's wheel but keeping its spin count
 * under its own saved key. Purchases add to SpinCount. Finishing a spin grants the landed item's
 * reward, updates effects and callbacks, then saves.
 */
using UnityEngine;
using DG.Tweening;
using WelbeVel;
using WelbeVel.Analytics;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.SpinTheWheel;

public class PaidSpin : DailySpin
{
    protected override void OnEnable()
    {
        base.OnEnable();
        SpinEffect.SetActive(true);
    }
    
    protected override void OnDisable()
    {
        base.OnDisable();
    }

    /// <summary>
    /// The base save runs with false so its own spin count is not written; the purchased-spin count
    /// goes to the separate key instead, and Load mirrors this.
    /// </summary>
    public override void Save(bool doSaveSpin = true)
    {
        base.Save(false);
        SaveSpin();
    }

    public override void Load(bool doLoadSpin = true)
    {
        base.Load(false);
        LoadSpin();
    }

    public override void SaveSpin()
    {
        SecurePlayerPrefs.SetInt("SpinTheWheel_IAPSpins", _spinCount);
    }

    public override void LoadSpin()
    {
        _spinCount = SecurePlayerPrefs.GetInt("SpinTheWheel_IAPSpins", 0);
    }

    public override void SpinWheel()
    {
        // Do base logic
        SpinEffect.SetActive(true);
        base.SpinWheel();
    }

    protected override void OnSpinWheelComplete()
    {
        var wheelItem = WheelItems[CurrentItem];
        wheelItem.PlayWinningEffect();
         
        if (wheelItem.ItemName != "Treasure Chest")
        {
         
            wheelItem.GetReward();

             

        }
        else
        {
            // The chest reward waits 1.5 seconds, with SetUpdate(true) so the delay runs on
            // unscaled time; the item is looked up again by CurrentItem when the call fires.
            DOVirtual.DelayedCall(1.5f, () =>
            {
                WheelItems[CurrentItem].GetReward();
            }).SetUpdate(true);
        }

        if (TextShakeEffect != null)
        {
            TextShakeEffect.gameObject.SetActive(true);
            TextShakeEffect.SetTextValue(wheelItem.PopupMessage);
        }

        TweenWheelToMidPoint();
        ItemClaimed(CurrentItem);

        if (SpinWheelComplete != null)
            SpinWheelComplete();

        if (OnSpinComplete != null)
            OnSpinComplete(this);

        Save();

        SpinChanged();
    }

    /// <summary>
    /// Only 1, 3 and 5 map to store calls, so any other amount buys nothing. SpinCount grows only
    /// inside the SDK's callback; for example, BuyIAPSpinNum3's callback adds 3.
    /// </summary>
    public void BuySpins(int BuyAmount)
    {
        if(BuyAmount == 1)
        {
            SingleData<UnityCallSDK>.Instance.BuyIAPSpinNum1(()=> {
                                                                SpinCount += BuyAmount;
            });
        }

        if (BuyAmount == 3)
        {
            SingleData<UnityCallSDK>.Instance.BuyIAPSpinNum3(() => {
                                                                SpinCount += BuyAmount;
            });
        }

        if (BuyAmount == 5)
        {
            SingleData<UnityCallSDK>.Instance.BuyIAPSpinNum5(() => {
                                                                SpinCount += BuyAmount;
            });
        }
    }

     public void Purchase(string ProductName)
    {

    }

    public void OnPurchase(IAPProduct obj)
    {
        // This adds the fixed IAPspinBuyAmount whatever product obj is. obj only names the
        // analytics event, which is skipped in the editor.
        SpinCount += IAPspinBuyAmount;
        
        if (false == Application.isEditor)
        {
            AnalyticsManager.CreateEvent("IAP SpinPack", ": Purchased " + obj.ID);
        }

        Save();
    }

    public void OnPurchaseFailed(string PurchaseFailureReason)
    {
    }
    
}
