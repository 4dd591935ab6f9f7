/*
 * Turns the destination's TriggerObject into an objective condition: Begin subscribes to its enter
 * event and Stop removes the handler, so entries are heard only between the two calls. Each
 * qualifying entry raises the global success event first and the condition's own event second.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

/// <summary>
/// Succeeds when the player (an object tagged "Player") enters the TriggerObject on the
/// destination.
/// </summary>
public class ReachDestinationCondition : ObjectiveCondition
{
    protected TriggerObject _trigger;

    public ReachDestinationCondition(Transform destination)
    {
        _trigger = destination.GetComponent<TriggerObject>();
    }

    public override void Begin()
    {
        base.Begin();
        _trigger.OnTransformEnterEvent += OnTransformEnter;
    }

    public override void Stop()
    {
        base.Stop();
        _trigger.OnTransformEnterEvent -= OnTransformEnter;
    }

    void OnTransformEnter(Transform item)
    {
        // Each entry while _active is set raises both events again, and the tag comparison is
        // exact and case-sensitive.
        if (_active && item.gameObject.tag == "Player")
        {
            if (GlobalConditionSuccess != null)
            {
                GlobalConditionSuccess();
            }
            if (ConditionSuccess != null)
            {
                ConditionSuccess();
            }
        }
    }

    public override List<string> GetPrefixes()
    {
        return new List<string> { ScriptLocalization.Get("Objectives/Reach Destination Objective") };
    }

    public override List<string> GetSuffix()
    {
        return new List<string> { string.Empty };
    }
}
