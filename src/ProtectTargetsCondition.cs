/*
 * Tracks mission targets that must survive. It fails when fewer than requiredAliveTargets remain
 * alive and succeeds when at least that many convoy targets reach their destination. The
 * constructor flattens every group's items into targets and subscribes to convoy arrivals. Begin
 * adds the ally and enemy kill listeners and fails at once if too few are already alive. Each
 * counted kill updates the HUD through ConditionChanged, and GetPrefixes and GetSuffix supply the
 * single HUD line.
 */
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;

public class ProtectTargetsCondition : ObjectiveCondition
{
	protected Transform[] targets;
	public readonly uint requiredAliveTargets;
	public uint aliveTargets { get; protected set; }
	uint destinationReachedTargets=0;
	public uint DestinationReachedTargets{get{return this.destinationReachedTargets;}}
	public readonly MissionDestructibles[] destructibles;
	int groupAmount;

	public ProtectTargetsCondition(MissionDestructibles[] _destructibles, uint _requiredTargets)
	{
		this.requiredAliveTargets = _requiredTargets;
		List<Transform> trans = new List<Transform>();
		uint destroyedItems = 0;
		for (int i = 0; i < _destructibles.Length; i++) {
			destroyedItems += _destructibles[i].DestroyedItems;
			for (int j = 0; j < _destructibles[i].DestructibleItems.Length; j++) {
				trans.Add (_destructibles[i].DestructibleItems[j]);
			}
			if (_destructibles[i] is ConvoyObjective)
			{
				(_destructibles[i] as ConvoyObjective).TargetsReachedDestinationChanged += TargetsReachedDestination;
			}
		}
		targets = trans.ToArray();
		// Items destroyed before this point are deducted. Groups of 3 and 4 items with 2 already
		// destroyed give 5 alive.
		aliveTargets = (uint)(this.targets.Length) -  destroyedItems;
		this .destructibles = _destructibles;
        groupAmount = _destructibles.Length;
	}

    public override void Begin()
    {
        EventManager.OnAllyKilled += OnTargetKilled;
        EventManager.OnEnemyKilled += OnTargetKilled;
        base.Begin();
        // Covers targets lost before Begin, such as destroyed items counted in the constructor.
        if (this.aliveTargets < this.requiredAliveTargets)
        { 
            TargetsDestroyed();
        }
    }

    /// <summary>
    /// Also leaves the convoys' arrivals, so a stopped condition reports nothing more.
    /// </summary>
    public override void Stop()
    {
        EventManager.OnAllyKilled -= OnTargetKilled;
        EventManager.OnEnemyKilled -= OnTargetKilled;
        for (int i = 0; i < destructibles.Length; i++)
        {
            if (destructibles[i] is ConvoyObjective)
            {
                (destructibles[i] as ConvoyObjective).TargetsReachedDestinationChanged -= TargetsReachedDestination;
            }
        }
        base.Stop();
    }

	private void TargetsReachedDestination (Transform target)
	{
		// Arrivals of transforms that are not among this condition's targets are ignored.
		if(targets.FirstOrDefault(x=>x == target)== null)
			return;
		this.destinationReachedTargets++;
		// Success fires on every arrival that leaves the count at or above the requirement. With 2
		// required, the second arrival and each later one fire it.
		if(this.destinationReachedTargets >= requiredAliveTargets)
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
	/// Both the ally and the enemy kill events lead here, so any killed transform that is a target
	/// counts.
	/// </summary>
	private void OnTargetKilled (Transform targetTransform)
	{
		

		if (!_active)
		{
			return;
		}
		for (int i = 0; i < targets.Length; i++)
		{
			if (targets[i] != null && targets[i].transform == targetTransform)
			{
				--aliveTargets;
				ConditionChanged();
				// Failure is raised on each kill that leaves the count below the requirement. With
				// 3 required, a kill that drops 3 alive to 2 fails.
				if (aliveTargets < requiredAliveTargets)
				{
					TargetsDestroyed();
				}
			}
		}

		
	}

	private void TargetsDestroyed()
	{
        EventManager.OnAllyKilled -= OnTargetKilled;
        // Global fail listeners run before this condition's own.
        if (GlobalConditionFail != null)
        {
            GlobalConditionFail();
        }
        if (ConditionFail != null)
        {
            ConditionFail();
        }
	}

    /// <summary>
    /// One HUD line, matching the one prefix and one suffix.
    /// </summary>
    public override int GetConditionAmount()
    {
        return 1;
    }

    public override List<string> GetPrefixes()
    {
         // Only the first group names the line, using its localised ID, else its description, else
         // a default key. The first two get a trailing space before the suffix.
         List<string> prefixes = new List<string>();
         string convoyDesc = string.Empty;
         //First check LOccalisedID
         if(!string.IsNullOrEmpty(this.destructibles[0].LocalisedID))
         {
            convoyDesc = ScriptLocalization.Get(this.destructibles[0].LocalisedID) + " ";
         }
         //If not check descriptions
         if(!string.IsNullOrEmpty(this.destructibles[0].Description) && string.IsNullOrEmpty(convoyDesc))
         {
            convoyDesc= this.destructibles[0].Description +" ";
         }
         //Default protect targets;
         if(string.IsNullOrEmpty(convoyDesc))
         {          
            convoyDesc = ScriptLocalization.Get("Objectives/Protect Targets Objective");
         }
         prefixes.Add(convoyDesc);
         return prefixes;
    }

    public override List<string> GetSuffix()
    {
        List<string> suffix  = new List<string>();
        // The color is orange while below the requirement and green otherwise. The count is
        // capped, so 5 alive of 3 required shows 3/3.
        string color = this.aliveTargets < requiredAliveTargets ? "<color=orange>" : "<color=green>";
        suffix.Add(color+Mathf.Min(this.aliveTargets,requiredAliveTargets)+"/"+requiredAliveTargets+"</color>");
        return suffix;
    }
}
