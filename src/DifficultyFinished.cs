/*
 * Shows the end-of-difficulty result screens and handles their buttons. While enabled it listens
 * for EventManager.OnDifficultyCompleted, and the handler picks one screen from the LoadInScenes
 * flags: special missions first, then daily missions, then the normal completion screen.
 */
using UnityEngine;

using UnityEngine.UI;
using WelbeVel;
using BehaviorDesigner.Runtime;

public class DifficultyFinished : MonoBehaviour
{
	public GameObject GameCompletedScreen;
	public GameObject SpecialCompletedScreen;
	public GameObject DailyCompleteScreen;
	public GameObject HigherDifficultyAvailable;
	public GameObject CompletedHighestDifficulty;

	public Text victoryText;

	SharedInt difficulty;

	public void Start(){

    }
	
	public void OnEnable () {
		EventManager.OnDifficultyCompleted += EventManager_OnDifficultyCompleted;
	}

	public void OnDisable ()
	{
		EventManager.OnDifficultyCompleted -= EventManager_OnDifficultyCompleted;
	}

	public void LoadMainMenu ()
	{
		EventManager.LoadMenu();
	}

	public void LoadNewDifficulty ()
	{
		// Difficulty rises by one and is capped at 2, so 1 becomes 2 and 2 stays 2.
		EventManager.SetDifficulty(Mathf.Min(Singleton<LoadInScenes>.Instance.Difficulty + 1, 2));
		UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync("Mission" + Singleton<LoadInScenes>.Instance.CurrentMission);
		EventManager.SetMission(3);
		EventManager.LoadNextMission();
	}

	public void LoadMissions ()
	{
		Singleton<LoadInScenes>.Instance.ShowMissionScreen = true;
		EventManager.LoadMenu();
	}

	void EventManager_OnDifficultyCompleted ()
	{
		if (Singleton<LoadInScenes>.Instance.isSpecialMission) {
			SpecialCompletedScreen.SetActive(true);
			return;
		}

		if(Singleton<LoadInScenes>.Instance.isDailyMission){
			DailyCompleteScreen.SetActive(true);
			return;
		}

		GameCompletedScreen.SetActive(true);
		// At difficulty 2 or above there is no higher level, so the highest-difficulty panel is
		// shown instead of the offer of a higher one.
		if (Singleton<LoadInScenes>.Instance.Difficulty >= 2) {
			CompletedHighestDifficulty.SetActive(true);
		} else {
			HigherDifficultyAvailable.SetActive(true);
		}
	}
}
