using System.Collections.Generic;

/// <summary>
/// The mission's shared conditions, which objectives take by index (ConditionType.SubscribeToGlobal).
/// Begin builds them; each one starts when the first objective subscribes to it, is updated while
/// active, and stops at its first success or failure, so later objectives find it complete.
/// </summary>
public class GlobalMissionObjective
{
    public ObjectiveCondition[] objectiveConditions { get; protected set; }

    protected List<ObjectiveConditionData> _conditionData;

    public GlobalMissionObjective(List<ObjectiveConditionData> conditions)
    {
        _conditionData = conditions;
    }

    public void Begin()
    {
        objectiveConditions = new ObjectiveCondition[_conditionData.Count];
        for (int i = 0; i < _conditionData.Count; i++)
        {
            ObjectiveConditionData data = _conditionData[i];
            switch (data.ConditionType)
            {
                case ConditionType.DestroyTargets:
                    objectiveConditions[i] = new DestroyTargetsCondition(data.Destructibles, data.RequiredTargets, data.UseSeperateRequiredTargets, data.GroupRequiredTargets);
                    break;
                case ConditionType.ReachDestination:
                    objectiveConditions[i] = new ReachDestinationCondition(data.Destination);
                    break;
                case ConditionType.ProtectTargets:
                    objectiveConditions[i] = new ProtectTargetsCondition(data.Destructibles, data.RequiredTargets);
                    break;
                case ConditionType.TimeLimit:
                    objectiveConditions[i] = new TimeLimitCondition(data.TimeLimit, data.SuccessOnZero);
                    break;
                case ConditionType.EnableGameObjects:
                    objectiveConditions[i] = new EnableGameObjectsCondition(data.EnableGameObjects, data.ObjectiveDescriptionKey);
                    break;
            }

            // Subscribed before any objective's GlobalCondition, so the condition is already
            // complete when the objectives hear of it.
            if (objectiveConditions[i] != null)
            {
                objectiveConditions[i].GlobalConditionSuccess += objectiveConditions[i].Stop;
                objectiveConditions[i].GlobalConditionFail += objectiveConditions[i].Stop;
            }
        }
    }

    public void UpdateObjective()
    {
        for (int i = 0; i < objectiveConditions.Length; i++)
        {
            if (objectiveConditions[i] != null && objectiveConditions[i].Active)
            {
                objectiveConditions[i].UpdateCondition();
            }
        }
    }
}
