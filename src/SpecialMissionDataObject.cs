/*
 * Editor-created asset for one special mission: display text, rewards in two currencies for three
 * difficulties, localisation IDs and per-difficulty enemy-stat modifiers. SpecialMission reads it
 * in Start and when difficulty is requested.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "SpecialMission", menuName = "Warships/SpecialMissions", order = 1)]
[System.Serializable]
public class SpecialMissionDataObject : ScriptableObject
{
    [Header("Mission Info")]
    public string Title;
    public string SubTitle;
    [TextArea]
    public string Description;

    [Header("Rewards")]
    public int EasyMoneyReward;
    public int EasyGoldReward;
    public int MediumMoneyReward;
    public int MediumGoldReward;
    public int HardMoneyReward;
    public int HardGoldReward;

    [Header("Localisation")]
    public string TitleLocalisationID;
    public string DescriptionLocalisationID;

    /// <summary>
    /// 0 is easy and 1 is medium. Every other value, whether 2, negative or larger, falls to hard.
    /// This differs from MissionData.GetDifficultyReward, which returns zeros for values outside 0
    /// to 2.
    /// </summary>
    public void GetReward(int difficulty, out int soft, out int hard)
    {
        switch (difficulty)
        {
            case (0):
                {
                    soft = EasyMoneyReward;
                    hard = EasyGoldReward;
                    break;
                }
            case (1):
                {
                    soft = MediumMoneyReward;
                    hard = MediumGoldReward;
                    break;
                }
            default:
                {
                    soft = HardMoneyReward;
                    hard = HardGoldReward;
                    break;
                }
        }
    }

    /// <summary>
    /// Uses the same mapping as GetReward. A tier counts as present only when both of its rewards
    /// are zero or more, so a negative value in either field marks the tier as missing.
    /// </summary>
    public bool HasDifficulty(int difficulty)
    {
        switch (difficulty)
        {
            case (0):
                {
                    return (EasyMoneyReward >= 0 && EasyGoldReward >= 0);
                }
            case (1):
                {
                    return (MediumMoneyReward >= 0 && MediumGoldReward >= 0);
                }
            default:
                {
                    return (HardMoneyReward >= 0 && HardGoldReward >= 0);
                }
        }
    }

    /// <summary>
    /// One entry per difficulty tier. SpecialMission picks it by the difficulty number as a list
    /// index.
    /// </summary>
    [System.Serializable]
    public class Difficulty
    {
        public DifficultyType Type;
        [BehaviorDesigner.Runtime.Tasks.Tooltip("This is per tier of difficulty and will used to multiply the damage/health of enemies")]
        public float BaseDifficultyModifier;
        [BehaviorDesigner.Runtime.Tasks.Tooltip("The index of the ship that will receive a x1.0 enemy stats modifier")]
        public int TargetShip;
        [BehaviorDesigner.Runtime.Tasks.Tooltip("The amount added to the modifier per index difference lower than 0 with the target ship")]
        public float IncreasePerLowerShip;
        [BehaviorDesigner.Runtime.Tasks.Tooltip("The amount added to the modifier per index difference higher than 0 with the target ship")]
        public float IncreasePerHigherShip;
    }

    [Header("Difficulty")]
    public List<Difficulty> DifficultyModifiers = new List<Difficulty>(3);
}
