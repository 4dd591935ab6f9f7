using UnityEngine;

/// <summary>
/// A group of mission targets. It counts its items as their Health reports death, so the
/// conditions that use the group read DestroyedItems.
/// </summary>
public class MissionDestructibles : MonoBehaviour
{
    public string Description;
    public string LocalisedID;
    public Transform[] DestructibleItems;

    public uint DestroyedItems { get; protected set; }

    protected virtual void OnEnable()
    {
        for (int i = 0; i < DestructibleItems.Length; i++)
        {
            Health health = DestructibleItems[i].GetComponent<Health>();
            if (health)
            {
                health.OnDeath += OnItemDeath;
            }
        }
    }

    protected virtual void OnDisable()
    {
        for (int i = 0; i < DestructibleItems.Length; i++)
        {
            // A target destroyed with its GameObject is skipped.
            if (DestructibleItems[i] == null)
            {
                continue;
            }

            Health health = DestructibleItems[i].GetComponent<Health>();
            if (health)
            {
                health.OnDeath -= OnItemDeath;
            }
        }
    }

    void OnItemDeath()
    {
        DestroyedItems++;
    }
}
