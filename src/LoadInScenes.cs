/*
 * Loads and unloads the game's scenes for campaign missions, special missions, daily missions,
 * endless mode and the menu, driven by EventManager events. Each load method records the start
 * time, sets PlayerPrefsManager.isLoading and a SceneType, shows the loading screen and gives a
 * callback to the SDK's Loading. Whichever runs first, that callback or the five-second fallback
 * in Update, clears the flag and queues the scene loads. ProcessSceneLoading waits on the queued
 * operations in asyncOperators, then ends the loading screen and raises OnDoneHandler. The
 * restart, next-mission and menu handlers unload the current scenes before loading again.
 */
using System.Collections;
using System.Collections.Generic;
using WelbeVel.LoadingScreen;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using BehaviorDesigner.Runtime;

public class LoadInScenes : WelbeVel.Singleton<LoadInScenes>
{
	public string selectedCampaign = "";
	public string selectedMission = "";

	/// <summary>
	/// Mission number used to build the "Mission" + n scene name; Awake starts it at 1.
	/// </summary>
	[HideInInspector]
	public int CurrentMission
	{
		get;
		protected set;
	}

	/// <summary>
	/// One-based campaign number that GetCampaignName turns into a "Campaign..." scene name.
	/// </summary>
	[HideInInspector]
	public int CurrentCampaign
	{
		get;
		protected set;
	}

	/// <summary>
	/// Number appended to "SpecialMission" when isSpecialMission is set.
	/// </summary>
	[HideInInspector]
	public int CurrentSpecialMission
	{
		get;
		protected set;
	}

	[HideInInspector]
	public int Difficulty = 0;

    /// <summary>
    /// Read when loading ends: when false, the loading screen is hidden instead of running
    /// LoadFake. Daily missions set it false, and the hide branch sets it back to true.
    /// </summary>
    public bool ShowAdvertisement = true;

	public bool ShowMissionScreen = true;

	/// <summary>
	/// Pending scene loads that ProcessSceneLoading waits on; each load method clears it before
	/// queuing new operations.
	/// </summary>
	private List<AsyncOperation> asyncOperators = new List<AsyncOperation>();

	/// <summary>
	/// Selects the daily branch of UnloadMissionScenes, which clears it after unloading.
	/// </summary>
	public bool isDailyMission = false;

	public bool isSpecialMission = false;

	public int dailyMissionNumber = 0;

    /// <summary>
    /// Daily mission number; it picks the Mission scene and, by range, the campaign scene.
    /// </summary>
    private int dmNumber = 0;

	/// <summary>
	/// Gate for StartScenes and for restarting endless mode, read once in Awake.
	/// </summary>
	private bool isLoading = false;

	private int currentLevel = 1;
	public int CurrentLevel
	{
		get { return currentLevel; }
	}

	protected override void Awake()
	{	
		base.Awake();

		CurrentMission = 1;
		CurrentCampaign = 1;
		// GetInt returns 0 when the key is missing, so loading is enabled unless a nonzero value
		// was stored.
		isLoading = PlayerPrefs.GetInt("IsTrue") == 0;
	}

	/// <summary>
	/// Handlers are attached only while enabled and detached in OnDisable, so a disabled instance
	/// ignores these events.
	/// </summary>
	private void OnEnable()
	{
		EventManager.OnSetCampaign += EventManager_SetCampaign;
		EventManager.OnSetDifficulty += EventManager_SetDifficulty;
		EventManager.OnSetMission += EventManager_SetMission;
		EventManager.OnSetSpecialMission += EventManager_SetSpecialMission;
		EventManager.OnLoadNextMission += EventManager_LoadNextMission;
		EventManager.OnRestartMission += EventManager_RestartMission;
		EventManager.OnLoadMenu += EventManager_LoadMenu;
		EventManager.OnRestartEndless += EventManager_RestartEndless;
	}

	private void OnDisable()
	{
		EventManager.OnSetCampaign -= EventManager_SetCampaign;
		EventManager.OnSetDifficulty -= EventManager_SetDifficulty;
		EventManager.OnSetMission -= EventManager_SetMission;
		EventManager.OnSetSpecialMission -= EventManager_SetSpecialMission;
		EventManager.OnLoadNextMission -= EventManager_LoadNextMission;
		EventManager.OnRestartMission -= EventManager_RestartMission;
		EventManager.OnLoadMenu -= EventManager_LoadMenu;
		EventManager.OnRestartEndless -= EventManager_RestartEndless;
	}

