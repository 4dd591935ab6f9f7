using System.Collections.Generic;
using UnityEngine;
using WelbeVel;

/// <summary>
/// Runs the objectives of one campaign or daily mission in list order, alongside global
/// conditions, and reports progress, success and failure through MissionEvents, like
/// SpecialMission. A success is raised on EventManager first, so LevelManager records it before
/// the finish screen (MissionFinishUI, on MissionEvents) pays out.
/// </summary>
public class Mission : MonoBehaviour
{
    public class MissionData
    {
        public readonly uint MissionNumber;
        protected readonly MissionDataObject _data;

        public MissionData(uint missionNumber, MissionDataObject data)
        {
            MissionNumber = missionNumber;
            _data = data;
        }

        public MissionReward GetDifficultyReward(int difficulty)
        {
            _data.GetReward(difficulty, out int soft, out int hard);
            return new MissionReward(soft, hard);
        }
    }

    public class MissionReward
    {
        public readonly int SoftCurrencyReward;
        public readonly int HardCurrencyReward;

        public MissionReward(int soft, int hard)
        {
            SoftCurrencyReward = soft;
            HardCurrencyReward = hard;
        }
    }

    [SerializeField] protected uint MissionNumber = 1;

    [SerializeField] protected MissionDataObject Data;

    [SerializeField] protected List<MissionObjective> Objectives = new List<MissionObjective>();
    [SerializeField] protected List<ObjectiveConditionData> GlobalConditions = new List<ObjectiveConditionData>();

    GlobalMissionObjective globalObjective;

    private bool active = false;

    /// <summary>
    /// Moves past the last objective when the mission completes, so CurrentMissionObjective then
    /// returns null.
    /// </summary>
    public int CurrentObjectiveIndex { get; protected set; }
    public MissionObjective CurrentMissionObjective
    {
        get
        {
            return CurrentObjectiveIndex < Objectives.Count ? Objectives[CurrentObjectiveIndex] : null;
        }
    }
    public System.Action ObjectiveSuccess;

    public int TotalObjectives
    {
        get { return Objectives.Count; }
    }

    private void OnEnable()
    {
        EventManager.OnPlayerKilled += OnObjectiveFail;
        MissionEvents.OnExternalFailMission += OnObjectiveFail;
        MissionEvents.OnExternalCompleteMission += CompleteAllObjectives;
        MissionEvents.OnSkipMission += CompleteAllObjectives;
    }

    private void OnDisable()
    {
        EventManager.OnPlayerKilled -= OnObjectiveFail;
        MissionEvents.OnExternalFailMission -= OnObjectiveFail;
        MissionEvents.OnExternalCompleteMission -= CompleteAllObjectives;
        MissionEvents.OnSkipMission -= CompleteAllObjectives;
    }

    void Start()
    {
        MissionEvents.RegisterMissionData(new MissionData(MissionNumber, Data));
        CurrentObjectiveIndex = 0;
        // Built before the first objective begins, since Begin takes it by reference.
        globalObjective = new GlobalMissionObjective(GlobalConditions);
        globalObjective.Begin();
        active = true;
        StartCurrentObjective();
        MissionEvents.MissionBegin();
    }

    private void Update()
    {
        if (active)
        {
            Objectives[CurrentObjectiveIndex].UpdateObjective();
            globalObjective.UpdateObjective();
        }
    }

    /// <summary>
    /// Handlers are attached before Begin, which already reports a global condition found complete.
    /// </summary>
    private void StartCurrentObjective()
    {
        Objectives[CurrentObjectiveIndex].ObjectiveSuccess += OnObjectiveSuccess;
        Objectives[CurrentObjectiveIndex].ObjectiveFail += OnObjectiveFail;
        Objectives[CurrentObjectiveIndex].Begin(ref globalObjective);
    }

    /// <summary>
    /// An external complete or a skip completes the remaining objectives one after another.
    /// </summary>
    void CompleteAllObjectives()
    {
        while (active)
        {
            OnObjectiveSuccess();
        }
    }

    void OnObjectiveSuccess()
    {
        Objectives[CurrentObjectiveIndex].ObjectiveSuccess -= OnObjectiveSuccess;
        Objectives[CurrentObjectiveIndex].ObjectiveFail -= OnObjectiveFail;
        CurrentObjectiveIndex++;
        if (CurrentObjectiveIndex < Objectives.Count)
        {
            Debug.Log("OBJECTIVE " + CurrentObjectiveIndex + " COMPLETE");
            MissionEvents.ObjectiveComplete();
            StartCurrentObjective();
        }
        else
        {
            Debug.Log("MISSION COMPLETE");
            active = false;
            EventManager.MissionComplete();
            MissionEvents.MissionComplete();
            // The last mission of a campaign completes its difficulty.
            if (LevelManager.IsLastLevelOfCampaign(Singleton<LoadInScenes>.Instance.CurrentMission, Singleton<LoadInScenes>.Instance.CurrentCampaign))
            {
                EventManager.DifficultyCompleted();
            }
        }
        // Listeners fire after the index has moved, so they already see the next objective or the
        // completed state.
        if (ObjectiveSuccess != null)
        {
            ObjectiveSuccess.Invoke();
        }
    }

    /// <summary>
    /// A mission that has already ended (say the player dies after the win) does not fail.
    /// </summary>
    void OnObjectiveFail()
    {
        if (!active)
        {
            return;
        }

        Objectives[CurrentObjectiveIndex].ObjectiveSuccess -= OnObjectiveSuccess;
        Objectives[CurrentObjectiveIndex].ObjectiveFail -= OnObjectiveFail;
        Debug.Log("MISSION FAIL");
        active = false;
        MissionEvents.MissionFail();
    }
}
