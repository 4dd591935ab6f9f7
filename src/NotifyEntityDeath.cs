using UnityEngine;
using BehaviorDesigner.Runtime;

/// <summary>
/// Subscribes to the Health death event on the same object and broadcasts the Event string to every
/// behavior tree the BehaviorManager knows about.
/// </summary>
public class NotifyEntityDeath : MonoBehaviour
{
    // Сработит когда запустится OnDeath у хелта(здоровья) танка
    public string Event = "OnPlayerDeath";// Название события(Event name)
    void OnEnable()
    {
        var health = GetComponent<Health>();//Проверка компонента Health на якнкретном объекте(танке)
        if (health != null)
        {
            health.OnDeath += Notify;
        }
    }

    /// <summary>
    /// Unsubscribing here keeps a disabled or pooled object from sending the event when its Health
    /// dies later.
    /// </summary>
    void OnDisable()
    {
        var health = GetComponent<Health>();//Проверка компонента Health на якнкретном объекте(танке)
        if (health != null)
        {
            health.OnDeath -= Notify;
        }
    }

    void Notify()
    {
        foreach (var behaviorTree in BehaviorManager.instance.BehaviorTrees)
        {
            behaviorTree.behavior.SendEvent(Event);
        }
    }
}