	#region Event Handlers
	private void EventManager_SetCampaign(int item)
	{
		// Converts the zero-based index from the event to the one-based campaign number, e.g. 0
		// becomes 1, which names Bulge.
		CurrentCampaign = item + 1;
	}

	private void EventManager_SetMission(int item)
	{
		CurrentMission = item;
		// Picking a regular mission leaves daily and special modes, so loading and unloading use
		// the Mission scene.
		isDailyMission = false;
		isSpecialMission = false;
	}

	private void EventManager_SetSpecialMission(int item)
	{
		CurrentSpecialMission = item;
		// Only sets the flag; the SpecialMission scene is chosen when a load method runs.
		isSpecialMission = true;
	}

	private void EventManager_SetDifficulty(SharedInt item)
	{
		Debug.Log("Difficulty is now: " + item.Value);
		// The value is shared through Behavior Designer's global variables as DifficultyLevel and
		// also kept locally.
		GlobalVariables.Instance.SetVariable("DifficultyLevel", item);
		Difficulty = item.Value;
	}
	#endregion

	public void StartScenes()
	{
		Debug.Log ("----------------------------startScene");
		// Does nothing when isLoading was false at Awake.
		if (isLoading)
		{
			LoadScenes();
		}
	}

	public void StartScenesSpecial()
	{
		UnityCallSDK.U3dCallSDKGameProgress("Specia", null, null, null, null);

		// The SpecialPlayer key makes the second progress report fire only the first time, as long
		// as the saved prefs keep it.
		if (PlayerPrefs.GetInt("SpecialPlayer") == 0)
		{
			PlayerPrefs.SetInt("SpecialPlayer", 1);
			UnityCallSDK.U3dCallSDKGameProgress("SpecialPlayer", null, null, null, null);
		}
		if (isLoading)
		{
			LoadScenesSpecial();
		}
	}

	private void UnloadBaseScenes()
	{
		// Each scene is unloaded only when loaded, so Unity is never asked to unload a scene that
		// isn't open.
		if (SceneManager.GetSceneByName("Essentials").isLoaded)
		{
			SceneManager.UnloadSceneAsync("Essentials");
		}

		if (SceneManager.GetSceneByName("VictoryAnimation").isLoaded)
		{
			SceneManager.UnloadSceneAsync("VictoryAnimation");
		}

		if (SceneManager.GetSceneByName("DefeatAnimation").isLoaded)
		{
			SceneManager.UnloadSceneAsync("DefeatAnimation");
		}

		if (SceneManager.GetSceneByName("EndlessClearAnimation").isLoaded)
		{
			SceneManager.UnloadSceneAsync("EndlessClearAnimation");
		}

		if (SceneManager.GetSceneByName("EndlessFailAnimation").isLoaded)
		{
			SceneManager.UnloadSceneAsync("EndlessFailAnimation");
		}
	}

	/// <summary>
	/// For special missions, the special scene is unloaded and the campaign scene is taken as
	/// CampaignBulge. With forceUnload the campaign scene is removed outright. Otherwise it goes
	/// only when no mission scene was loaded, the level is the last one and the campaign scene is
	/// loaded.
	/// </summary>
	private void UnloadMissionScenes(int mission, int campaign, bool forceUnload = false)
	{
		if (!isDailyMission)
		{
			string mScene = "Mission" + mission;
			string sScene = "SpecialMission" + CurrentSpecialMission;
			string cScene = "Campaign" + GetCampaignName(campaign);
			bool loaded = false;
			bool isLast = LevelManager.IsLastLevelOfCampaign(mission, mission);

			if (isSpecialMission)
			{
				// Clearing the flag here is why the restart handler saves it first.
				SceneManager.UnloadSceneAsync(sScene);
				cScene = "CampaignBulge";
				isSpecialMission = false;
			}

			// We need to check whether we're finished with the Missions scene. Only then will we unload the campaign
			if (mission >= 0)
			{
				// loaded records whether the mission scene was still present; if it was, the
				// campaign scene is kept.
				if ((loaded = SceneManager.GetSceneByName(mScene).isLoaded))
				{
					SceneManager.UnloadSceneAsync(mScene);
				}
			}

			if (forceUnload)
			{
				SceneManager.UnloadSceneAsync(cScene);
			}
			else
			{
				if (!loaded && isLast && campaign >= 0 && SceneManager.GetSceneByName(cScene).isLoaded)
				{
					SceneManager.UnloadSceneAsync(cScene);
				}
			}
		}
		else
		{
			// Ranges match LoadDailyMission: dmNumber 12 is not below 11 but is below 18, so
			// CampaignElAlamein is unloaded.
			SceneManager.UnloadSceneAsync("Mission" + dmNumber);

			if (dmNumber < 11)
			{
				SceneManager.UnloadSceneAsync("CampaignBaltics");
			}
			else if(dmNumber<18)
			{
				SceneManager.UnloadSceneAsync("CampaignElAlamein");
			}
			else
			{
				SceneManager.UnloadSceneAsync("CampaignBulge");
			}

			isDailyMission = false;
		}
	}

