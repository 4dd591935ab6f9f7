using UnityEngine;
using PathologicalGames;

/// <summary>
/// Registers RunMe against the "Audio" pool; it receives the created pool as its argument.
/// </summary>
public class OnCreatedDelegateExample : MonoBehaviour
{
	void Awake ()
	{
		// Example with single method:

		// Add a method (RunMe) to be run when a pool is created (named "Audio").
		// The pool to be created, is passed to each method ran at creation:
		PoolManager.Pools.AddOnCreatedDelegate("Audio", RunMe);

		// If the "Audio" pool doesn't already exist, it will exist after the presceding line and
		// RunMe() will have been run.
		// -or-  RunMe() will only run the next time a pool called "Audio" is created.
		
	} // End of Awake
	
	public void RunMe(SpawnPool pool)
	{
		Debug.Log("Delegate ran for pool "+pool.poolName);
	}
}
