/*
 * Holds a campaign mission's texts and its money and gold rewards for three difficulties.
 * GetReward picks the pair for a difficulty index, and HasDifficulty counts a difficulty as
 * offered when neither reward is negative.
 */
using UnityEngine;

/// <summary>
/// Content of one campaign mission: the texts the daily missions list shows and the reward of each
/// difficulty.
/// </summary>
[CreateAssetMenu(fileName = "Mission", menuName = "Warships/Missions", order = 0)]
[System.Serializable]
public class MissionDataObject : ScriptableObject
{
    [Header("Mission Info")]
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

    public void GetReward(int difficulty, out int totalMoneyReward, out int totalGoldReward)
    {
        switch (difficulty)
        {
            case 0:
                totalMoneyReward = EasyMoneyReward;
                totalGoldReward = EasyGoldReward;
                break;
            case 1:
                totalMoneyReward = MediumMoneyReward;
                totalGoldReward = MediumGoldReward;
                break;
            // Any index besides 0 and 1, such as 2, 5 or -1, gets the Hard rewards.
            default:
                totalMoneyReward = HardMoneyReward;
                totalGoldReward = HardGoldReward;
                break;
        }
    }

    public bool HasDifficulty(int difficulty)
    {
        GetReward(difficulty, out int money, out int gold);
        // Zero rewards still count; a Medium gold reward of -1 makes difficulty 1 unavailable.
        return money >= 0 && gold >= 0;
    }
}