	private void UnloadEndless()
	{
		if (SceneManager.GetSceneByName("CampaignBulge").isLoaded)
		{
			SceneManager.UnloadSceneAsync("CampaignBulge");
		}

		if (SceneManager.GetSceneByName("Endless").isLoaded)
		{
			SceneManager.UnloadSceneAsync("Endless");
		}
	}

	/// <summary>
	/// Endless mode always builds on CampaignBulge and resets mission and campaign to 1.
	/// </summary>
	public void LoadEndless()
	{
        PlayerPrefsManager.SelectSceneIndex = 0;
        Debug.LogError("进入无尽模式");
		_timer = Time.realtimeSinceStartup;
		PlayerPrefsManager.isLoading = true;
		sceneIndexType = SceneType.Endless;
		CurrentMission = 1;
		CurrentCampaign = 1;

		// Tweens are stopped before scenes change, so none keep running on objects about to be
		// destroyed.
		DOTween.KillAll();

		asyncOperators.Clear();

		WelbeVel.Singleton<LoadingScreen>.Instance.ShowLoadingScreen();

		SingleData<UnityCallSDK>.Instance.Loading(() =>
		{
			// Returns if the Update fallback already started loading, so the scenes are queued
			// only once.
			if (!PlayerPrefsManager.isLoading)
			{
				return;
			}
			PlayerPrefsManager.isLoading = false;
			// The Single load replaces every open scene, and the endless scenes are then added on
			// top.
			asyncOperators.Add(SceneManager.LoadSceneAsync("CampaignBulge", LoadSceneMode.Single));
			asyncOperators.Add(SceneManager.LoadSceneAsync("Essentials", LoadSceneMode.Additive));
			asyncOperators.Add(SceneManager.LoadSceneAsync("EndlessClearAnimation", LoadSceneMode.Additive));
			asyncOperators.Add(SceneManager.LoadSceneAsync("EndlessFailAnimation", LoadSceneMode.Additive));
			asyncOperators.Add(SceneManager.LoadSceneAsync("Endless", LoadSceneMode.Additive));
			StartCoroutine(ProcessSceneLoading());
			SingleData<UnityCallSDK>.Instance.OpenGameXFICon();
			// Time may have been stopped by a finish screen; loaded scenes run at full speed.
			Time.timeScale = 1;
		});
		
	}

	/// <summary>
	/// Replaces the two endless animation scenes with fresh copies, then runs the usual completion
	/// path once they are loaded.
	/// </summary>
	public void ReloadAnimationScenes()
	{
		asyncOperators.Clear();

		if (SceneManager.GetSceneByName("EndlessClearAnimation").isLoaded)
		{
			SceneManager.UnloadSceneAsync("EndlessClearAnimation");
		}

		if (SceneManager.GetSceneByName("EndlessFailAnimation").isLoaded)
		{
			SceneManager.UnloadSceneAsync("EndlessFailAnimation");
		}

		asyncOperators.Add(SceneManager.LoadSceneAsync("EndlessClearAnimation", LoadSceneMode.Additive));
		asyncOperators.Add(SceneManager.LoadSceneAsync("EndlessFailAnimation", LoadSceneMode.Additive));
		StartCoroutine(ProcessSceneLoading());
	}

