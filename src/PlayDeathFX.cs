/*
 * Shows fire particle effects when the Health on the root object raises OnDeath, and hides them at
 * start and on ResetFX.
 */
using UnityEngine;

public class PlayDeathFX : MonoBehaviour
{
    public ParticleSystem[] fire;
    // Use this for initialization
    void Start()
    {
        Health health = this.transform.root.GetComponent<Health>();
        if (health != null)
        {
            // The handler is subscribed in Start and removed only in OnDestroy, so it stays
            // subscribed while the object is disabled.
            health.OnDeath += PlayDeathFX_onDeath;
        }
        for (int i = 0; i < fire.Length; i++)
        {
            fire[i].gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        Health health = this.transform.root.GetComponent<Health>();
        if (health != null)
        {
            health.OnDeath -= PlayDeathFX_onDeath;
        }
    }

    public void ResetFX()
    {
        for (int i = 0; i < fire.Length; i++)
        {
            fire[i].gameObject.SetActive(false);
            // Deactivating and stopping each system lets a later death show them again.
            fire[i].Stop();
        }
    }

    void PlayDeathFX_onDeath()
    {
        for (int i = 0; i < fire.Length; i++)
        {
            fire[i].gameObject.SetActive(true);
            fire[i].Play();
        }
    }
}
