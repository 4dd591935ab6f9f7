/*
 * Holds one mission objective's serialized condition list and turns it into live conditions when
 * Begin runs. Begin builds one ObjectiveCondition per data entry, scales destroy counts by
 * difficulty and links global conditions through the passed GlobalMissionObjective. It then
 * subscribes to each condition's success and fail events, starts it, and announces the new
 * objective through MissionEvents. UpdateObjective ticks the conditions once any has started. The
 * first condition to succeed or fail ends the whole objective: every condition is unsubscribed and
 * stopped, and ObjectiveSuccess or ObjectiveFail is raised.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MissionObjective
{
    public string ObjectiveDescription;
    [SerializeField]
    public List<ObjectiveConditionData> ObjectiveConditionData;

    /// <summary>
    /// Raised when any one condition succeeds or fails; a null handler is skipped.
    /// </summary>
    public System.Action ObjectiveSuccess;
    public System.Action ObjectiveFail;

    public ObjectiveCondition[] objectiveConditions { get; protected set; }

    /// <summary>
    /// Set by Begin once a condition starts; UpdateObjective does nothing while it is false.
    /// </summary>
    protected bool active = false;

    /// <summary>
    /// Counts the completed conditions; null slots are skipped. It throws before Begin, because
    /// the array is only created in Begin.
    /// </summary>
    public int ObjectiveConditionCompleteCount()
    {
        int count = 0;

        foreach (ObjectiveCondition objectiveCondition in objectiveConditions)
        {
            if (objectiveCondition != null && objectiveCondition.Complete)
            {
                ++count;
            }
        }

        return count;
    }


    public void Begin( ref GlobalMissionObjective globalObjective )
    {
        // Matches the data list's length; an entry whose type has no case stays null and is
        // skipped in every loop.
        objectiveConditions = new ObjectiveCondition[ObjectiveConditionData.Count];
        // Difficulty d gives 1 + 0.25·d, e.g. 1.5 on difficulty 2. Only DestroyTargets uses it,
        // and the uint cast truncates, so 5 targets on difficulty 1 need (uint)6.25 = 6.
        float dificultyModifier = 1.0f;
        if (WelbeVel.Singleton<LoadInScenes>.Instance != null && WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty > 0)
        {
            dificultyModifier += 0.25f * WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty;
        }
        //Subscribe to all modular objective conditions
        for (int i = 0; i < ObjectiveConditionData.Count; i++)
        {
            bool alreadyComplete = false;
            switch (ObjectiveConditionData[i].ConditionType)
            {
                case ConditionType.DestroyTargets:
                    objectiveConditions[i] = new DestroyTargetsCondition(ObjectiveConditionData[i].Destructibles,
                            (uint)(ObjectiveConditionData[i].RequiredTargets * dificultyModifier),
                            ObjectiveConditionData[i].UseSeperateRequiredTargets,
                            ObjectiveConditionData[i].GroupRequiredTargets);
                    break;
                case ConditionType.ReachDestination:
                    UnityEngine.Debug.Log("ReachDestination");
                    objectiveConditions[i] = new ReachDestinationCondition(ObjectiveConditionData[i].Destination);
                    break;
                case ConditionType.ProtectTargets:
                    objectiveConditions[i] = new ProtectTargetsCondition(ObjectiveConditionData[i].Destructibles,
                            ObjectiveConditionData[i].RequiredTargets);
                    break;
                case ConditionType.TimeLimit:
                    objectiveConditions[i] = new TimeLimitCondition(ObjectiveConditionData[i].TimeLimit,
                            ObjectiveConditionData[i].SuccessOnZero);
                    break;
                case ConditionType.EnableGameObjects:
                    objectiveConditions[i] = new EnableGameObjectsCondition(ObjectiveConditionData[i].EnableGameObjects,
                            ObjectiveConditionData[i].ObjectiveDescriptionKey);
                    break;                
                case ConditionType.SubscribeToGlobal:
                    // A global condition is shared: it is started only if not yet active, and its
                    // completion is read before it is wrapped. A negative index throws.
                    int globalIndex = ObjectiveConditionData[i].GlobalIndex;
                    if (globalIndex >= 0)
                    {
                        alreadyComplete = globalObjective.objectiveConditions[globalIndex].Complete;

                        if (!globalObjective.objectiveConditions[globalIndex].Active)
                        {
                            globalObjective.objectiveConditions[globalIndex].Begin();
                        }

                        objectiveConditions[i] = new GlobalCondition(globalObjective.objectiveConditions[globalIndex]);
                    }
                    else
                    {
                        throw new Exception("No Global Objective Condition selected!");
                    }
                    break;
            }

            if(objectiveConditions[i] != null)
            {
                objectiveConditions[i].ConditionSuccess += OnConditionSuccess;
                objectiveConditions[i].ConditionFail += OnConditionFail;
                objectiveConditions[i].Begin();
                active = true;

                // This runs after subscribing, so an already-complete global condition ends this
                // objective as a success right away, and the conditions after it are not started.
                if (alreadyComplete)
                {
                    objectiveConditions[i].ConditionSuccess();
                    break;
                }
            }            
        }

        // Raised after setup, or after an early success has stopped the loop, in which case
        // ObjectiveSuccess has already fired.
        MissionEvents.NewObjectiveBegin();
    }

    public void UpdateObjective()
    {
        if (!active)
        {
            return;
        }

        for (int i = 0; i < objectiveConditions.Length; i++)
        {
            if (objectiveConditions[i] != null)
            {
                objectiveConditions[i].UpdateCondition();
            }
        }
    }

    /// <summary>
    /// Unsubscribes before Stop so any event a stopping condition raises no longer reaches this
    /// objective; the loop bound is the data count, which equals the array length made in Begin.
    /// </summary>
    protected void OnConditionSuccess()
    {
        for (int i = 0; i < ObjectiveConditionData.Count; i++)
        {
            if (objectiveConditions[i] != null)
            {
                objectiveConditions[i].ConditionSuccess -= OnConditionSuccess;
                objectiveConditions[i].ConditionFail -= OnConditionFail;
                objectiveConditions[i].Stop();
            }
        }

        if (ObjectiveSuccess != null)
        {
            ObjectiveSuccess();
        }
    }

    /// <summary>
    /// Mirror of OnConditionSuccess for failure, ending the objective on the first failing
    /// condition.
    /// </summary>
    protected void OnConditionFail()
    {
        for (int i = 0; i < ObjectiveConditionData.Count; i++)
        {
            if (objectiveConditions[i] != null)
            {
                objectiveConditions[i].ConditionSuccess -= OnConditionSuccess;
                objectiveConditions[i].ConditionFail -= OnConditionFail;
                objectiveConditions[i].Stop();
            }
        }

        if (ObjectiveFail != null)
        {
            ObjectiveFail();
        }
    }
}
