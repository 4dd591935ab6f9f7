/*
 * Base for mission objective conditions, holding active and complete flags and reporting progress
 * to one registered callback. Begin sets the condition active, and Stop marks it complete and
 * inactive. Subclasses override UpdateCondition and call ConditionChanged, which passes the stored
 * index to the callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public abstract class ObjectiveCondition
{
	protected bool _active;
	protected bool _complete;

	public bool Active
	{
		get { return _active; }
	}

	public bool Complete
	{
		get { return _complete; }
	}

    public Action ConditionFail;
    public Action ConditionSuccess;
    public Action GlobalConditionSuccess;
    public Action GlobalConditionFail;
    public Action<int> OnConditionUpdated;

    private int conditionIndex;

	/// <summary>
	/// This clears the callback, so a callback set through SetConditionUpdatedCallback before Awake
	/// runs is lost.
	/// </summary>
	public virtual void Awake()
	{
        OnConditionUpdated = null;
    }

	public virtual void Begin()
	{
		_active = true;
	}

	public virtual void Stop()
	{
		_complete = true;
		_active = false;
	}

	public virtual void UpdateCondition()
	{
	}

    public virtual void SetConditionUpdatedCallback(Action<int> cb, int index)
    {
        conditionIndex = index;
        OnConditionUpdated = cb;
    }

    protected virtual void ConditionChanged()
    {
        if (OnConditionUpdated != null)
            OnConditionUpdated(conditionIndex);
    }

    /// <summary>
    /// By default a condition counts as one amount, and the prefix and suffix lists below are
    /// empty.
    /// </summary>
    public virtual int GetConditionAmount()
    {
        return 1;
    }

    public virtual List<string> GetPrefixes()
    {
        return new List<string>();
    }

    public virtual List<string> GetSuffix()
    {
        return new List<string>();
    }
}
