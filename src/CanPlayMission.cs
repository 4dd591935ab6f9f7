/*
 * Drives the mission selection screen: level buttons are marked unlocked up to LevelManager's
 * UnlockedLevels count, and the screen opens on the episode page that holds the latest unlocked
 * level. Selecting a level, by button or by switching pages, stores a 1-based selectedLevel,
 * reports it to EventManager and refreshes the difficulty widgets. That refresh lowers the stored
 * difficulty when the mission lacks it or it is not yet unlocked. Changing difficulty also sends
 * SDK progress events and records first picks in PlayerPrefs. StartMission loads the scene only
 * for an unlocked level.
 */
using UnityEngine;

using WelbeVel;
using WelbeVel.Effects;
using System.Collections.Generic;
using WelbeVel.UI;
using UnityEngine.UI;

public class CanPlayMission : MonoBehaviour
{

	int currentLevel;
	ButtonStateGroup lastButton;

	public List<ButtonStateGroup> buttons = new List<ButtonStateGroup>();

	public int amountTutorialLevels = 3;

	public WelbeVel.UI.UIToggleGroup DifficultyToggleGroup;
	#region New




	protected WelbeVel.UI.UISwitchMenu _switchMenu;
	[Header("UI")]
	public Text EpisodeNumber;
	[Space]
	public GameObject NormalCompleted;
	public GameObject HardCompleted;
	public GameObject VeteranCompleted;

	public GameObject HardLocked;
	public GameObject VeteranLocked;

	public UIButton HardButton;
	public UIButton VeteranButton;
	protected virtual void Awake()
	{
		_switchMenu = GetComponent<WelbeVel.UI.UISwitchMenu>();
		_switchMenu.OnIndexChanged.AddListener(OnMenuChanged);


		if (DifficultyToggleGroup != null)
		{
			DifficultyToggleGroup.OnSelected += OnDifficultyChanged;
		}
	}


	void Start()
	{
		// UnlockedLevels is a count of levels, so it is also the 1-based number of the latest
		// unlocked level.
		currentLevel = LevelManager.Instance.UnlockedLevels;

		SetButtonsActive();
		SetButtonsOnClickEvents();
		SetEpisode(currentLevel);
		DifficultyToggleGroup.SelectedIndex = WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty;
	}

	protected void SetEpisode(int currentLevel)
	{

		// The bounds match the clamps in OnMenuChanged: levels 1–3 are page 0, 4–10 page 1, 11–17
		// page 2, 18–24 page 3 and 25 and up page 4. With 12 unlocked, page 2 opens and level 12
		// is selected.
		if (currentLevel < 4)
		{
			_switchMenu.SetSelection(0);
		}
		else if (currentLevel < 11)
		{
			_switchMenu.SetSelection(1);
		}
		else if (currentLevel < 18)
		{
			_switchMenu.SetSelection(2);
		}
		else if (currentLevel < 25)
		{
			_switchMenu.SetSelection(3);
		}
		else
		{
			_switchMenu.SetSelection(4);
		}
		
		// Converts the 1-based count to a 0-based button index; with a count of 0 the index is -1,
		// which fails the unlocked check in SetMission, so no button is touched.
		SetMission(currentLevel - 1);
	}



	protected void SetButtonsOnClickEvents()
	{
		for (int i = 0; i < buttons.Count; i++)
		{
			int tempInt = i; //Temporary int for closure
			// Each button selects its own 0-based index when clicked.
			buttons[i].OnClick.AddListener(delegate
			{
				SetMission(tempInt);
			});
		}
	}

