using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

/// <summary>
/// Counts down while active. At zero it succeeds when successOnZero (hold out until the time is
/// up) and fails otherwise (beat the clock). The HUD time bar shows from Begin to Stop.
/// </summary>
public class TimeLimitCondition : ObjectiveCondition
{
    public readonly float timeLimit;
    public readonly bool successOnZero;

    public float RemainingTime { get; protected set; }

    public TimeLimitCondition(float _timeLimit, bool _successOnZero)
    {
        timeLimit = _timeLimit;
        successOnZero = _successOnZero;
        RemainingTime = _timeLimit;
    }

    public override void Begin()
    {
        base.Begin();
        EventManager.SetObjectiveTimeLimit(timeLimit, RemainingTime, ScriptLocalization.Get("Objectives/Time Limit Objective"));
    }

    public override void Stop()
    {
        base.Stop();
        EventManager.HideObjectiveTimeLimit();
    }

    public override void UpdateCondition()
    {
        if (!_active)
        {
            return;
        }

        int shownSeconds = (int)RemainingTime;
        RemainingTime = Mathf.Max(RemainingTime - Time.deltaTime, 0);
        // The HUD shows whole seconds, so it is told only when the second changes.
        if ((int)RemainingTime != shownSeconds)
        {
            ConditionChanged();
        }

        if (RemainingTime > 0)
        {
            return;
        }

        if (successOnZero)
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
        else
        {
            if (GlobalConditionFail != null)
            {
                GlobalConditionFail();
            }
            if (ConditionFail != null)
            {
                ConditionFail();
            }
        }
    }

    public override List<string> GetPrefixes()
    {
        return new List<string> { ScriptLocalization.Get("Objectives/Time Limit Objective") };
    }

    /// <summary>
    /// Minutes and seconds left, red under 15 seconds: 75.4 s shows " 01:15" in orange.
    /// </summary>
    public override List<string> GetSuffix()
    {
        int seconds = (int)RemainingTime;
        string color = RemainingTime < 15 ? " <color=red>" : " <color=orange>";
        return new List<string> { color + string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60) + "</color>" };
    }
}
