using UnityEngine;

public class EndlessAI : EnemyTankAI
{
    /// <summary>
    /// 1 means unscaled stats until SetEnemy sets the value.
    /// </summary>
    float diffModifier = 1;

    /// <summary>
    /// Start is left empty so base setup runs in SetEnemy, after the tank type and modifier are
    /// set.
    /// </summary>
    protected override void Start()
    {
        //nothing
    }

    public void SetEnemy(TankType type, float statsModifier, bool hasAimbot)
    {
		this.TankType = type;
        diffModifier = statsModifier;
        base.Start();

        // Every EnemyFireable on this object is raised to Veteran.
        if (hasAimbot)
        {
            EnemyFireable[] list = GetComponents<EnemyFireable>();
            foreach (EnemyFireable e in list) //assumes everything with fireable is a tank and bad things will happen IF other things are added
            {
                e.SetDifficulty(DifficultyType.Veteran);
            }
        }
    }

    protected override float GetDifficultyModifier()
    {
        return diffModifier;
    }
}
