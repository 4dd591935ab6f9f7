using UnityEngine;

/// <summary>
/// An enemy tank. On Start its health and its guns' damage are scaled by the difficulty modifier,
/// and its death is reported as an enemy kill (EventManager.EnemyKilled) and may drop a crate
/// where it died (EventManager.DropPickup). While alive it fires its loaded guns at the player
/// registered with EventManager.RegisterPlayer.
/// </summary>
public class EnemyTankAI : MonoBehaviour
{
    public TankType TankType;

    protected Health _health;
    protected Transform _player;

    void OnEnable()
    {
        EventManager.OnRegisterPlayer += EventManager_OnRegisterPlayer;
    }

    void OnDisable()
    {
        EventManager.OnRegisterPlayer -= EventManager_OnRegisterPlayer;
    }

    protected virtual void Start()
    {
        float modifier = GetDifficultyModifier();
        foreach (EnemyFireable gun in GetComponents<EnemyFireable>())
        {
            gun.damage *= modifier;
        }

        _health = GetComponent<Health>();
        _health.MaxHealth *= modifier;
        _health.ResetHealth();
        _health.OnDeath += OnDeath;

        // An enemy that comes after the player was registered (an endless wave) finds it in the
        // scene.
        Player player = FindObjectOfType<Player>();
        if (player)
        {
            _player = player.transform;
        }
    }

    void Update()
    {
        if (_player && _health.IsAlive())
        {
            foreach (EnemyFireable guns in GetComponents<EnemyFireable>())
            {
                guns.OnFireCommand(_player.position, _player, true);
            }
        }
    }

    /// <summary>
    /// The running mission's enemy stat multiplier, 1 when no mission answers.
    /// </summary>
    protected virtual float GetDifficultyModifier()
    {
        return EventManager.RequestDifficulty();
    }

    void EventManager_OnRegisterPlayer(Transform player)
    {
        _player = player;
    }

    void OnDeath()
    {
        EventManager.EnemyKilled(transform);
        EventManager.DropPickup(transform.position);
    }
}
