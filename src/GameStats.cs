using UnityEngine;
using WelbeVel;

/// <summary>
/// Tallies of the running mission or endless run, counted from the game's events: the reward of
/// the enemies destroyed, the cash and gold picked up, and the cost of repairing the player's
/// damage. Each mission and endless run starts them from zero, as its player registers.
/// </summary>
public class GameStats : Singleton<GameStats>
{
    public int RewardPerKill = 10;
    public float RepairCostPerHealth = 1;

    public int UnitsDestroyed { get; protected set; }
    public float TotalPickedUpCash { get; protected set; }
    public float TotalPickedUpGold { get; protected set; }

    /// <summary>
    /// The health the registered player is missing, priced per point: 40 lost at 2 costs 80.
    /// </summary>
    public int DamageCost
    {
        get
        {
            if (!_player)
            {
                return 0;
            }
            return Mathf.RoundToInt((_player.MaxHealth - _player.CurrentHealth) * RepairCostPerHealth);
        }
    }

    protected Health _player;

    void OnEnable()
    {
        EventManager.OnEnemyKilled += EventManager_OnEnemyKilled;
        EventManager.OnPickup += EventManager_OnPickup;
        EventManager.OnRegisterPlayer += EventManager_OnRegisterPlayer;
        MissionEvents.OnMissionBegin += MissionEvents_OnMissionBegin;
    }

    void OnDisable()
    {
        EventManager.OnEnemyKilled -= EventManager_OnEnemyKilled;
        EventManager.OnPickup -= EventManager_OnPickup;
        EventManager.OnRegisterPlayer -= EventManager_OnRegisterPlayer;
        MissionEvents.OnMissionBegin -= MissionEvents_OnMissionBegin;
    }

    void EventManager_OnEnemyKilled(Transform item)
    {
        UnitsDestroyed += RewardPerKill;
    }

    void EventManager_OnPickup(PickupType type, float amount)
    {
        if (type == PickupType.Cash)
        {
            TotalPickedUpCash += amount;
        }
        else if (type == PickupType.Gold)
        {
            TotalPickedUpGold += amount;
        }
    }

    void EventManager_OnRegisterPlayer(Transform item)
    {
        _player = item.GetComponent<Health>();
        MissionEvents_OnMissionBegin();
    }

    /// <summary>
    /// The player stays registered: it may register before the mission begins.
    /// </summary>
    void MissionEvents_OnMissionBegin()
    {
        UnitsDestroyed = 0;
        TotalPickedUpCash = 0;
        TotalPickedUpGold = 0;
    }
}
