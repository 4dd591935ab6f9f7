/*
 * Builds the on-screen objective list for the current mission stage from a pool of Text fields.
 * When MissionEvents signals a new objective, OnObjectiveBegin reads the stage from a Mission, or
 * from a SpecialMission if no Mission exists. It hides all pooled fields, gives each condition as
 * many fields as its amount, and registers OnConditionUpdated so that each condition can rewrite
 * its own lines by index. Wave starts from EventManager replace the list with a single
 * endless-wave line. GetTextField hands out pooled fields in order using _textIndex, and they are
 * recycled after TurnOffAllTextField resets it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using I2.Loc;

public class MissionObjectiveUI : MonoBehaviour
{
    public Text ObjectiveText;

    /// <summary>
    /// Instantiated under this transform whenever the pool has no unused field; it must carry a
    /// Text component.
    /// </summary>
    public GameObject ObjectiveTextPrefab;

    public float DistanceTweak;

    /// <summary>
    /// Pool of every Text field created so far; fields are reused by position and never removed.
    /// </summary>
    protected List<Text> _objective = new List<Text>();

    protected Mission _mission;

    protected SpecialMission _specialMission;

    /// <summary>
    /// Position of the next field GetTextField hands out; TurnOffAllTextField sets it back to 0.
    /// </summary>
    protected int _textIndex;

    protected Transform _player;

    /// <summary>
    /// Subscribes to static events, which outlive this component; OnDestroy removes the same three
    /// handlers.
    /// </summary>
    protected virtual void Awake()
    {
        MissionEvents.OnNewObjectiveBegin += MissionEvents_OnNewObjectiveBegin;

        EventManager.OnRegisterPlayer += OnRegisterPlayer;

        EventManager.OnWaveStart += EventManager_OnWaveStart;
    }

    protected void OnDestroy()
    {
        MissionEvents.OnNewObjectiveBegin -= MissionEvents_OnNewObjectiveBegin;

        EventManager.OnRegisterPlayer -= OnRegisterPlayer;

        EventManager.OnWaveStart -= EventManager_OnWaveStart;
    }

    protected void OnRegisterPlayer(Transform trans)
    {
        _player = trans;
    }

    private void EventManager_OnWaveStart(int index)
    {
        EndlessWave(index);
    }

    /// <summary>
    /// Hands out fields in pool order: after a reset the first call returns field 0, the second
    /// field 1, and so on. New fields are created only past the pool's end.
    /// </summary>
    protected Text GetTextField()
    {
        Text text = GetTextField(_textIndex);

        _textIndex++;

        return text;
    }

    protected Text GetTextField(int index)
    {
        Text text;

        if (index < _objective.Count)
        {
            text = _objective[index];
            text.gameObject.SetActive(true);

        }
        else
        {
            // World position is zeroed and scale set to 1, so the new field does not keep the
            // prefab's placement.
            GameObject tempObjDescr = Instantiate(ObjectiveTextPrefab, transform);
            tempObjDescr.transform.position = Vector3.zero;
            tempObjDescr.transform.localScale = Vector3.one;
            text = tempObjDescr.GetComponent<Text>();
            _objective.Add(text);
        }

        return text;
    }

    protected void TurnOffAllTextField()
    {
        // Unity reports destroyed objects as null, so such entries are skipped rather than
        // touched.
        foreach (Text field in _objective)
        {
            if (field != null)
                field.gameObject.SetActive(false);
        }

        _textIndex = 0;
    }

    private void MissionEvents_OnNewObjectiveBegin()
    {
        OnObjectiveBegin();
    }

    /// <summary>
    /// Each lookup runs only while its cached reference is null, so a missing Mission is searched
    /// for again on every objective.
    /// </summary>
    protected virtual void OnObjectiveBegin()
    {
        if (_mission == null)
            _mission = FindObjectOfType<Mission>();

        if (_specialMission == null)
            _specialMission = FindObjectOfType<SpecialMission>();

        TurnOffAllTextField();

        // Uses the Mission when one exists. At least one of the two must be in the scene,
        // otherwise this throws a NullReferenceException on _specialMission.
        List<ObjectiveConditionData> objectiveConditionData = _mission == null ? _specialMission.CurrentMissionObjective.ObjectiveConditionData : _mission.CurrentMissionObjective.ObjectiveConditionData;
        if (ObjectiveText != null)
        {
            // The header shows a 1-based position: CurrentObjectiveIndex 1 with TotalObjectives 5
            // reads "... 2/5".
            if (_mission != null)
                ObjectiveText.text = ScriptLocalization.Get("Objectives/Objectives Text") + " " + (_mission.CurrentObjectiveIndex + 1) + "/" + _mission.TotalObjectives;
            else
                ObjectiveText.text = ScriptLocalization.Get("Objectives/Objectives Text") + " " + (_specialMission.CurrentObjectiveIndex + 1) + "/" + _specialMission.TotalObjectives;
        }

        // Cleared so that entry i matches condition i, which OnConditionUpdated relies on when a
        // callback passes its index.
        objectives.Clear();

        for (int i = 0; i < objectiveConditionData.Count; ++i)
        {
            Objective tempObjective = new Objective();

            tempObjective.texts = new List<Text>();

            if (_mission != null)
                tempObjective.condition = _mission.CurrentMissionObjective.objectiveConditions[i];
            else
                tempObjective.condition = _specialMission.CurrentMissionObjective.objectiveConditions[i];

            // The condition is given its index i so that its updates reach the matching entry in
            // objectives.
            tempObjective.condition.SetConditionUpdatedCallback(OnConditionUpdated, i);
            tempObjective.amount = tempObjective.condition.GetConditionAmount();

            // One field per unit of amount, taken in order, so a condition with amount 2 that
            // follows one with amount 1 gets fields 1 and 2.
            for (int j = 0; j < tempObjective.amount; ++j)
            {
                tempObjective.texts.Add(GetTextField());
            }

            tempObjective.prefix = tempObjective.condition.GetPrefixes();

            objectives.Add(tempObjective);
            // Called only after Add, because OnConditionUpdated reads objectives[i]; this fills
            // the lines with their initial values.
            OnConditionUpdated(i);
        }
    }

    /// <summary>
    /// Per-condition record: its fields, one prefix per field, the field count and the condition
    /// itself.
    /// </summary>
    public class Objective
    {
        public List<Text> texts;
        public List<string> prefix;
        public int amount;
        public ObjectiveCondition condition;
    }

    List<Objective> objectives = new List<Objective>();

    /// <summary>
    /// Each field j gets prefix j followed by suffix j from the condition's current GetSuffix
    /// result. Both lists need at least amount entries, or the indexing throws.
    /// </summary>
    private void OnConditionUpdated(int index)
    {
        Objective objective = objectives[index];
        ObjectiveConditionData tempObjective = _mission != null ? _mission.CurrentMissionObjective.ObjectiveConditionData[index] : _specialMission.CurrentMissionObjective.ObjectiveConditionData[index];
        List<string> sufix = new List<string>(objective.condition.GetSuffix());

        for (int j = 0; j < objective.amount; j++)
        {
            objective.texts[j].text = objective.prefix[j] + sufix[j];
        }
    }

    /// <summary>
    /// Replaces the list with one line; for example, wave 3 gives the localized endless text
    /// followed by " 3".
    /// </summary>
    private void EndlessWave(int index)
    {
        TurnOffAllTextField();
        GetTextField().text = ScriptLocalization.Get("Objectives/Endless Objective") + " " + index;
    }

    /// <summary>
    /// Writes one line per destructible group of a DestroyTargetsCondition; the cast throws
    /// InvalidCastException for any other condition type.
    /// </summary>
    private void DestroyTargets(int index)
    {
        TurnOffAllTextField();

        DestroyTargetsCondition destroyTargetsCondition = (DestroyTargetsCondition)(_mission != null ? _mission.CurrentMissionObjective.objectiveConditions[index] : _specialMission.CurrentMissionObjective.objectiveConditions[index]);

        for (int i = 0; i < destroyTargetsCondition.destructibles.Length; ++i)
        {
            MissionDestructibles tempDestructibles = destroyTargetsCondition.destructibles[i];

            Text objDescr = GetTextField();

            string destructioblesName = string.Empty;

            // Name priority is the localized LocalisedID, then the raw Description, then the
            // generic localized objective text. The first two keep a trailing space before the
            // count.
            if (!string.IsNullOrEmpty(tempDestructibles.LocalisedID))
                destructioblesName = ScriptLocalization.Get(tempDestructibles.LocalisedID) + " ";

            if (!string.IsNullOrEmpty(tempDestructibles.Description) && string.IsNullOrEmpty(destructioblesName))
                destructioblesName = tempDestructibles.Description + " ";

            if (string.IsNullOrEmpty(destructioblesName))
                destructioblesName = ScriptLocalization.Get("Objectives/Destroy Targets Objective");

            uint reqTargets = destroyTargetsCondition.requiredTargets;
            // Group-specific required counts apply only when useSeperateRequiredTargets is set and
            // the group has an entry; otherwise the shared requiredTargets is used.
            if (destroyTargetsCondition.useSeperateRequiredTargets && i < destroyTargetsCondition.groupRequiredTargets.Length)
                reqTargets = destroyTargetsCondition.groupRequiredTargets[i];

            uint curTargets = destroyTargetsCondition.useSeperateRequiredTargets ? destroyTargetsCondition.groupDestroyedTargets[i] : destroyTargetsCondition.destroyedTargets;

            // Orange while short of the goal, green once it is reached. The shown count is capped,
            // so 7 destroyed of 5 reads as a green 5/5.
            string tempColour = curTargets < reqTargets ? "<color=orange>" : "<color=green>";

            objDescr.text = destructioblesName + tempColour + Mathf.Min(curTargets, reqTargets) + "/" + reqTargets + "</color>";

        }
    }

    private void ReachDestination(int index)
    {
        TurnOffAllTextField();

        ReachDestinationCondition reachDestinationCondition = (ReachDestinationCondition)(_mission != null ? _mission.CurrentMissionObjective.objectiveConditions[index] : _specialMission.CurrentMissionObjective.objectiveConditions[index]);

        // Shows the single localized reach-destination line; the cast only checks the condition's
        // type.
        GetTextField().text = ScriptLocalization.Get("Objectives/Reach Destination Objective");
    }

    private void ProtectTargets(int index)
    {
        TurnOffAllTextField();

        ObjectiveConditionData tempObjectiveData;
        ObjectiveCondition tempObjective;

        if (_mission != null)
        {
            tempObjectiveData = _mission.CurrentMissionObjective.ObjectiveConditionData[index];
            tempObjective = _mission.CurrentMissionObjective.objectiveConditions[index];
        }
        else
        {
            tempObjectiveData = _specialMission.CurrentMissionObjective.ObjectiveConditionData[index];
            tempObjective = _specialMission.CurrentMissionObjective.objectiveConditions[index];
        }

        ProtectTargetsCondition protectTargetsCondition = (ProtectTargetsCondition)tempObjective;

        // The groups come from the condition data's Destructibles, while the alive counts come
        // from the ProtectTargetsCondition and are the same on every line.
        for (int i = 0; i < tempObjectiveData.Destructibles.Length; ++i)
        {
            MissionDestructibles tempDestructibles = tempObjectiveData.Destructibles[i];

            Text objDescr = GetTextField();

            string destructioblesName = string.Empty;

            if (!string.IsNullOrEmpty(tempDestructibles.LocalisedID))
                destructioblesName = ScriptLocalization.Get(tempDestructibles.LocalisedID) + " ";

            if (!string.IsNullOrEmpty(tempDestructibles.Description) && string.IsNullOrEmpty(destructioblesName))
                destructioblesName = tempDestructibles.Description + " ";

            if (string.IsNullOrEmpty(destructioblesName))
                destructioblesName = ScriptLocalization.Get("Objectives/Protect Targets Objective");

            objDescr.text = destructioblesName + " <color=orange>" + protectTargetsCondition.aliveTargets + "/" + protectTargetsCondition.requiredAliveTargets + "</color>";
        }
    }

    private void TimeLimit(int index)
    {
        TurnOffAllTextField();

        TimeLimitCondition timeLimitCondition = (TimeLimitCondition)(_mission != null ? _mission.CurrentMissionObjective.objectiveConditions[index] : _specialMission.CurrentMissionObjective.objectiveConditions[index]);

        // Adding the whole seconds to a zero DateTime splits them into minutes and seconds: 75.9 s
        // truncates to 75 and reads 01:15. Hours are not shown, so 3700 s reads 01:40.
        System.DateTime date = new System.DateTime();
        date = date.AddSeconds((long)timeLimitCondition.RemainingTime);
        Text objDescr = GetTextField();
        string tempDescription = ScriptLocalization.Get("Objectives/Time Limit Objective");

        // Under 15 s remaining the time turns red, otherwise it is orange.
        if (timeLimitCondition.RemainingTime < 15)
            objDescr.text = tempDescription + " <color=red>" + string.Format("{0:D2}:", date.Minute) + string.Format("{0:D2}", date.Second) + "</color>";
        else
            objDescr.text = tempDescription + " <color=orange>" + string.Format("{0:D2}:", date.Minute) + string.Format("{0:D2}", date.Second) + "</color>";
    }

    /// <summary>
    /// Unlike the other writers, it hides nothing first, so its line follows any fields already
    /// shown. The key is shown as stored, without localization.
    /// </summary>
    private void EnableGameObjects(int index)
    {
        EnableGameObjectsCondition enableGameObjectsCondition = (EnableGameObjectsCondition)(_mission != null ? _mission.CurrentMissionObjective.objectiveConditions[index] : _specialMission.CurrentMissionObjective.objectiveConditions[index]);

        Text objDescr = GetTextField();

        objDescr.text = enableGameObjectsCondition.ObjectiveDescriptionKey;
    }
}
