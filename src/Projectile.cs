/*
 * Handles a fired projectile's impact: damage to the Health it struck, optional splash damage,
 * effects and sound, a push on a Player rigidbody, then despawn. SetProjectile loads the damage,
 * attacker and callback. OnEnable starts a self-destruct timer, so a projectile that hits nothing
 * is still despawned. Effect spawning and despawning both go through EventManager, and every
 * collision ends in SelfDestruct.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using WelbeVel.Audio;
public class Projectile : MonoBehaviour 
{
    [Header("Projectile")]
    [ReadOnly]
    public float damage = 0;
    public float selfDestructTime = 10.0f;

    [Header("FX")]
    public GameObject HitFX;
    public GameObject DestroyFX;
    public Transform shipOrigin;

    [Header("Audio")]
    public AudioClip HitClip;
    public AudioClip DestroyClip;

    [Header("Damage Radius")]
    public bool UseDamageRadius = true;
    public float DamageRadius = 5;

    [Header("Physics")]
    public float AddExplosionForce;
    public float ExplosionRadius;
    

    protected System.Action<Vector3> onHitEnemyCallback;
    #region MonoBehaviour

    protected virtual void Awake () 
    {

    }

    /// <summary>
    /// Clears any timer left from an earlier enable before scheduling a new one, so a re-enabled
    /// projectile gets the full selfDestructTime.
    /// </summary>
    protected virtual void OnEnable()
    {
        CancelInvoke();
        Invoke("SelfDestruct", selfDestructTime);
    }

	public virtual void SetProjectile (Transform start, Vector3 target, float dam, bool useDamageRadius, Action<Vector3> callback = null)
	{
        damage = dam;
        // The root is stored, so Health.lastAttacker names the top-level object rather than the
        // child transform passed in.
        shipOrigin = start.root;
        UseDamageRadius = useDamageRadius;
        onHitEnemyCallback = callback;
	}

    protected virtual void OnCollisionEnter(Collision collision)
    {
        // COLLIDED EVENTS
        Health healthHitObj = collision.gameObject.GetComponent<Health>();
        if (healthHitObj == null)
        {
            healthHitObj = collision.transform.root.GetComponent<Health>();
        }
        if (healthHitObj == null)
        {
            healthHitObj = collision.transform.GetComponentInParent<Health>();
        }
        if (healthHitObj != null)
        {
            healthHitObj.TakeDamage(damage);
            healthHitObj.lastAttacker = shipOrigin;
            if (onHitEnemyCallback != null)
            {
                onHitEnemyCallback(collision.contacts[0].point);
            }

            if (HitFX != null)
            {
                
                PlayFX(HitFX);
                AudioManager.Instance.PlayOneShot(HitClip, 0.1f, SoundType.FX, 1f);
            }
        }

            // HIT COLLIDER
        else
            if (DestroyFX != null)
            {

                PlayFX(DestroyFX);
                AudioManager.Instance.PlayOneShot(DestroyClip, 0.5f, SoundType.FX, 1f);
            }
        // Only a Player-tagged rigidbody is pushed, from the first contact point, whether or not
        // it had Health.
        if (collision.rigidbody != null && collision.gameObject.tag == "Player")
        {
            collision.rigidbody.AddExplosionForce(AddExplosionForce, collision.contacts[0].point, ExplosionRadius);
        }
        if (UseDamageRadius)
        {
            // The direct target is passed so the splash skips it. If it was null, null seeds the
            // list, which no lookup matches because null results are skipped first.
            RadialDamage (healthHitObj);
        }
        SelfDestruct();
    }
    #endregion


    #region Methods
    /// <summary>
    /// Each Health takes damage at most once, however many of its colliders lie within
    /// DamageRadius. A ship with three colliders in range is damaged once.
    /// </summary>
    protected void RadialDamage (Health healthHitObj)
    {
        // Every layer is searched (~0 is the mask of all layers).
        Collider[] collidedobjects = Physics.OverlapSphere(this.transform.position, DamageRadius, ~0);
        List<Health> hits = new List<Health>();
        hits.Add(healthHitObj);
        foreach (Collider item in collidedobjects)
        {
                var health = item.transform.GetComponentInParent<Health>();
                if (health == null)
                    continue;
                if (hits.Contains(health))
                {
                    continue;
                }
                else
                {
                    health.TakeDamage(damage);
                    hits.Add(health);
                }
        }
    }

    protected virtual void PlayFX(GameObject fx)
    {
        EventManager.RequestSpawnProjectile(fx).transform.position = this.transform.position;
    }

    protected virtual void SelfDestruct()
    {
        // Cancels the timer so a pending call cannot despawn this object again after an early hit.
        CancelInvoke("SelfDestruct");
        EventManager.DespawnProjectile(this.transform.gameObject);
    }

    public void DoSelfDestruct()
    {
        SelfDestruct();
    }
    #endregion
}