	/// <summary>
	/// Loads the campaign scene for CurrentCampaign plus either the Mission or the SpecialMission
	/// scene.
	/// </summary>
	public void LoadScenes()
	{
		_timer = Time.realtimeSinceStartup;
		PlayerPrefsManager.isLoading = true;
		sceneIndexType = SceneType.Campaign;
		DOTween.KillAll();

		asyncOperators.Clear();

		Debug.Log("Current mission is: " + CurrentMission);
		Debug.Log("Current campaign is: " + CurrentCampaign);

		// Sanity check that campaign sceneIndex is correct.
		if (CurrentMission <= 3)
		{
			// Missions that begin a campaign force its number: 1 to 3 use 1, 14 uses 3, 19 uses 4
			// and 29 uses 5. E.g. mission 19 gives campaign 4, which GetCampaignName maps to
			// Bulge.
			CurrentCampaign = 1;
		}

        //第三关第一场战争为艾尔阿拉曼内
        if (CurrentMission == 14) 
        {
            CurrentCampaign = 3;
        } 
        //昭和战争第一关在凸起战役内
        if (CurrentMission == 19) 
        {
            CurrentCampaign = 4;
        } 
        if (CurrentMission == 29)
        {
            CurrentCampaign = 5;
        } 

		Debug.Log("CurrentCampaign = " + CurrentCampaign);
		Debug.Log(">>>>>>>>>>>>>" + SceneManager.GetSceneByName("Campaign" + GetCampaignName(CurrentCampaign)).isLoaded);

        WelbeVel.Singleton<LoadingScreen>.Instance.ShowLoadingScreen();

        SingleData<UnityCallSDK>.Instance.Loading(() =>
        {
			if (!PlayerPrefsManager.isLoading)
			{
				return;
			}
			PlayerPrefsManager.isLoading = false;
			SingleData<UnityCallSDK>.Instance.OpenGameXFICon();
			// The campaign scene is loaded in Single mode only when absent; if it is already open
			// it stays, along with the other open scenes.
			if (!SceneManager.GetSceneByName("Campaign" + GetCampaignName(CurrentCampaign)).isLoaded)
			{
				asyncOperators.Add(SceneManager.LoadSceneAsync("Campaign" + GetCampaignName(CurrentCampaign), LoadSceneMode.Single));
			}
			asyncOperators.Add(SceneManager.LoadSceneAsync("Essentials", LoadSceneMode.Additive));
			asyncOperators.Add(SceneManager.LoadSceneAsync("VictoryAnimation", LoadSceneMode.Additive));
			asyncOperators.Add(SceneManager.LoadSceneAsync("DefeatAnimation", LoadSceneMode.Additive));
			if (!isSpecialMission)
			{
				asyncOperators.Add(SceneManager.LoadSceneAsync("Mission" + CurrentMission, LoadSceneMode.Additive));
			}
			else
			{
				asyncOperators.Add(SceneManager.LoadSceneAsync("SpecialMission" + CurrentSpecialMission, LoadSceneMode.Additive));
			}
			if ("Mission" + CurrentMission == "Mission1")
			{
				PlayerPrefsManager.SelectSceneIndex = 1;
				Debug.Log(PlayerPrefsManager.SelectSceneIndex);
			}
			StartCoroutine(ProcessSceneLoading());
			Time.timeScale = 1;
		});
    }

