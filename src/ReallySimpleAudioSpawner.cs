/*
 * Plays pooled audio from the SpawnPool on this object: one coroutine spawns the prefab at its
 * position every interval with random pitch, and an optional second one spawns the music prefab
 * three times, despawning the first and stopping the others.
 */
using UnityEngine;
using System.Collections;

public class ReallySimpleAudioSpawner : MonoBehaviour {
	public float spawnInterval=2f;
	public AudioSource prefab;
	public AudioSource musicPrefab;
	PathologicalGames.SpawnPool pool;
	// Use this for initialization
	void Start () {
		// Both coroutines depend on this pool.
		pool = GetComponent<PathologicalGames.SpawnPool>();
		StartCoroutine(Spawner());
		if(musicPrefab!=null)
		{
			StartCoroutine(MusicSpawner());
		}
	}
	
	IEnumerator MusicSpawner () {
		AudioSource music=pool.Spawn(musicPrefab);
		yield return new WaitForSeconds(2);
		pool.Despawn(music.transform);

		yield return new WaitForSeconds(1);
		
		music=pool.Spawn(musicPrefab);
		yield return new WaitForSeconds(2);
		
		// This instance is stopped rather than despawned.
		music.Stop();
		
		yield return new WaitForSeconds(1);
		
		music=pool.Spawn(musicPrefab);
		yield return new WaitForSeconds(2);
		music.Stop();
	}
	
	
	IEnumerator Spawner () {
		while (true) {
			// Each spawn gets a pitch from 0.7 to 1.4.
			pool.Spawn(prefab, transform.position, transform.rotation).pitch=Random.Range(0.7f,1.4f);
			yield return new WaitForSeconds(spawnInterval);
		}
	}
}
