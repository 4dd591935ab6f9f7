/// <summary>
/// Static relay of the running mission's progress: each method raises its On... event when a
/// handler is attached.
/// </summary>
public static class MissionEvents
{
    public delegate void Event();

    /// <summary>
    /// Set by SkipMission; the finish screen reads it when paying out, and each mission starts
    /// unskipped.
    /// </summary>
    public static bool Skipped { get; set; }

    /// <summary>
    /// The data of the running special mission, which its finish screen is shown with.
    /// </summary>
    public static SpecialMission.MissionData SpecialMissionData { get; private set; }

    public static void RegisterSpecialMissionData(SpecialMission.MissionData data)
    {
        SpecialMissionData = data;
    }

    /// <summary>
    /// The data of the running campaign or daily mission, which its finish screen is shown with.
    /// </summary>
    public static Mission.MissionData MissionData { get; private set; }

    public static void RegisterMissionData(Mission.MissionData data)
    {
        MissionData = data;
    }

    public static event Event OnMissionBegin;
    public static void MissionBegin()
    {
        Skipped = false;
        if (OnMissionBegin != null)
        {
            OnMissionBegin();
        }
    }

    public static event Event OnNewObjectiveBegin;
    public static void NewObjectiveBegin()
    {
        if (OnNewObjectiveBegin != null)
        {
            OnNewObjectiveBegin();
        }
    }

    public static event Event OnObjectiveComplete;
    public static void ObjectiveComplete()
    {
        if (OnObjectiveComplete != null)
        {
            OnObjectiveComplete();
        }
    }

    public static event Event OnMissionComplete;
    public static void MissionComplete()
    {
        if (OnMissionComplete != null)
        {
            OnMissionComplete();
        }
    }

    /// <summary>
    /// A special mission completes as any mission does: its finish screen reads SpecialMissionData.
    /// </summary>
    public static void SpecialMissionComplete()
    {
        if (OnMissionComplete != null)
        {
            OnMissionComplete();
        }
    }

    public static event Event OnMissionFail;
    public static void MissionFail()
    {
        if (OnMissionFail != null)
        {
            OnMissionFail();
        }
    }

    public static event Event OnExternalCompleteMission;
    public static void ExternalCompleteMission()
    {
        if (OnExternalCompleteMission != null)
        {
            OnExternalCompleteMission();
        }
    }

    public static event Event OnExternalFailMission;
    public static void ExternalFailMission()
    {
        if (OnExternalFailMission != null)
        {
            OnExternalFailMission();
        }
    }

    public static event Event OnSkipMission;
    public static void SkipMission()
    {
        Skipped = true;
        if (OnSkipMission != null)
        {
            OnSkipMission();
        }
    }

    public static event Event OnClearEnableGameObjectsCondition;
    public static void ClearEnableGameObjectsCondition()
    {
        if (OnClearEnableGameObjectsCondition != null)
        {
            OnClearEnableGameObjectsCondition();
        }
    }
}