    /// <summary>
    /// Real time when the current load started; realtimeSinceStartup ignores timeScale, so the
    /// fallback still fires while time is stopped.
    /// </summary>
    private float _timer;
    /// <summary>
    /// Which load the Update fallback repeats.
    /// </summary>
    private SceneType sceneIndexType;
    /// <summary>
    /// If the SDK Loading callback has not run five seconds after a load started, this queues the
    /// same scenes itself. Clearing isLoading first makes a later callback return without loading
    /// twice.
    /// </summary>
    private void Update()
    {
        if (Time.realtimeSinceStartup - _timer >= 5f && PlayerPrefsManager.isLoading)
        {
            switch (sceneIndexType)
            {
                case SceneType.Campaign:
					{
						Debug.LogError("等待五秒");
						PlayerPrefsManager.isLoading = false;
						SingleData<UnityCallSDK>.Instance.OpenGameXFICon();

						if (!SceneManager.GetSceneByName("Campaign" + GetCampaignName(CurrentCampaign)).isLoaded)
						{
							asyncOperators.Add(SceneManager.LoadSceneAsync("Campaign" + GetCampaignName(CurrentCampaign), LoadSceneMode.Single));
						}
						asyncOperators.Add(SceneManager.LoadSceneAsync("Essentials", LoadSceneMode.Additive));
						asyncOperators.Add(SceneManager.LoadSceneAsync("VictoryAnimation", LoadSceneMode.Additive));
						asyncOperators.Add(SceneManager.LoadSceneAsync("DefeatAnimation", LoadSceneMode.Additive));
						if (!isSpecialMission)
						{
							asyncOperators.Add(SceneManager.LoadSceneAsync("Mission" + CurrentMission, LoadSceneMode.Additive));
						}
						else
						{
							asyncOperators.Add(SceneManager.LoadSceneAsync("SpecialMission" + CurrentSpecialMission, LoadSceneMode.Additive));
						}
						StartCoroutine(ProcessSceneLoading());
						Time.timeScale = 1;
					}
                    break;
                case SceneType.Endless:
                {
					PlayerPrefsManager.isLoading = false;
					asyncOperators.Add(SceneManager.LoadSceneAsync("CampaignBulge", LoadSceneMode.Single));
					asyncOperators.Add(SceneManager.LoadSceneAsync("Essentials", LoadSceneMode.Additive));
					asyncOperators.Add(SceneManager.LoadSceneAsync("EndlessClearAnimation", LoadSceneMode.Additive));
					asyncOperators.Add(SceneManager.LoadSceneAsync("EndlessFailAnimation", LoadSceneMode.Additive));
					asyncOperators.Add(SceneManager.LoadSceneAsync("Endless", LoadSceneMode.Additive));
					StartCoroutine(ProcessSceneLoading());
					SingleData<UnityCallSDK>.Instance.OpenGameXFICon();
					Time.timeScale = 1;
				}
                    break;
                // Same scenes as the LoadDailyMission callback.
                case SceneType.Daily:
                {
					PlayerPrefsManager.isLoading = false;
					SingleData<UnityCallSDK>.Instance.OpenGameXFICon();

					if (dmNumber < 11)
					{
						asyncOperators.Add(SceneManager.LoadSceneAsync("CampaignBaltics", LoadSceneMode.Single));
					}
					else if (dmNumber < 18)
					{
						asyncOperators.Add(SceneManager.LoadSceneAsync("CampaignElAlamein", LoadSceneMode.Single));
					}
					else
					{
						asyncOperators.Add(SceneManager.LoadSceneAsync("CampaignBulge", LoadSceneMode.Single));
					}

					asyncOperators.Add(SceneManager.LoadSceneAsync("Essentials", LoadSceneMode.Additive));
					asyncOperators.Add(SceneManager.LoadSceneAsync("VictoryAnimation", LoadSceneMode.Additive));
					asyncOperators.Add(SceneManager.LoadSceneAsync("DefeatAnimation", LoadSceneMode.Additive));
					asyncOperators.Add(SceneManager.LoadSceneAsync("Mission" + dmNumber, LoadSceneMode.Additive));
					LoadInScenes.Instance.ShowAdvertisement = false;
					StartCoroutine(ProcessSceneLoading());
					Time.timeScale = 1;
						
				}
                    break;
                // Same scenes as the LoadScenesSpecial callback.
                case SceneType.Special:
                {
					PlayerPrefsManager.isLoading = false;
					SingleData<UnityCallSDK>.Instance.OpenGameXFICon();

					Debug.Log("Current special mission is: " + CurrentSpecialMission);

					if (!SceneManager.GetSceneByName("CampaignBulge").isLoaded)
					{
						asyncOperators.Add(SceneManager.LoadSceneAsync("CampaignBulge", LoadSceneMode.Single));

					}
					asyncOperators.Add(SceneManager.LoadSceneAsync("Essentials", LoadSceneMode.Additive));
					asyncOperators.Add(SceneManager.LoadSceneAsync("VictoryAnimation", LoadSceneMode.Additive));
					asyncOperators.Add(SceneManager.LoadSceneAsync("DefeatAnimation", LoadSceneMode.Additive));
					asyncOperators.Add(SceneManager.LoadSceneAsync("SpecialMission" + CurrentSpecialMission, LoadSceneMode.Additive));
					StartCoroutine(ProcessSceneLoading());
					Time.timeScale = 1;
				}
                    break;

            }

        }
    }

	/// <summary>
	/// Runs the completion path on whatever is queued; with an empty list, loading ends at once.
	/// </summary>
	public void Test()
	{
		StartCoroutine(ProcessSceneLoading());
	}

