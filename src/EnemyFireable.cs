using UnityEngine;

/// <summary>
/// An enemy's guns, which miss by up to the AimSpread of their difficulty on each axis of the
/// ground plane (Normal, Hard, Veteran); a Veteran aims true.
/// </summary>
public class EnemyFireable : Fireable
{
    [Header("Aim")]
    public DifficultyType Difficulty = DifficultyType.Normal;
    public float[] AimSpread = { 30f, 15f, 0f };

    public void SetDifficulty(DifficultyType difficulty)
    {
        Difficulty = difficulty;
    }

    protected override Vector3 AimAt(Vector3 target)
    {
        float spread = AimSpread[(int)Difficulty];
        return target + new Vector3(Random.Range(-spread, spread), 0f, Random.Range(-spread, spread));
    }
}
