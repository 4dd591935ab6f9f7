using System.Collections.Generic;
using I2.Loc;

/// <summary>
/// Succeeds when enough targets of its groups are destroyed: the total over all groups reaches
/// requiredTargets, or with useSeperateRequiredTargets every group reaches its own count. Counts
/// are read from the groups' tallies, so targets destroyed before the objective began count too.
/// </summary>
public class DestroyTargetsCondition : ObjectiveCondition
{
    public readonly MissionDestructibles[] destructibles;
    public readonly uint requiredTargets;
    public readonly bool useSeperateRequiredTargets;
    public readonly uint[] groupRequiredTargets;

    public uint destroyedTargets { get; protected set; }
    public uint[] groupDestroyedTargets { get; protected set; }

    public DestroyTargetsCondition(MissionDestructibles[] _destructibles, uint _requiredTargets, bool _useSeperateRequiredTargets, uint[] _groupRequiredTargets)
    {
        destructibles = _destructibles;
        requiredTargets = _requiredTargets;
        useSeperateRequiredTargets = _useSeperateRequiredTargets;
        groupRequiredTargets = _groupRequiredTargets;
        groupDestroyedTargets = new uint[_destructibles.Length];
    }

    public override void Begin()
    {
        base.Begin();
        CountTargets();
    }

    public override void UpdateCondition()
    {
        if (_active && CountTargets())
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

    /// <summary>
    /// Refreshes the counts, reports a change to the HUD, and tells whether enough are destroyed.
    /// </summary>
    bool CountTargets()
    {
        uint total = 0;
        bool groupsDone = true;
        for (int i = 0; i < destructibles.Length; i++)
        {
            groupDestroyedTargets[i] = destructibles[i].DestroyedItems;
            total += groupDestroyedTargets[i];
            groupsDone &= !useSeperateRequiredTargets || groupDestroyedTargets[i] >= GroupRequiredTargets(i);
        }

        if (total != destroyedTargets)
        {
            destroyedTargets = total;
            ConditionChanged();
        }

        return useSeperateRequiredTargets ? groupsDone : destroyedTargets >= requiredTargets;
    }

    /// <summary>
    /// A group past the end of groupRequiredTargets needs requiredTargets.
    /// </summary>
    uint GroupRequiredTargets(int group)
    {
        return group < groupRequiredTargets.Length ? groupRequiredTargets[group] : requiredTargets;
    }

    /// <summary>
    /// One HUD line per group.
    /// </summary>
    public override int GetConditionAmount()
    {
        return destructibles.Length;
    }

    /// <summary>
    /// Label order: localised ID first, then description, then a default localised text.
    /// </summary>
    public override List<string> GetPrefixes()
    {
        List<string> prefixes = new List<string>();
        for (int i = 0; i < destructibles.Length; i++)
        {
            if (!string.IsNullOrEmpty(destructibles[i].LocalisedID))
            {
                prefixes.Add(ScriptLocalization.Get(destructibles[i].LocalisedID) + " ");
            }
            else if (!string.IsNullOrEmpty(destructibles[i].Description))
            {
                prefixes.Add(destructibles[i].Description + " ");
            }
            else
            {
                prefixes.Add(ScriptLocalization.Get("Objectives/Destroy Targets Objective"));
            }
        }
        return prefixes;
    }

    /// <summary>
    /// Destroyed over required, capped at required: with separate counts each group shows its own,
    /// otherwise every line shows the total.
    /// </summary>
    public override List<string> GetSuffix()
    {
        List<string> suffix = new List<string>();
        for (int i = 0; i < destructibles.Length; i++)
        {
            uint required = useSeperateRequiredTargets ? GroupRequiredTargets(i) : requiredTargets;
            uint destroyed = useSeperateRequiredTargets ? groupDestroyedTargets[i] : destroyedTargets;
            string color = destroyed < required ? "<color=orange>" : "<color=green>";
            suffix.Add(color + System.Math.Min(destroyed, required) + "/" + required + "</color>");
        }
        return suffix;
    }
}
