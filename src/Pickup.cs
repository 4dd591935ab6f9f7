/*
 * A collectible that reacts when a collider enters its trigger. It reports its type and value to
 * EventManager, credits a special power for special types, then flies its first child to the
 * collector and destroys itself. The pickedUp flag, reset by SetPickup, stops a second trigger
 * from counting again.
 */
using DG.Tweening;
using UnityEngine;
using WelbeVel;
using WelbeVel.Audio;

public class Pickup : MonoBehaviour
{
    public PickupType Type;
    SpecialType special;
    bool isSpecial = false;
  
    public AudioClip PickupSound;   
    
    public float Value;   

    private bool pickedUp;

    public void SetPickup(float value)
    {
        Value = value;
        pickedUp = false;
    }

    void OnTriggerEnter(Collider other)
    {
        if (!pickedUp)
        {
            // This runs before the event so that Value reaches EventManager already overridden:
            // specials report 1, Cash 200 and Gold 5, and only the remaining types keep
            // SetPickup's value.
            IsPickupSpecial();
            if (isSpecial)
            {
                Singleton<Account>.Instance.SpecialPowerAmounts[special] += 1;
                Singleton<Account>.Instance.AccountChanged();
            }
            EventManager.Pickup(Type, Value);
            pickedUp = true;
            // The target is the parent of the entering collider, so that collider must have a
            // parent.
            TweenToPosition(other.transform.parent.position);
            
        }
    }

    void TweenToPosition(Vector3 pos)
    {
        // Child 0 moves linearly over 0.35 seconds, and the sound plays and the object is
        // destroyed only when this tween completes.
        this.transform.GetChild(0).DOMove(pos, 0.35f, false).SetEase(Ease.Linear).OnComplete(CompleteTween);       
    }

    void CompleteTween()
    {
        if (PickupSound != null)
            Singleton<AudioManager>.Instance.PlayOneShot(PickupSound, 1, SoundType.FX, 1);
        Destroy(this.gameObject);
    }

    private void IsPickupSpecial()
    {
        isSpecial = false;
        switch (Type)
        {
            case PickupType.Airstrike:
                special = SpecialType.Airstrike;
                isSpecial = true;
                Value = 1;
                break;
            case PickupType.Repair:
                special = SpecialType.Repair;
                isSpecial = true;
                Value = 1;
                break;
            case PickupType.Torpedo:
                special = SpecialType.Torpedo;
                isSpecial = true;
                Value = 1;
                break;
            case PickupType.Flamethrower:
                special = SpecialType.Flamethrower;
                isSpecial = true;
                Value = 1;
                break;
            case PickupType.Cash:
                Value = 200;
                break;
            case PickupType.Gold:
                Value = 5;
                break;
            case PickupType.DamageIncrease:
            case PickupType.Speed:
            case PickupType.Missile:
                break;
            default:
                break;
        }
    }

    void OnSpecialAmountReceived(SpecialType type, int amount)
    {
        type = special;
        amount = 1;
    }
}
