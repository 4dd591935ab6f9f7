using UnityEngine;
using PathologicalGames;

// This is just a simple component that gets added to the prefab at runtime when spawning. This way
// Despawn() doesn't have to do the expensive search for the script at despawn time, it could even be cached.
// An alternative is for the script to already be attached to the prefab being spawned.

[AddComponentMenu("_PathologicalGames/Examples/OnSpawned Example")]
public class OnSpawnedExample : MonoBehaviour
{
	/// <summary>
	/// Called by the pool on spawn and despawn of this instance, so state can be set up or reset at
	/// those points instead of in Start or OnDestroy.
	/// </summary>
	void OnSpawned( SpawnPool pool )
	{
		Debug.Log($"OnSpawnedExample | OnSpawned running for '{base.name}' in pool '{pool.poolName}'.");
	}
	
	
	void OnDespawned( SpawnPool pool )
	{
		Debug.Log($"OnSpawnedExample | OnDespawned unning for '{base.name}' in pool '{pool.poolName}'.");
	}	
}
