using System;
using UnityEngine;

/// <summary>
/// Hit points of a unit or prop: damage lowers them, and reaching zero raises OnDeath once.
/// </summary>
public class Health : MonoBehaviour
{
    public float MaxHealth = 100;

    /// <summary>
    /// The transform of the ship whose shell hit last.
    /// </summary>
    [HideInInspector]
    public Transform lastAttacker;

    public event Action OnDeath;

    protected float _currentHealth;

    public float CurrentHealth
    {
        get { return _currentHealth; }
    }

    protected virtual void Start()
    {
        ResetHealth();
    }

    public virtual void ResetHealth()
    {
        _currentHealth = MaxHealth;
    }

    public bool IsAlive()
    {
        return _currentHealth > 0;
    }

    /// <summary>
    /// Damage to a dead unit is ignored, so Death runs only once per life.
    /// </summary>
    public virtual void TakeDamage(float damage)
    {
        if (!IsAlive())
        {
            return;
        }

        _currentHealth = Mathf.Max(_currentHealth - damage, 0);

        if (_currentHealth <= 0)
        {
            Death();
        }
    }

    protected virtual void Death()
    {
        _currentHealth = 0;

        if (OnDeath != null)
        {
            OnDeath();
        }
    }
}
