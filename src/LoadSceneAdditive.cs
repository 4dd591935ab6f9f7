/*
 * Loads each scene named in Scenes additively when the object wakes, then makes the first one
 * active.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class LoadSceneAdditive : MonoBehaviour
{
	public string[] Scenes;

	// Use this for initialization
	void Awake()
	{
		StartCoroutine(LoadScenes());
	}

	IEnumerator LoadScenes()
	{
		if (Scenes.Length > 0)
		{
			SceneManager.LoadScene(Scenes[0], LoadSceneMode.Additive);

			for (int s = 1; s < Scenes.Length; ++s)
			{
				SceneManager.LoadScene(Scenes[s], LoadSceneMode.Additive);
			}

			// LoadScene finishes on the next frame, so this wait lets the first scene be found and
			// made active.
			yield return null;

			SceneManager.SetActiveScene(SceneManager.GetSceneByName(Scenes[0]));
		}
	}
}
