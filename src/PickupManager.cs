/*
 * Spawns a random pickup at positions sent by EventManager's drop event. It first rolls whether
 * anything drops, then which type.
 */
using UnityEngine;
using WelbeVel;

public class PickupManager : MonoBehaviour
{
    PickupType pickup;

    void OnEnable()
    {
        EventManager.OnDropPickup += EventManager_OnDropPickup;
    }

    void OnDisable()
    {
        EventManager.OnDropPickup -= EventManager_OnDropPickup;
    }

    void EventManager_OnDropPickup(Vector3 position)
    {
        // Random.Range with ints excludes the maximum, so 24 of the 100 values from 0 to 99 pass.
        if (Random.Range(0, 100) <= 23)
        {
            SelectPickup();
            GameObject pickupGO = Instantiate(Singleton<Database>.Instance.GetPickup(pickup).Prefab, this.transform);
            // The pickup is instantiated under this object, then detached and moved to the drop
            // position.
            pickupGO.transform.parent = null;
            pickupGO.transform.position = position;
        }
        
    }
          
    void SelectPickup()
    {
        // This rolls 1 to 23. The ranges are Repair 1–3, Airstrike 4–6, Flamethrower 7–9, Gold
        // 10–12 and Cash 13–23; for example, a roll of 10 gives Gold.
        var pickupOdds = Random.Range(1, 24); //23 possibilities
        if (pickupOdds <= 3) // 3 / 23 = 13% rate
        {
            pickup = PickupType.Repair;            
            return;
        }
        if (pickupOdds <= 6) // 3 / 23 = 13% rate
        {
            pickup = PickupType.Airstrike;
            return;
        }
        if (pickupOdds <= 9) // 3 / 23 = 13% rate
        {
            pickup = PickupType.Flamethrower;
            return;
        }

        //Gold
        if (pickupOdds <= 12) 
        {
            pickup = PickupType.Gold;            
            return;
        }

        //Cash
        if (pickupOdds <= 23)
        {
            pickup = PickupType.Cash;            
        }
    }
}
