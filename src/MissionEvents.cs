/// <summary>
/// Static relay of the running mission's progress: each method raises its On... event when a
/// handler is attached.
/// </summary>
public static class MissionEvents
{
    public delegate void Event();
    public delegate void GenericDelegate<T>(T item);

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
        OnMissionBegin?.Invoke();
    }

    public static event Event OnNewObjectiveBegin;
    public static void NewObjectiveBegin()
    {
        OnNewObjectiveBegin?.Invoke();
    }

    public static event Event OnObjectiveComplete;
    public static void ObjectiveComplete()
    {
        OnObjectiveComplete?.Invoke();
    }

    public static event Event OnMissionComplete;
    public static void MissionComplete()
    {
        OnMissionComplete?.Invoke();
    }

    /// <summary>
    /// Hands the registered data to the finish screen's handler, then raises OnMissionComplete as
    /// for any mission.
    /// </summary>
    public static event GenericDelegate<SpecialMission.MissionData> OnSpecialMissionComplete;
    public static void SpecialMissionComplete()
    {
        OnSpecialMissionComplete?.Invoke(SpecialMissionData);
        OnMissionComplete?.Invoke();
    }

    public static event Event OnMissionFail;
    public static void MissionFail()
    {
        OnMissionFail?.Invoke();
    }

    public static event Event OnExternalCompleteMission;
    public static void ExternalCompleteMission()
    {
        OnExternalCompleteMission?.Invoke();
    }

    public static event Event OnExternalFailMission;
    public static void ExternalFailMission()
    {
        OnExternalFailMission?.Invoke();
    }

    public static event Event OnSkipMission;
    public static void SkipMission()
    {
        Skipped = true;
        OnSkipMission?.Invoke();
    }

    public static event Event OnClearEnableGameObjectsCondition;
    public static void ClearEnableGameObjectsCondition()
    {
        OnClearEnableGameObjectsCondition?.Invoke();
    }
}