	protected void OnMenuChanged(int index)
	{
		var _menu = _switchMenu.Menus[index];
		EventManager.SetCampain(index);

		if (EpisodeNumber != null)
		{
			// The localized text has "%" replaced by the 1-based episode number; the first episode
			// is then overwritten with a fixed label.
			EpisodeNumber.text = I2.Loc.ScriptLocalization.Get("Missions Screen/Episode Text")
				.Replace("%", (index + 1).ToString());
			if (index + 1 == 1)
			{
				EpisodeNumber.text = "教程 " + (index + 1);
			}
		}


		// Picks the latest unlocked level if it lies in the shown episode, otherwise that
		// episode's nearest end. With 12 unlocked (index 11), page 1 gives Clamp(11, 3, 9) = 9,
		// level 10; page 3 gives 17, level 18, which is locked, so SetMission skips the button and
		// difficulty refresh.
		int currentLevel = this.currentLevel - 1;
		switch (index)
		{
			//Episode 1
			case 0:
				SetMission(Mathf.Clamp(currentLevel, 0, 2));
				break;
			//Episode 2
			case 1:
				SetMission(Mathf.Clamp(currentLevel, 3, 9));
				break;
			//Episode 3
			case 2:
				SetMission(Mathf.Clamp(currentLevel, 10, 16));
				break;
			//Episode 4
			case 3:
				SetMission(Mathf.Clamp(currentLevel, 17, 23));
				break;
			//Episode 5
			case 4:
				SetMission(Mathf.Clamp(currentLevel, 24, 28));
				break;
		}

	}

	protected void SetDifficultyUnlockedUI(int index)
	{
		if (LevelManager.Instance != null)
		{
			// Read against the checks below, 0 allows only normal, 1 adds hard and 2 adds veteran.
			int maxDifficulty = LevelManager.Instance.GetDifficultyUnlocked(index + 1);
			MissionDataObject mission = Singleton<Database>.Instance.GetMission(selectedLevel);

			bool completed = LevelManager.IsLevelCompleted(selectedLevel, 0);
			if (NormalCompleted != null)
				NormalCompleted.SetActive(completed);

			bool hasHard = mission.HasDifficulty(1);
			completed = LevelManager.IsLevelCompleted(selectedLevel, 1);

			if (HardCompleted != null)
				HardCompleted.SetActive(completed & hasHard);

			if (HardButton != null)
			{
				// A difficulty counts as unlocked only when the mission defines it and the unlock
				// level reaches it.
				var unlocked = maxDifficulty > 0 & hasHard;
				HardButton.Interactable = unlocked;

				HardLocked.SetActive(!unlocked);
			}
				

			bool hasVeteran = mission.HasDifficulty(2);
			completed = LevelManager.IsLevelCompleted(selectedLevel, 2);
			if (VeteranCompleted != null)
				VeteranCompleted.SetActive(completed & hasVeteran);

			if (VeteranButton != null)
			{
				var unlocked = (maxDifficulty > 1) & hasVeteran; 
				VeteranButton.Interactable = unlocked;

				VeteranLocked.SetActive(!unlocked);
			}
				

			int currentDifficulty = Singleton<LoadInScenes>.Instance.Difficulty;
			// The two checks run in order, so a stored veteran choice can fall to hard and then to
			// normal in one call when neither is available.
			if (currentDifficulty == 2)
			{
				if (!hasVeteran || maxDifficulty < 2)
				{
					currentDifficulty = 1;
				}
			}

			if (currentDifficulty == 1)
			{
				if (!hasHard || maxDifficulty < 1)
				{
					currentDifficulty = 0;
				}
			}

			// Writes back and moves the toggle only when the result differs from the selected
			// difficulty.
			if (currentDifficulty != Singleton<LoadInScenes>.Instance.Difficulty)
			{
				Singleton<LoadInScenes>.Instance.Difficulty = currentDifficulty;
				DifficultyToggleGroup.SelectedIndex = currentDifficulty;

				// The mission is announced again after the difficulty is rewritten.
				EventManager.SetMission(selectedLevel);
			}

		}
	}
	protected void OnDifficultyChanged(int index)
	{
		EventManager.SetDifficulty(index);
		EventManager.SetMission(selectedLevel);

		if (index == 0)
		{//常规
			UnityCallSDK.U3dCallSDKGameProgress("Mission_Nom", selectedLevel.ToString(), null, null, null);
			Debug.Log("MessageID.Mission_Hard = Mission_Hard    ==== selectedLevel=" + selectedLevel);

			// The key joins level and difficulty, for example "Mission5_1" for hard on level 5;
			// setting it to 1 makes the follow-up progress event fire only on the first pick of
			// that pair.
			if (PlayerPrefs.GetInt("Mission" + selectedLevel + "_" + index) == 0)
			{
				PlayerPrefs.SetInt("Mission" + selectedLevel + "_" + index, 1);
				Debug.Log("任务 :" + PlayerPrefs.GetInt("Mission" + selectedLevel + "_" + index));
				UnityCallSDK.U3dCallSDKGameProgress("Mission_NomPlayer", selectedLevel.ToString(), null, null, null);
			}

		}
		else if (index == 1)
		{
			Debug.Log("MessageID.Mission_Hard = Mission_Hard    ==== selectedLevel=" + selectedLevel);
			UnityCallSDK.U3dCallSDKGameProgress("Mission_Hard", selectedLevel.ToString(), null, null, null);
			if (PlayerPrefs.GetInt("Mission" + selectedLevel + "_" + index) == 0)
			{
				PlayerPrefs.SetInt("Mission" + selectedLevel + "_" + index, 1);
				Debug.Log("任务 :" + PlayerPrefs.GetInt("Mission" + selectedLevel + "_" + index));
				UnityCallSDK.U3dCallSDKGameProgress("Mission_HardPlayer", selectedLevel.ToString(), null, null, null);
			}
		}
		else if (index == 2)
		{//困难
			Debug.Log("MessageID.Mission_Veteran = Mission_Veteran    ==== selectedLevel=" + selectedLevel);
			UnityCallSDK.U3dCallSDKGameProgress("Mission_Veteran", selectedLevel.ToString(), null, null, null);
			if (PlayerPrefs.GetInt("Mission" + selectedLevel + "_" + index) == 0)
			{
				PlayerPrefs.SetInt("Mission" + selectedLevel + "_" + index, 1);
				Debug.Log("任务 :" + PlayerPrefs.GetInt("Mission" + selectedLevel + "_" + index));
				UnityCallSDK.U3dCallSDKGameProgress("Mission_VeteranPlayer", selectedLevel.ToString(), null, null, null);
			}
		}
		Debug.Log("任务 :Mission" + selectedLevel + "_难度:" + index);
	}
	#endregion



