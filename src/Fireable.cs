using UnityEngine;
using WelbeVel.Utility;

/// <summary>
/// A weapon: on a fire command each of its Guns that can attack fires one shell, taken from the
/// projectile pool through EventManager.RequestSpawnProjectile, at the target.
/// </summary>
public class Fireable : MonoBehaviour
{
    [Header("Weapon")]
    public float damage = 10f;
    public GameObject shell;
    public Gun[] Guns;

    // Speed of the shells that fly straight (those with an IDirectionMover).
    public float ShellSpeed = 300f;

    /// <summary>
    /// Fires at targetTransform's position when one is given, else at target; useDamageRadius
    /// makes the shells also damage what is around the hit.
    /// </summary>
    public void OnFireCommand(Vector3 target, Transform targetTransform, bool useDamageRadius)
    {
        if (targetTransform)
        {
            target = targetTransform.position;
        }

        int fired = 0;
        foreach (Gun gun in Guns)
        {
            if (CanAttack(gun))
            {
                Fire(gun, AimAt(target), useDamageRadius);
                fired++;
            }
        }

        if (fired > 0)
        {
            OnFired(fired);
        }
    }

    /// <summary>
    /// The shell is placed at the gun before it is set, because shells start their flight from
    /// where they are.
    /// </summary>
    protected void Fire(Gun gun, Vector3 target, bool useDamageRadius)
    {
        GameObject go = SpawnProjectile();
        go.transform.position = gun.transform.position;
        go.transform.rotation = gun.transform.rotation;

        IDirectionMover mover = go.GetComponent<IDirectionMover>();
        if (mover != null)
        {
            mover.Speed = ShellSpeed;
            mover.Direction = (target - gun.transform.position).normalized * ShellSpeed;
        }

        go.GetComponent<Projectile>().SetProjectile(gun.transform, target, damage, useDamageRadius);
        gun.Reload();
    }

    protected virtual GameObject SpawnProjectile()
    {
        GameObject go = EventManager.RequestSpawnProjectile(shell);
        SetLayer(go);
        return go;
    }

    /// <summary>
    /// Shells fly on the layer of the object that fires them.
    /// </summary>
    protected virtual void SetLayer(GameObject go)
    {
        UtilityFunctions.SetLayerRecursively(go, gameObject.layer);
    }

    protected virtual bool CanAttack(Gun gun)
    {
        return gun.IsLoaded;
    }

    protected virtual Vector3 AimAt(Vector3 target)
    {
        return target;
    }

    protected virtual void OnFired(int shells)
    {
    }
}
