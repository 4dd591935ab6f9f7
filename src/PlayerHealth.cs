using UnityEngine;

/// <summary>
/// The player's ship's Health: its death is also reported as EventManager.PlayerKilled, and a
/// Repair special (also the endless emergency repair) restores it in full and puts out the death
/// fire.
/// </summary>
public class PlayerHealth : Health
{
    private void OnEnable()
    {
        EventManager.OnSpecialUsed += EventManager_OnSpecialUsed;
    }

    private void OnDisable()
    {
        EventManager.OnSpecialUsed -= EventManager_OnSpecialUsed;
    }

    private void EventManager_OnSpecialUsed(SpecialType type, int amount)
    {
        if (type == SpecialType.Repair)
        {
            ResetHealth();
        }
    }

    protected override void Death()
    {
        base.Death();
        EventManager.PlayerKilled();
    }

    public override void ResetHealth()
    {
        base.ResetHealth();
        foreach (PlayDeathFX fx in GetComponentsInChildren<PlayDeathFX>())
        {
            fx.ResetFX();
        }
    }

    /// <summary>
    /// Plays the ship's death (OnDeath: the fire effects, the behaviour trees told) once more
    /// without reporting another kill, for a death that has become final.
    /// </summary>
    public void PlayDeath()
    {
        base.Death();
    }
}
