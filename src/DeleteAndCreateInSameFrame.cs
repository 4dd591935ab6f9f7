using UnityEngine;
using System.Collections;

using PathologicalGames;

public class DeleteAndCreateInSameFrame : MonoBehaviour
{
	public SpawnPool poolPrefab;	// Set it in the Inspector.
	
	void Start()
	{
		StartCoroutine(DoIt());
	}

	IEnumerator DoIt()
	{
		// Loops until the coroutine stops, which happens when this object is destroyed or
		// deactivated.
		while (true)
		{
			// create a new pool
			SpawnPool pool = Object.Instantiate(poolPrefab);

			yield return new WaitForSeconds(2);

			// Destroy the pool
			PoolManager.Pools.Destroy(pool.poolName);

			// Recreate it in the same frame - this should be allowed.
			// Create a new pool
			Object.Instantiate(poolPrefab);

			yield return new WaitForSeconds(2);
			// Also removes the pool recreated above before the next pass instantiates another.
			PoolManager.Pools.DestroyAll();
		}
	}
}
