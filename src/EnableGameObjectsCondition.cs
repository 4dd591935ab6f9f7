/*
 * An objective condition that activates a set of GameObjects when it begins and succeeds once
 * MissionEvents raises OnClearEnableGameObjectsCondition. The subscription lasts only from Begin
 * until Stop, so a clear event outside that window does nothing here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnableGameObjectsCondition : ObjectiveCondition
{
    GameObject[] enableGameObjects;

    public readonly string ObjectiveDescriptionKey;

    public EnableGameObjectsCondition(GameObject[] _enableGameObjects, string objectiveDescriptionKey)
    {
        enableGameObjects = _enableGameObjects;
        ObjectiveDescriptionKey = objectiveDescriptionKey;
    }

    public override void Begin()
    {
        base.Begin();
        for (int i = 0; i < enableGameObjects.Length; i++)
            enableGameObjects[i].SetActive(true);
        MissionEvents.OnClearEnableGameObjectsCondition += OnClearEnableGameObjectsCondition;
    }

    public override void Stop()
    {
        base.Stop();
        MissionEvents.OnClearEnableGameObjectsCondition -= OnClearEnableGameObjectsCondition;
    }

    void OnClearEnableGameObjectsCondition()
    {
        ConditionSuccess();
    }

    public override List<String> GetPrefixes()
    {
        List<string> tempList = new List<string>();
        tempList.Add(ObjectiveDescriptionKey);

        return tempList;
    }

    /// <summary>
    /// Returns a single empty entry, matching the single prefix that GetPrefixes returns.
    /// </summary>
    public override List<String> GetSuffix()
    {
        List<string> tempList = new List<string>();
        tempList.Add(string.Empty);

        return tempList;
    }

}
