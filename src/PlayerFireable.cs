using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using WelbeVel;
using WelbeVel.UI;

/// <summary>
/// The player's guns: a press of the HUD's Fire button fires them at what the ship's Targetting
/// aims at, and every salvo shakes the camera through EventManager.GunsFired. It also serves
/// the special power buttons: a click uses the power from the account's stock, when there is
/// enough, and reports it through EventManager.SpecialUsed.
/// </summary>
public class PlayerFireable : Fireable
{
    public float ShakeIntensity = 1f;

    private Targetting _targetting;

    private void Awake()
    {
        _targetting = GetComponent<Targetting>();
    }

    private void OnEnable()
    {
        EventManager.OnSpecialClick += EventManager_OnSpecialClick;
    }

    private void OnDisable()
    {
        EventManager.OnSpecialClick -= EventManager_OnSpecialClick;
    }

    private void Update()
    {
        if (CrossPlatformInputManager.GetButtonDown(ButtonInputs.Fire.ToString()))
        {
            OnFireCommand(_targetting.AimPoint(), _targetting.Target(), true);
        }
    }

    protected override void OnFired(int shells)
    {
        EventManager.GunsFired(ShakeIntensity);
    }

    /// <summary>
    /// Flamethrower and Torpedo share one stock (the buttons show their sum), so a Flamethrower
    /// with too few of its own is taken from the Torpedoes.
    /// </summary>
    private void EventManager_OnSpecialClick(SpecialType type, int amount)
    {
        var amounts = Singleton<Account>.Instance.SpecialPowerAmounts;
        SpecialType stock = type == SpecialType.Flamethrower && amounts[type] < amount ? SpecialType.Torpedo : type;
        if (amounts[stock] < amount)
        {
            return;
        }
        amounts[stock] -= amount;
        Singleton<Account>.Instance.AccountChanged();
        EventManager.SpecialUsed(type, amount);
    }
}
