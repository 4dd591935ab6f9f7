// Stand-in for Path-o-logical's PoolManager: named pools that spawn and reuse instances (plugin not available here).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();

        static PoolManager()
        {
            EngineHost.Resetting += Pools.Reset;
        }
    }

    // Every live pool by poolName; pools add and remove themselves.
    public class SpawnPoolsDict : Dictionary<string, SpawnPool>
    {
        public delegate void OnCreatedDelegate(SpawnPool pool);

        readonly Dictionary<string, OnCreatedDelegate> onCreated = new Dictionary<string, OnCreatedDelegate>();

        // Runs at once if the pool exists, and again each time a pool of that name is created.
        public void AddOnCreatedDelegate(string poolName, OnCreatedDelegate createdDelegate)
        {
            onCreated[poolName] = onCreated.TryGetValue(poolName, out OnCreatedDelegate d) ? d + createdDelegate : createdDelegate;
            if (TryGetValue(poolName, out SpawnPool pool))
            {
                createdDelegate(pool);
            }
        }

        // Frees the name at once, so a pool of the same name may be created in this frame.
        public bool Destroy(string poolName)
        {
            if (!Remove(poolName, out SpawnPool pool))
            {
                Debug.LogError("PoolManager: no pool named " + poolName);
                return false;
            }
            Object.Destroy(pool.gameObject);
            return true;
        }

        public void DestroyAll()
        {
            foreach (SpawnPool pool in new List<SpawnPool>(Values))
            {
                Object.Destroy(pool.gameObject);
            }
            Clear();
        }

        internal void Created(SpawnPool pool)
        {
            this[pool.poolName] = pool;
            if (onCreated.TryGetValue(pool.poolName, out OnCreatedDelegate d))
            {
                d(pool);
            }
        }

        internal void Gone(SpawnPool pool)
        {
            if (TryGetValue(pool.poolName, out SpawnPool current) && current == pool)
            {
                Remove(pool.poolName);
            }
        }

        internal void Reset()
        {
            Clear();
            onCreated.Clear();
        }
    }

    // Spawned instances sit under the pool; a despawned one is kept inactive for the next spawn of its prefab.
    public sealed class SpawnPool : MonoBehaviour
    {
        public string poolName = "";

        List<Transform> spawned;
        Dictionary<Transform, Transform> prefabOf; // instance to the prefab it came from
        Dictionary<Transform, Queue<Transform>> despawned; // prefab to its idle instances

        void Awake()
        {
            spawned = new List<Transform>();
            prefabOf = new Dictionary<Transform, Transform>();
            despawned = new Dictionary<Transform, Queue<Transform>>();
            PoolManager.Pools.Created(this);
        }

        void OnDestroy()
        {
            PoolManager.Pools.Gone(this);
        }

        public Transform Spawn(GameObject prefab)
        {
            return Spawn(prefab.transform, prefab.transform.position, prefab.transform.rotation);
        }

        public AudioSource Spawn(AudioSource prefab)
        {
            return Spawn(prefab.transform, prefab.transform.position, prefab.transform.rotation).GetComponent<AudioSource>();
        }

        public AudioSource Spawn(AudioSource prefab, Vector3 pos, Quaternion rot)
        {
            return Spawn(prefab.transform, pos, rot).GetComponent<AudioSource>();
        }

        // A particle instance is played on spawn.
        public ParticleSystem Spawn(ParticleSystem prefab, Vector3 pos, Quaternion rot)
        {
            ParticleSystem instance = Spawn(prefab.transform, pos, rot).GetComponent<ParticleSystem>();
            instance.Play();
            return instance;
        }

        public void Despawn(Transform instance)
        {
            if (!spawned.Remove(instance))
            {
                Debug.LogWarning("SpawnPool " + poolName + ": " + instance.name + " was not spawned by this pool");
                return;
            }
            Message(instance, "OnDespawned");
            instance.gameObject.SetActive(false);
            despawned[prefabOf[instance]].Enqueue(instance);
        }

        public void Despawn(Transform instance, float seconds)
        {
            StartCoroutine(DespawnLater(instance, seconds));
        }

        public bool IsSpawned(Transform instance)
        {
            return spawned.Contains(instance);
        }

        Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            if (!despawned.TryGetValue(prefab, out Queue<Transform> idle))
            {
                idle = despawned[prefab] = new Queue<Transform>();
            }
            Transform instance = null;
            while (instance == null && idle.Count > 0)
            {
                instance = idle.Dequeue(); // destroyed ones are skipped
            }
            if (instance == null)
            {
                instance = Object.Instantiate(prefab.gameObject, pos, rot, transform).transform;
                prefabOf[instance] = prefab;
            }
            instance.SetParent(transform);
            instance.position = pos;
            instance.rotation = rot;
            instance.gameObject.SetActive(true);
            spawned.Add(instance);
            Message(instance, "OnSpawned");
            return instance;
        }

        IEnumerator DespawnLater(Transform instance, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            if (IsSpawned(instance))
            {
                Despawn(instance);
            }
        }

        // Like the plugin's broadcast: every script of the instance and its children may take the message, none must.
        void Message(Transform instance, string message)
        {
            foreach (MonoBehaviour b in instance.GetComponentsInChildren<MonoBehaviour>())
            {
                EngineHost.Call(b, message, this);
            }
        }
    }
}