    public void StartMission()
    {
	    Debug.LogError("SlelectedLevel:"+selectedLevel);
	    // The selection is stored before the unlock check, so it is kept even when the launch is
	    // refused.
	    PlayerPrefsManager.SelectSceneIndex = selectedLevel;
		// A locked level shows a message dialog instead of starting.
		if (selectedLevel <= LevelManager.Instance.UnlockedLevels)
        {

			Singleton<Account>.Instance.SaveShipIndex();
			EventManager.SetMission(selectedLevel);
			Singleton<LoadInScenes>.Instance.ShowAdvertisement = false;
			Singleton<LoadInScenes>.Instance.StartScenes();
        }
		else{
			Debug.Log("无法进入关卡");
			DialogMgr.Instance.ShowText("无法进入关卡");
		}

    }

	int selectedLevel;
	protected void SetMission(int index)
	{
		// selectedLevel is 1-based while index matches the 0-based button list.
		selectedLevel = index + 1;
		EventManager.SetMission(index + 1);

		// Only unlocked buttons get highlighted; the previously selected button goes back to
		// Active first.
		if (index < currentLevel)
		{
			if (lastButton)
			{
				lastButton.SetState(WelbeVel.UI.State.Active);
			}


			buttons[index].SetState(WelbeVel.UI.State.Selected);

			lastButton = buttons[index];

			SetDifficultyUnlockedUI(index);
		}

		// Levels up to amountTutorialLevels, 3 by default, hide the hard and veteran buttons; this
		// runs after the difficulty refresh, so it sets their final visibility.
		if (selectedLevel <= amountTutorialLevels)
		{
			HardButton.gameObject.SetActive(false);
			VeteranButton.gameObject.SetActive(false);
		}

		else
		{
			HardButton.gameObject.SetActive(true);
			VeteranButton.gameObject.SetActive(true);
		}
	}

	void SetButtonsActive()
	{
		for (int i = 0; i < buttons.Count; i++)
		{
			buttons[i].SetText((i + 1).ToString());
			// Buttons below the unlocked count become Active and the rest InActive; labels are
			// 1-based.
			if (i < LevelManager.Instance.UnlockedLevels)
			{
				buttons[i].SetState(WelbeVel.UI.State.Active);
			}
			else
			{
				buttons[i].SetState(WelbeVel.UI.State.InActive);
			}
		}
	}
}
