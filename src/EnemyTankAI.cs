using UnityEngine;

/// <summary>
/// An enemy tank. On Start its health and its guns' damage are scaled by the difficulty modifier,
/// and its death is reported as an enemy kill (EventManager.EnemyKilled) and may drop a crate
/// where it died (EventManager.DropPickup).
/// </summary>
public class EnemyTankAI : MonoBehaviour
{
    public TankType TankType;

    protected Health _health;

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
    }

    /// <summary>
    /// The running mission's enemy stat multiplier, 1 when no mission answers.
    /// </summary>
    protected virtual float GetDifficultyModifier()
    {
        return EventManager.RequestDifficulty();
    }

    void OnDeath()
    {
        EventManager.EnemyKilled(transform);
        EventManager.DropPickup(transform.position);
    }
}
