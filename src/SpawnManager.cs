/*
 * Routes the spawn and despawn requests raised through EventManager to two pools, "Projectiles"
 * and "Ships". It listens only while enabled. Each pool is looked up in Start, and looked up again
 * inside any handler that runs before Start has filled it. Spawn handlers return the pooled
 * GameObject to whoever raised the event. Despawn handlers hand the transform back to the matching
 * pool.
 */
using PathologicalGames;
using UnityEngine;

public class SpawnManager : MonoBehaviour
{

    SpawnPool projectilePool;
    SpawnPool ShipsPool;

    private void OnEnable()
    {
        EventManager.OnRequestSpawnProjectile += EventManager_OnRequestSpawnProjectile;
        EventManager.OnDespawnProjectile += EventManager_OnDespawnProjectile;
        EventManager.OnRequestEnemy += EventManager_OnRequestEnemy;
        EventManager.OnShipRecycle += EventManager_OnEnemyRecycle;
    }
    private void OnDisable()
    {
        EventManager.OnRequestSpawnProjectile -= EventManager_OnRequestSpawnProjectile;
        EventManager.OnDespawnProjectile -= EventManager_OnDespawnProjectile;
        EventManager.OnRequestEnemy -= EventManager_OnRequestEnemy;
        EventManager.OnShipRecycle -= EventManager_OnEnemyRecycle;
    }

    // Use this for initialization
    void Start()
    {
        projectilePool = PoolManager.Pools["Projectiles"];
        ShipsPool = PoolManager.Pools["Ships"];
    }

    /// <summary>
    /// Spawns a ship from the prefab the requester passes in, so one pool serves every ship type.
    /// </summary>
    GameObject EventManager_OnRequestEnemy(GameObject item)
    {
        if (ShipsPool == null)
        {
            ShipsPool = PoolManager.Pools["Ships"];
        }
        return ShipsPool.Spawn(item).gameObject;
    }

    void EventManager_OnEnemyRecycle(Transform item)
    {
        // A destroyed or missing transform is ignored instead of being passed to the pool.
        if (item == null) return;
        if (ShipsPool == null)
        {
            ShipsPool = PoolManager.Pools["Ships"];
        }

        if (ShipsPool != null)
        {
            // Moves the ship under this manager first, so a ship recycled from inside another
            // hierarchy is not left attached to it.
            item.SetParent(transform);
            ShipsPool.Despawn(item.transform);
        }
    }

    GameObject EventManager_OnRequestSpawnProjectile(GameObject item)
    {
        if (projectilePool == null)
        {
            projectilePool = PoolManager.Pools["Projectiles"];
        }
        return projectilePool.Spawn(item).gameObject;
    }

    void EventManager_OnDespawnProjectile(GameObject item)
    {
        if (projectilePool == null)
        {
            projectilePool = PoolManager.Pools["Projectiles"];
        }
        // IsSpawned filters out objects this pool never spawned and objects it has already
        // despawned, so repeated despawn requests for one projectile do nothing.
        if (projectilePool != null && projectilePool.IsSpawned(item.transform))
        {
            projectilePool.Despawn(item.transform);
        }
    }
}