	/// <summary>
	/// Special missions use CampaignBulge as their base scene, loaded in Single mode only when
	/// absent.
	/// </summary>
	public void LoadScenesSpecial()
	{
        PlayerPrefsManager.SelectSceneIndex = 0;
        _timer = Time.realtimeSinceStartup;
        PlayerPrefsManager.isLoading = true;
        sceneIndexType = SceneType.Special;

        DOTween.KillAll();
		asyncOperators.Clear();

		WelbeVel.Singleton<LoadingScreen>.Instance.ShowLoadingScreen();

		SingleData<UnityCallSDK>.Instance.Loading(() =>
		{
			if (!PlayerPrefsManager.isLoading)
			{
				return;
			}
			PlayerPrefsManager.isLoading = false;
			SingleData<UnityCallSDK>.Instance.OpenGameXFICon();

			Debug.Log("Current special mission is: " + CurrentSpecialMission);

			if (!SceneManager.GetSceneByName("CampaignBulge").isLoaded)
			{
				asyncOperators.Add(SceneManager.LoadSceneAsync("CampaignBulge", LoadSceneMode.Single));

			}
			asyncOperators.Add(SceneManager.LoadSceneAsync("Essentials", LoadSceneMode.Additive));
			asyncOperators.Add(SceneManager.LoadSceneAsync("VictoryAnimation", LoadSceneMode.Additive));
			asyncOperators.Add(SceneManager.LoadSceneAsync("DefeatAnimation", LoadSceneMode.Additive));
			asyncOperators.Add(SceneManager.LoadSceneAsync("SpecialMission" + CurrentSpecialMission, LoadSceneMode.Additive));
			StartCoroutine(ProcessSceneLoading());
			Time.timeScale = 1;
		});				
	}

	/// <summary>
	/// Sets dmNumber and CurrentMission, and takes CurrentCampaign from GetCampaign, while the
	/// campaign scene below is chosen from the dmNumber ranges.
	/// </summary>
	public void LoadDailyMission(int missionNumber)
	{
		PlayerPrefsManager.SelectSceneIndex = 0;
        _timer = Time.realtimeSinceStartup;
        PlayerPrefsManager.isLoading = true;
        sceneIndexType = SceneType.Daily;

        dmNumber = missionNumber;
		CurrentMission = dmNumber;
		CurrentCampaign = GetCampaign(dmNumber);
		isDailyMission = true;

		DOTween.KillAll();

		asyncOperators.Clear();
		
		WelbeVel.Singleton<LoadingScreen>.Instance.ShowLoadingScreen();
		
		SingleData<UnityCallSDK>.Instance.Loading(() =>
		{
			if (!PlayerPrefsManager.isLoading)
			{
				return;
			}
			PlayerPrefsManager.isLoading = false;
			SingleData<UnityCallSDK>.Instance.OpenGameXFICon();

			if (dmNumber < 11)
			{
				asyncOperators.Add(SceneManager.LoadSceneAsync("CampaignBaltics", LoadSceneMode.Single));
			}
			else if (dmNumber < 18)
			{
				asyncOperators.Add(SceneManager.LoadSceneAsync("CampaignElAlamein", LoadSceneMode.Single));
			}
			else
			{
				asyncOperators.Add(SceneManager.LoadSceneAsync("CampaignBulge", LoadSceneMode.Single));
			}

			asyncOperators.Add(SceneManager.LoadSceneAsync("Essentials", LoadSceneMode.Additive));
			asyncOperators.Add(SceneManager.LoadSceneAsync("VictoryAnimation", LoadSceneMode.Additive));
			asyncOperators.Add(SceneManager.LoadSceneAsync("DefeatAnimation", LoadSceneMode.Additive));
			asyncOperators.Add(SceneManager.LoadSceneAsync("Mission" + dmNumber, LoadSceneMode.Additive));
			// Daily missions end loading without LoadFake; ProcessSceneLoading sets the flag back
			// to true afterwards.
			LoadInScenes.Instance.ShowAdvertisement = false;
			StartCoroutine(ProcessSceneLoading());
			Time.timeScale = 1;
		});			
	}

	/// <summary>
	/// Unloads with the current numbers, then advances. E.g. mission 10 becomes 11, GetCampaign
	/// gives 3, and LoadScenes loads CampaignElAlamein with Mission11.
	/// </summary>
	private void EventManager_LoadNextMission()
	{
		Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>startScene");
		UnloadMissionScenes(CurrentMission, CurrentCampaign);
		UnloadBaseScenes();
		UnloadEndless();

		CurrentMission++;
		CurrentCampaign = GetCampaign(CurrentMission);

		LoadScenes();
	}

