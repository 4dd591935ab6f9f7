/*
 * Runs a mission as an ordered list of objectives, plus global conditions that hold for the whole
 * mission. Start registers the mission's text and rewards, begins the global objective and starts
 * objective 0. Update then ticks the current objective and the global one each frame. A success
 * moves on to the next objective or completes the mission. A failure from an objective, player
 * death or an external event ends the mission. The component also answers difficulty requests with
 * an enemy-stat multiplier built from the asset's modifiers and the player's current ship.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeVel;
using WelbeVel.LoadingScreen;
using WelbeVel.Utility;

public class SpecialMission : MonoBehaviour
{
    /// <summary>
    /// Read-only record of the mission's title, description, number and three reward tiers, passed
    /// to MissionEvents in Start.
    /// </summary>
    public class MissionData
    {
        public readonly string MissionTitle;
        public readonly string MissionDescription;
        public readonly uint MissionNumber;
        public readonly MissionReward EasyReward;
        public readonly MissionReward NormalReward;
        public readonly MissionReward HardReward;

        public MissionData(string missionTitle, string missionDescription, uint missionNumber, MissionReward easyReward, MissionReward normalReward, MissionReward hardReward)
        {
            this.MissionTitle = missionTitle;
            this.MissionDescription = missionDescription;
            this.MissionNumber = missionNumber;
            this.EasyReward = easyReward;
            this.NormalReward = normalReward;
            this.HardReward = hardReward;
        }

        /// <summary>
        /// Maps 0, 1 and 2 to the easy, normal and hard rewards. Any other value returns a reward
        /// whose fields are both 0, rather than throwing.
        /// </summary>
        public MissionReward GetDifficultyReward(int difficulty)
        {
            switch (difficulty)
            {
                case (0):
                    {
                        return EasyReward;
                    }
                case (1):
                    {
                        return NormalReward;
                    }
                case (2):
                    {
                        return HardReward;
                    }
                default:
                    {
                        return new MissionReward();
                    }
            }
        }
    }

    [System.Serializable]
    public class MissionReward
    {
        [SerializeField] public int SoftCurrencyReward;
        [SerializeField] public int HardCurrencyReward;

        /// <summary>
        /// Leaves both currency fields at 0.
        /// </summary>
        public MissionReward() { }

        public MissionReward(int soft, int hard)
        {
            SoftCurrencyReward = soft;
            HardCurrencyReward = hard;
        }
    }

    [SerializeField] protected uint MissionNumber = 1;

    [SerializeField] protected SpecialMissionDataObject Data;

    [SerializeField] protected List<MissionObjective> Objectives = new List<MissionObjective>();
    [SerializeField] protected List<ObjectiveConditionData> GlobalConditions = new List<ObjectiveConditionData>();

    /// <summary>
    /// Shared by every objective. Each objective receives it by ref in Begin, so an objective can
    /// read it or replace the instance this class ticks.
    /// </summary>
    GlobalMissionObjective globalObjective;

    /// <summary>
    /// Equals Objectives.Count after the last success, which is why CurrentMissionObjective returns
    /// null in that case.
    /// </summary>
    public int CurrentObjectiveIndex { get; protected set; }
    public MissionObjective CurrentMissionObjective
    {
        get
        {
            if (CurrentObjectiveIndex < Objectives.Count)
            {
                return Objectives[CurrentObjectiveIndex];
            }
            else
            {
                return null;
            }
        }
    }
    /// <summary>
    /// Invoked after every success, including the final one, after the mission-level events have
    /// been raised.
    /// </summary>
    public System.Action ObjectiveSuccess;

    /// <summary>
    /// True from Start until completion or failure. It gates Update, failure handling and the
    /// forced-completion loop.
    /// </summary>
    private bool active = false;
    public int TotalObjectives
    {
        get
        {
            if (Objectives == null) return 0;
            return Objectives.Count;
        }
    }

    public int GetMissionNumber
    {
        get
        {
            return (int)MissionNumber;
        }
    }
    private void OnEnable()
    {
        // Player death is routed to the same handler as an external failure.
        EventManager.OnPlayerKilled += MissionEvents_OnExternalFailMission;
        MissionEvents.OnExternalFailMission += MissionEvents_OnExternalFailMission;
        MissionEvents.OnExternalCompleteMission += MissionEvents_OnCompleteMission;

        EventManager.OnRequestDifficulty += EventManager_OnRequestDifficulty;
    }
    private void OnDisable()
    {
        EventManager.OnPlayerKilled -= MissionEvents_OnExternalFailMission;
        MissionEvents.OnExternalFailMission -= MissionEvents_OnExternalFailMission;
        MissionEvents.OnExternalCompleteMission -= MissionEvents_OnCompleteMission;

        EventManager.OnRequestDifficulty -= EventManager_OnRequestDifficulty;
    }


    void MissionEvents_OnExternalFailMission()
    {
        OnObjectiveFail();
    }
    void MissionEvents_OnCompleteMission()
    {
        // Succeeds the current objective over and over until the final success clears active. With
        // three objectives and index 1, the loop runs twice. If the mission is already inactive,
        // nothing happens.
        while (active)
        {
            OnObjectiveSuccess();
        }
    }

    float EventManager_OnRequestDifficulty()
    {
        var modifier = 1.0f;
        var diff = Singleton<LoadInScenes>.Instance.Difficulty;
        // A difficulty with no matching entry leaves the multiplier at 1.0 and logs nothing.
        if (Data.DifficultyModifiers.Count > diff)
        {
            var difficultyInfo = Data.DifficultyModifiers[diff];
            modifier += difficultyInfo.BaseDifficultyModifier;
            var index = Singleton<Account>.Instance.CurrentShipIndex;
            // Example: with a base of 0.2, target ship 3, current ship 5 and 0.1 per higher ship,
            // the result is 1 + 0.2 + 0.2 = 1.4. On lower ships the distance is made positive, so
            // the sign of IncreasePerLowerShip alone decides whether the multiplier rises or
            // falls.
            var diffIndex = index - difficultyInfo.TargetShip;
            //If we are a above what is the target than we increase the modifier, else we reduce
            if (diffIndex >= 0)
            {
                modifier += difficultyInfo.IncreasePerHigherShip * diffIndex;
            }
            else
            {
                modifier += difficultyInfo.IncreasePerLowerShip * Mathf.Abs(diffIndex);
            }

            // A floor of 0.5. For example, 1 + 0.2 + 2 × (-0.5) = 0.2 becomes 0.5.
            modifier = Mathf.Max(modifier, 0.5f);
            Debug.Log("Current mission modifier is: " + modifier);
        }

        return modifier;
    }
    // Use this for initialization
    void Start()
    {
        // An empty localisation ID falls back to the asset's raw SubTitle or Description.
        var title = !string.IsNullOrEmpty(Data.TitleLocalisationID) ? I2.Loc.ScriptLocalization.Get(Data.TitleLocalisationID) : Data.SubTitle;
        var desc = !string.IsNullOrEmpty(Data.DescriptionLocalisationID) ? I2.Loc.ScriptLocalization.Get(Data.DescriptionLocalisationID) : Data.Description;
        MissionEvents.RegisterSpecialMissionData(new MissionData(title, desc, MissionNumber, new MissionReward(Data.EasyMoneyReward, Data.EasyGoldReward), new MissionReward(Data.MediumMoneyReward, Data.MediumGoldReward), new MissionReward(Data.HardMoneyReward, Data.HardGoldReward)));
        CurrentObjectiveIndex = 0;
        globalObjective = new GlobalMissionObjective(GlobalConditions);
        globalObjective.Begin();
        // Set before the first objective begins, which may already end it, as in the campaign's
        // missions.
        active = true;
        StartCurrentObjective();
        MissionEvents.MissionBegin();
    }

    // Update is called once per frame
    private void Update()
    {
        if (active)
        {
            // Indexes the list directly, so a mission needs at least one objective, and Start
            // fails the same way on an empty list.
            Objectives[CurrentObjectiveIndex].UpdateObjective();
            globalObjective.UpdateObjective();
        }
    }

    /// <summary>
    /// Subscribing before Begin lets an objective that finishes inside Begin still reach these
    /// handlers.
    /// </summary>
    private void StartCurrentObjective()
    {
        Objectives[CurrentObjectiveIndex].ObjectiveSuccess += OnObjectiveSuccess;
        Objectives[CurrentObjectiveIndex].ObjectiveFail += OnObjectiveFail;
        Objectives[CurrentObjectiveIndex].Begin(ref globalObjective);
    }

    void OnObjectiveSuccess()
    {
        // Unsubscribes before the increment, while the index still points at the objective that
        // just finished.
        Objectives[CurrentObjectiveIndex].ObjectiveSuccess -= OnObjectiveSuccess;
        Objectives[CurrentObjectiveIndex].ObjectiveFail -= OnObjectiveFail;
        CurrentObjectiveIndex++;
        if (CurrentObjectiveIndex < Objectives.Count)
        {
            // The logged index is the new one, which equals the number of objectives done so far.
            Debug.Log("OBJECTIVE " + CurrentObjectiveIndex + " COMPLETE");
            MissionEvents.ObjectiveComplete();
            StartCurrentObjective();
        }
        else
        {
            Debug.Log("SPECIAL MISSION COMPLETE");
            active = false;
            EventManager.MissionComplete();
            MissionEvents.SpecialMissionComplete();
        }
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
        MissionEvents.MissionFail();
        active = false;
    }

    /// <summary>
    /// Collects the tags of the global conditions first, then each objective's conditions in list
    /// order. Duplicate and empty tags are kept as they are.
    /// </summary>
    public string[] GetSpawnerTags()
    {
        List<string> tags = new List<string>();
        for (int i = 0; i < GlobalConditions.Count; i++)
        {
            tags.Add(GlobalConditions[i].SpawnerTag);
        }

        for (int i = 0; i < Objectives.Count; i++)
        {
            for (int j = 0; j < Objectives[i].ObjectiveConditionData.Count; j++)
            {
                tags.Add(Objectives[i].ObjectiveConditionData[j].SpawnerTag);
            }
        }

        return tags.ToArray();
    }
}
