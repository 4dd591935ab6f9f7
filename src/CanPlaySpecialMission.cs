/*
 * Runs the special mission selection screen in the same way as the regular mission screen, but
 * counts unlocks from UnlockedSpecialMissions, reads difficulty and completion from the special
 * mission tables and announces selections with EventManager.SetSpecialMission. Selecting a level
 * stores a 1-based selectedLevel, highlights its button if unlocked and corrects the stored
 * difficulty to one the mission has and has unlocked. Changing difficulty only reports the
 * difficulty and mission. StartMission loads the special scene only for an unlocked mission and
 * otherwise does nothing.
 */
using UnityEngine;

using WelbeVel;
using WelbeVel.Effects;
using System.Collections.Generic;
using WelbeVel.UI;
using UnityEngine.UI;

public class CanPlaySpecialMission : MonoBehaviour
{

	int currentSpecialMission;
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
		currentSpecialMission = LevelManager.Instance.UnlockedSpecialMissions;

		SetButtonsActive();
		SetButtonsOnClickEvents();
		// UnlockedSpecialMissions counts missions, as the regular screen's UnlockedLevels does.
		SetEpisode(currentSpecialMission);
		DifficultyToggleGroup.SelectedIndex = WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty;
	}

	protected void SetEpisode(int currentSpecialMission)
	{
		// Mission 1–3 opens page 0, 4–10 page 1, 11–17 page 2, 18–24 page 3, and 25 or more page
		// 4.
		if (currentSpecialMission < 4)
		{
			_switchMenu.SetSelection(0);
		}
		else if (currentSpecialMission < 11)
		{
			_switchMenu.SetSelection(1);
		}
		else if (currentSpecialMission < 18)
		{
			_switchMenu.SetSelection(2);
		}
		else if (currentSpecialMission < 25)
		{
			_switchMenu.SetSelection(3);
		}
		else
			_switchMenu.SetSelection(4);

		// Converts the 1-based count to the 0-based button index, as the regular screen does.
		SetSpecialMission(currentSpecialMission - 1);
	}



	protected void SetButtonsOnClickEvents()
	{
		for (int i = 0; i < buttons.Count; i++)
		{
			int tempInt = i; //Temporary int for closure
			// Each button selects its own 0-based index when clicked.
			buttons[i].OnClick.AddListener(delegate
			{
				SetSpecialMission(tempInt);
			});
		}
	}

	protected void OnMenuChanged(int index)
	{
		var _menu = _switchMenu.Menus[index];
		EventManager.SetCampain(index);

		if (EpisodeNumber != null)
		{
			EpisodeNumber.text = I2.Loc.ScriptLocalization.Get("Missions Screen/Episode Text")
				.Replace("%", (index + 1).ToString());
			if (index + 1 == 1)
			{
				EpisodeNumber.text = "教程 " + (index + 1);
			}
		}


		// Clamps the latest unlocked index into the page's range; with 5 unlocked (index 4), page
		// 0 gives 2, mission 3, and page 2 gives 10, mission 11, which is locked and skips the
		// highlight.
		int currentSpecialMission = this.currentSpecialMission - 1;
		switch (index)
		{
			//Episode 1
			case 0:
				SetSpecialMission(Mathf.Clamp(currentSpecialMission, 0, 2));
				break;
			//Episode 2
			case 1:
				SetSpecialMission(Mathf.Clamp(currentSpecialMission, 3, 9));
				break;
			//Episode 3
			case 2:
				SetSpecialMission(Mathf.Clamp(currentSpecialMission, 10, 16));
				break;
			//Episode 4
			case 3:
				SetSpecialMission(Mathf.Clamp(currentSpecialMission, 17, 23));
				break;
			//Episode 5
			case 4:
				SetSpecialMission(Mathf.Clamp(currentSpecialMission, 24, 28));
				break;
		}

	}

	protected void SetDifficultyUnlockedUI(int index)
	{
		if (LevelManager.Instance != null)
		{
			// Difficulty unlocks are read from the special mission table.
			int maxDifficulty = LevelManager.Instance.GetSpecialDifficultyUnlocked(index + 1);
			SpecialMissionDataObject mission = Singleton<Database>.Instance.GetSpecialMission(selectedLevel);

			bool completed = LevelManager.IsSpecialMissioncompleted(selectedLevel, 0);
			if (NormalCompleted != null)
				NormalCompleted.SetActive(completed);

			// Hard is shown as completed and unlocked only if the mission defines it; the same
			// holds for veteran below.
			bool hasHard = mission.HasDifficulty(1);
			completed = LevelManager.IsSpecialMissioncompleted(selectedLevel, 1);

			if (HardCompleted != null)
				HardCompleted.SetActive(completed & hasHard);

			if (HardButton != null)
			{
				var unlocked = maxDifficulty > 0 & hasHard;
				HardButton.Interactable = unlocked;

				HardLocked.SetActive(!unlocked);
			}
				

			bool hasVeteran = mission.HasDifficulty(2);
			completed = LevelManager.IsSpecialMissioncompleted(selectedLevel, 2);
			if (VeteranCompleted != null)
				VeteranCompleted.SetActive(completed & hasVeteran);

			if (VeteranButton != null)
			{
				var unlocked = (maxDifficulty > 1) & hasVeteran; 
				VeteranButton.Interactable = unlocked;

				VeteranLocked.SetActive(!unlocked);
			}
				

			// Veteran falls to hard and then, in the next check, hard falls to normal, so one call
			// can lower the difficulty by two steps.
			int currentDifficulty = Singleton<LoadInScenes>.Instance.Difficulty;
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

			// Compared against the selected difficulty.
			if (currentDifficulty != Singleton<LoadInScenes>.Instance.Difficulty)
			{
				Singleton<LoadInScenes>.Instance.Difficulty = currentDifficulty;
				DifficultyToggleGroup.SelectedIndex = currentDifficulty;

				EventManager.SetSpecialMission(selectedLevel);
			}

		}
	}
	protected void OnDifficultyChanged(int index)
	{
		// Unlike the regular screen, no SDK progress events or PlayerPrefs flags are sent here.
		EventManager.SetDifficulty(index);
		EventManager.SetSpecialMission(selectedLevel);
	}
	#endregion


	public void StartMission()
	{
		// A locked selection does nothing: no scene load and no message.
		if (selectedLevel <= LevelManager.Instance.UnlockedSpecialMissions)
		{

			Singleton<Account>.Instance.SaveShipIndex();
			EventManager.SetSpecialMission(selectedLevel);
			Singleton<LoadInScenes>.Instance.ShowAdvertisement = false;
			Singleton<LoadInScenes>.Instance.StartScenesSpecial();
		}
	}

	#region Old
	int selectedLevel;
	protected void SetSpecialMission(int index)
	{
		selectedLevel = index + 1;
		EventManager.SetSpecialMission(index + 1);

		// Index -1, from a count of 0, and any locked index skip the highlight and the difficulty
		// refresh.
		if (index < currentSpecialMission)
		{
			if (lastButton)
			{
				lastButton.SetState(WelbeVel.UI.State.Active);
			}


			buttons[index].SetState(WelbeVel.UI.State.Selected);

			lastButton = buttons[index];

			SetDifficultyUnlockedUI(index);
		}

		// The first amountTutorialLevels missions hide the hard and veteran buttons, which
		// overrides what the refresh above set.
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
			// The unlocked count is read again from LevelManager for each button.
			if (i < LevelManager.Instance.UnlockedSpecialMissions)
			{
				buttons[i].SetState(WelbeVel.UI.State.Active);
			}
			else
			{
				buttons[i].SetState(WelbeVel.UI.State.InActive);
			}
		}
	}
	#endregion

}
