/*
 * Fires a special power when EventManager announces a special of this component's type. Torpedo
 * and flamethrower fire a fan of three shots. Missile fires once from the component's own
 * position. Damage starts at 100 on every enable, and InitializeSpecial can then scale it from the
 * main weapon. Projectiles are spawned through EventManager and put on a layer chosen by the type.
 */
using UnityEngine;
using WelbeVel.Utility;

public class SpecialFireable : Fireable
{
    [Header("Special Power variables")]
    public SpecialType SpecialPowerType;

    private void OnEnable()
    {
        EventManager.OnSpecialUsed += EventManager_OnSpecialUsed;

        // Runs on every enable, so InitializeSpecial must be called after OnEnable or its value is
        // lost.
        damage = 100.0f;
    }

    private void OnDisable()
    {
        EventManager.OnSpecialUsed -= EventManager_OnSpecialUsed;
    }

    private void EventManager_OnSpecialUsed(SpecialType type, int amount)
    {
        if (type == SpecialPowerType)
        {
            FireSpecial();
        }
    }
    /// <summary>
    /// Sets damage from the main weapon. A torpedo gets 1.5 times that damage, so 40 becomes 60. A
    /// missile gets the same damage. Other types keep the damage they already had.
    /// </summary>
    public void InitializeSpecial(float mainDamage)
    {
        switch (SpecialPowerType)
        {
            case SpecialType.Torpedo:
                damage = mainDamage * 1.5f;
                break;
            case SpecialType.Missile:
                damage = mainDamage;
                break;
        }
    }

    private void FireSpecial()
    {
        switch (SpecialPowerType)
        {
            // The flamethrower shares the torpedoes' stock and fires their fan.
            case SpecialType.Flamethrower:
            case SpecialType.Torpedo:
                var cameraTransform = Camera.main.transform;
                var cameraForward = Camera.main.transform.forward;

                // Each target lies 750 units ahead along the camera's forward with its height
                // removed, and the side targets are offset 50 units along the camera's right.
                // Normalising keeps the 750 fixed whatever the pitch. A camera looking straight
                // down gives a zero vector, so only the side offsets remain.
                OnFireCommand(transform.position + new Vector3(cameraForward.x,0,cameraForward.z).normalized * 750f + (cameraTransform.right * 50), null, true);
                OnFireCommand(transform.position +  new Vector3(cameraForward.x, 0, cameraForward.z).normalized * 750f , null, true);
                OnFireCommand(transform.position +  new Vector3(cameraForward.x, 0, cameraForward.z).normalized * 750f - (cameraTransform.right * 50), null, true);
                break;
            case SpecialType.Missile:
                OnFireCommand(transform.position, null, false);
                break;
        }
    }

    protected override GameObject SpawnProjectile()
    {
        GameObject projectile = EventManager.RequestSpawnProjectile(shell);
        SetLayer(projectile);
        return projectile;
    }
    /// <summary>
    /// Missiles go on EnemyDetection. Every other type, including ones with no case, stays on
    /// SpecialPower.
    /// </summary>
    protected override void SetLayer(GameObject go)
    {
        var layerName = "SpecialPower";

        switch (SpecialPowerType)
        {
            case SpecialType.Torpedo:
                layerName = "SpecialPower";
                break;
            case SpecialType.Airstrike:
                layerName = "SpecialPower";
                break;
            case SpecialType.Missile:
                layerName = "EnemyDetection";
                break;
        }
        UtilityFunctions.SetLayerRecursively(go, LayerMask.NameToLayer(layerName));
    }

    /// <summary>
    /// Returns true for every gun, so no gun check ever blocks a special.
    /// </summary>
    protected override bool CanAttack(Gun gun)
    {
        return true;
    }
}
