/*
 * Extends a mission objective by listening to the first TriggerObject on this object or its
 * children, and reports each transform that enters it through TargetsReachedDestinationChanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ConvoyObjective : MissionDestructibles
{
	private List<Transform> completedTargets = new List<Transform>();

	private TriggerObject waypoint;

	public Action<Transform> TargetsReachedDestinationChanged;

	protected override void OnEnable()
	{
		base.OnEnable();
		waypoint = GetComponentInChildren<TriggerObject>();
		if (waypoint != null)
		{
			waypoint.OnTransformEnterEvent += TriggerEnterEvent;
		}
	}

	private void TriggerEnterEvent(Transform item)
	{
		// The list ensures each transform is reported once, however often it re-enters the
		// trigger.
		if (!completedTargets.Contains(item))
		{
			completedTargets.Add(item);
			if (TargetsReachedDestinationChanged != null)
			{
				TargetsReachedDestinationChanged(item);
			}
		}
	}
}
