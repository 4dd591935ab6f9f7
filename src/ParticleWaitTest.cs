// NOTE: Unit testing is not possible with MonoBehavior scripts. 
// So, dump this script somewhere where it can be reused and reverted.  

using UnityEngine;
using System.Collections;
using PathologicalGames;

/// <summary>
/// Loops forever: spawns a particle prefab, waits until it has finished, then tries a delayed
/// despawn and spawns again.
/// </summary>
public class ParticleWaitTest : MonoBehaviour
{
    public float spawnInterval = 0.25f;

    public string particlesPoolName;
    public ParticleSystem particleSystemPrefab;


    IEnumerator Start()
    {
        SpawnPool particlesPool = PoolManager.Pools[particlesPoolName];
        ParticleSystem prefab = particleSystemPrefab;
        Vector3 prefabXform = particleSystemPrefab.transform.position;
        Quaternion prefabRot = particleSystemPrefab.transform.rotation;

        while (true)
        {
            yield return new WaitForSeconds(spawnInterval);

            ParticleSystem emitter = particlesPool.Spawn(prefab, prefabXform, prefabRot);

            // Checks every 3 seconds; IsAlive(true) also counts child systems.
            while (emitter.IsAlive(true))
                yield return new WaitForSeconds(3f);

            // Now try the despawn with spawn delay
            ParticleSystem emitterB = particlesPool.Spawn(prefab, prefabXform, prefabRot);
            // Despawns after 2 seconds, and the wait that follows lets the next spawn take place
            // once that has happened.
            particlesPool.Despawn(emitterB.transform, 2f);
            yield return new WaitForSeconds(2f);

            particlesPool.Spawn(prefab, prefabXform, prefabRot);
        }
    }
}
