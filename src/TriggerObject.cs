/*
 * Turns the object's collider into a trigger and tracks what is inside it, raising events as
 * objects enter, leave or the volume becomes empty. Awake uses an existing collider or adds a
 * sphere collider. OnTriggerEnter records each collider along with the Health found in its
 * parents, and OnTriggerExit removes a matching record. Update prunes records whose object was
 * destroyed or whose Health is no longer alive. IsEmpty lets Update skip work and is set whenever
 * the list drains.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TriggerObject : MonoBehaviour
{

    public System.Action OnTriggerEnterEvent;
    public System.Action OnTriggerExitEvent;
    public System.Action OnTriggerEmptyEvent;

    public System.Action<Transform> OnTransformEnterEvent;
    public System.Action<Transform> OnTransformExitEvent;

    Collider trigger;
    /// <summary>
    /// One entry per enter call, so the same collider entering twice is stored twice.
    /// </summary>
    List<CollisionData> collisions = new List<CollisionData>(0);

    private enum TriggerType
    {
        SphereCollider,
        BoxCollider,
        OtherCollider
    }

    /// <summary>
    /// Cleared on every enter and set when the list drains in exit or Update; Update does nothing
    /// while it is true.
    /// </summary>
    public bool IsEmpty = true;
    TriggerType triggerType;

    class CollisionData {
        public readonly Transform Transform;
        public readonly Health Health;

        public CollisionData(Transform transform, Health health) {
            this.Transform = transform;
            this.Health = health;
        }
    }

    void Awake()
    {
        trigger = GetComponent<Collider>();

        // With no collider present, a sphere collider is added, so SetRadius works on the default
        // setup.
        if (trigger != null)
        {
            if (trigger is BoxCollider)
                triggerType = TriggerType.BoxCollider;
            else if (trigger is SphereCollider)
                triggerType = TriggerType.SphereCollider;
            else
                triggerType = TriggerType.OtherCollider;
        }
        else
        {
            trigger = gameObject.AddComponent<SphereCollider>();
            triggerType = TriggerType.SphereCollider;
        }

        // Trigger enter and exit messages need a trigger collider, so a found collider is switched
        // to trigger mode as well.
        trigger.isTrigger = true;
    }

    public void SetLayer(int triggerLayer)
    {
        gameObject.layer = triggerLayer;
    }

    public void SetRadius(float radius)
    {
        if (triggerType != TriggerType.SphereCollider)
        {
            Debug.LogError("Attempting to modify radius of a collider that is not of type SphereCollider");
        }

        (trigger as SphereCollider).radius = radius;
    }

    void OnTriggerEnter(Collider col)
    {
        // Health is null when no parent has one; such entries leave only on exit or when their
        // transform is destroyed.
        collisions.Add(new CollisionData(col.transform, col.gameObject.GetComponentInParent<Health>()));
        IsEmpty = false;

        if (OnTriggerEnterEvent != null)
            OnTriggerEnterEvent();

        // Transform listeners receive the hierarchy root, not the collider's own transform.
        if (OnTransformEnterEvent != null)
            OnTransformEnterEvent(col.transform.root);
    }

    void OnTriggerExit(Collider col)
    {
        for (int i = 0; i < collisions.Count; i++)
        {
            // Only the first matching entry is removed; the exit event fires even if no entry
            // matched. An entry whose object was destroyed compares unequal, and is left to Update.
            if (col.transform == collisions[i].Transform)
            {
                collisions.RemoveAt(i);
                break;
            }
        }

        if (OnTriggerExitEvent != null)
            OnTriggerExitEvent();

        if (OnTransformExitEvent != null)
            OnTransformExitEvent(col.transform.root);

        // Empty is reported only when the list drains, so several colliders of one object raise it
        // once, after the last one leaves.
        if (collisions.Count == 0)
        {
            IsEmpty = true;
            if (OnTriggerEmptyEvent != null)
                OnTriggerEmptyEvent();
        }
    }

    void Update()
    {
        if (IsEmpty)
            return;

        // Iterating backward keeps the indices of unvisited entries valid while removing.
        for (int i = collisions.Count - 1; i >= 0; i--)
        {
            if (collisions[i].Transform == null || (collisions[i].Health != null && !collisions[i].Health.IsAlive()))
            {
                collisions.RemoveAt(i);
                // Pruned entries raise only the plain exit event; transform exit listeners are not
                // called for them.
                if (OnTriggerExitEvent != null)
                    OnTriggerExitEvent();
            }
        }

        // Example: with two entries, one destroyed and one whose Health is dead, both are removed,
        // two exit events fire, then one empty event.
        if (collisions.Count == 0)
        {
            IsEmpty = true;
            if (OnTriggerEmptyEvent != null)
                OnTriggerEmptyEvent();
        }

    }

}
