using System;
using UnityEngine;

/// <summary>
/// Serialized mission setup; which fields matter depends on ConditionType.
/// </summary>
[Serializable]
public class ObjectiveConditionData
{
    [SerializeField]
    public ConditionType ConditionType;
    public MissionDestructibles[] Destructibles;
    public uint RequiredTargets;
    /// <summary>
    /// Only read when UseSeperateRequiredTargets is set, one entry per destructible group.
    /// </summary>
    public uint[] GroupRequiredTargets;
    public bool UseSeperateRequiredTargets;
    public Transform Destination;
    public float TimeLimit;
    public bool SuccessOnZero;
    public string SpawnerTag;
    public int GlobalIndex; //This is for the brief - identifies which condition amount the current condition should be using
    public GameObject[] EnableGameObjects;
    public string ObjectiveDescriptionKey;
}
