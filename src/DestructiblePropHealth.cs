/*
 * Swaps a prop between its intact and destroyed models when its health runs out, plays its child
 * particle effects and reports the kill; ResetHealth restores the intact model.
 */
using UnityEngine;

public class DestructiblePropHealth : Health
{
    public GameObject PropAlive;
    public GameObject PropDestroyed;

    private ParticleSystem[] destroyFX;

    protected override void Death()
    {
        base.Death();

        if (PropAlive != null)
        {
            PropAlive.SetActive(false);
        }

        if (PropDestroyed != null)
        {
            PropDestroyed.SetActive(true);
        }

        // destroyFX is filled only in ResetHealth, so that must have run before Death.
        for (int i = 0; i < destroyFX.Length; ++i)
        {
            destroyFX[i].Play();
        }

        EventManager.EnemyKilled(transform);
    }

    protected override void Start()
    {
        base.Start();
    }

    public override void ResetHealth()
    {
        base.ResetHealth();

        if (PropAlive != null)
        {
            PropAlive.SetActive(true);
        }

        if (PropDestroyed != null)
        {
            PropDestroyed.SetActive(false);
        }

        // Runs after PropDestroyed is deactivated, and the default overload skips inactive
        // children, so particle systems under PropDestroyed are left out.
        destroyFX = GetComponentsInChildren<ParticleSystem>();
    }
}