	/// <summary>
	/// Missions below 4 give campaign 1, 4 to 10 give 2, 11 to 17 give 3, 18 to 24 give 4, and 25
	/// or more give 5; zero and negative numbers give 1.
	/// </summary>
	private int GetCampaign(int mission)
	{
		if (mission < 4)
		{
			return 1;
		}
		else if (mission < 11)
		{
			return 2;
		}
        else if (mission < 18)
		{
			return 3;
		}
        else if (mission < 25)
		{
			return 4;
		}
		{
			return 5;
		}
	}

	/// <summary>
	/// Campaigns 3 and 5 share ElAlamein, and 4 or any unlisted number falls through to Bulge.
	/// </summary>
	private string GetCampaignName(int campaign)
	{
		switch (campaign)
		{
			case 1:
			{
				return "Bulge";
			}
			case 2:
			{
				return "Baltics";
			}
			case 3:
			case 5:
			{
				return "ElAlamein";
			}
		}

		return "Bulge";
	}

	public enum SceneType
	{
		Campaign,
		Endless,
		Daily,
		Special
	}

	/// <summary>
	/// Polls once per frame until every queued operation reports isDone, walking backwards so
	/// RemoveAt doesn't shift unchecked entries. It then starts LoadFake when the account can show
	/// ads and ShowAdvertisement is set, or else hides the screen, and last raises OnDoneHandler.
	/// </summary>
	public IEnumerator ProcessSceneLoading()
	{
		Debug.LogWarning("<color=green>Would show Heyzap banner ad here</color>");
		while (asyncOperators.Count > 0)
		{
			for (int i = asyncOperators.Count - 1; i >= 0; --i)
			{
				if (asyncOperators [i].isDone)
				{
					asyncOperators.RemoveAt(i);
				}
			}

			yield return null;
		}

		if (Account.Instance.CanShowAd && ShowAdvertisement)
		{
			WelbeVel.Singleton<LoadingScreen>.Instance.LoadFake();
		}
		else
		{
			WelbeVel.Singleton<LoadingScreen>.Instance.HideLoadingScreen();
			ShowAdvertisement = true;
		}

		if (OnDoneHandler != null)
		{
			OnDoneHandler();
		}
	}

	/// <summary>
	/// Raised at the end of every ProcessSceneLoading run; being static, it keeps subscribers
	/// across scene loads until they detach.
	/// </summary>
	public static event System.Action OnDoneHandler;

	#region Loading Methods

	/// <summary>
	/// Reloads the current mission in the same mode it was played in.
	/// </summary>
	private void EventManager_RestartMission()
	{
		Debug.Log("========================startScene");
		UnloadBaseScenes();
		UnloadEndless();
		// Mission scenes are unloaded after the shared scenes here, the reverse of the
		// next-mission order. Unloading clears the special and daily flags, so they are kept for the
		// reload.
		bool special = isSpecialMission;
		bool daily = isDailyMission;
		UnloadMissionScenes(CurrentMission, CurrentCampaign);

		isSpecialMission = special;
		if (special)
			LoadScenesSpecial();
		else if (daily)
			LoadDailyMission(dmNumber);
		else
			LoadScenes();
	}

	private void EventManager_RestartEndless()
	{
		UnloadBaseScenes();
		UnloadEndless();

		Debug.Log("**************************====");

		// Unlike the other handlers, this reload happens only when isLoading is set.
		if (isLoading)
		{
			LoadEndless();
		}
	}

	private void EventManager_LoadMenu()
	{
		UnloadBaseScenes();
		// forceUnload removes the campaign scene even in the middle of a campaign.
		UnloadMissionScenes(CurrentMission, CurrentCampaign, true);
		UnloadEndless();

		asyncOperators.Clear();
		// A finish screen stops the clock; the menus and what they start run at full speed.
		Time.timeScale = 1;

		// Uses LoadSceneAsync's default Single mode, so every other open scene is closed.
		asyncOperators.Add(SceneManager.LoadSceneAsync("GUI"));
		WelbeVel.Singleton<LoadingScreen>.Instance.ShowLoadingScreen();
		StartCoroutine(ProcessSceneLoading());
	}

	#endregion
}
