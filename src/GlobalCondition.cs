using System;
using System.Collections.Generic;

/// <summary>
/// An objective's view of a shared global condition: it passes the global condition's outcome and
/// HUD lines on to the objective, and stopping it leaves the global condition running.
/// </summary>
public class GlobalCondition : ObjectiveCondition
{
    protected readonly ObjectiveCondition _globalCondition;

    public GlobalCondition(ObjectiveCondition globalCondition)
    {
        _globalCondition = globalCondition;
    }

    public override void Begin()
    {
        base.Begin();
        _globalCondition.GlobalConditionSuccess += OnGlobalConditionSuccess;
        _globalCondition.GlobalConditionFail += OnGlobalConditionFail;
    }

    public override void Stop()
    {
        base.Stop();
        _globalCondition.GlobalConditionSuccess -= OnGlobalConditionSuccess;
        _globalCondition.GlobalConditionFail -= OnGlobalConditionFail;
    }

    void OnGlobalConditionSuccess()
    {
        if (ConditionSuccess != null)
        {
            ConditionSuccess();
        }
    }

    void OnGlobalConditionFail()
    {
        if (ConditionFail != null)
        {
            ConditionFail();
        }
    }

    public override void SetConditionUpdatedCallback(Action<int> cb, int index)
    {
        _globalCondition.SetConditionUpdatedCallback(cb, index);
    }

    public override int GetConditionAmount()
    {
        return _globalCondition.GetConditionAmount();
    }

    public override List<string> GetPrefixes()
    {
        return _globalCondition.GetPrefixes();
    }

    public override List<string> GetSuffix()
    {
        return _globalCondition.GetSuffix();
    }
}
