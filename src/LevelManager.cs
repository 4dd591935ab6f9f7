/*
 * Tracks mission progress for a persistent singleton: which campaign and special missions are
 * unlocked, which mission and difficulty pairs were completed, and the highest difficulty each
 * level allows. Load restores the counts from SecurePlayerPrefs and the difficulty lists from XML
 * strings in PlayerPrefs. EventManager events set the current mission or campaign and report
 * completions. On a completion it reads LoadInScenes.Instance for the mission, difficulty and
 * mode, then writes flags and lists back to PlayerPrefs. The static query methods read those same
 * flag keys.
 */
using UnityEngine;
using WelbeVel.Serialize;
using System.Collections.Generic;
using WelbeVel;

/// <summary>
/// Manages the progression of the player.
/// </summary>
public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Gets the current level.
    /// </summary>
    /// <value>The current level.</value>
    public int CurrentLevel => currentLevel;

    /// <summary>
    /// Highest campaign mission the player may play, counting from 1; it defaults to 1 when nothing
    /// is saved and rises to at most 29.
    /// </summary>
    public int UnlockedLevels { get; private set; }

    public const int LastspecialMissionIndex = 1;

    public static LevelManager Instance;

    /// <summary>
    /// Set by the campaign and mission events; only this class's own event handlers change it.
    /// </summary>
    int currentLevel = 1;

    /// <summary>
    /// Indexed by level number, so index 0 is not used by any campaign. Each entry holds the chosen
    /// difficulty plus one, and 0 means no entry was unlocked.
    /// </summary>
    protected List<int> _difficultyUnlocked = new List<int>();
    protected List<int> _specialDifficultyUnlocked = new List<int>();

    /// <summary>
    /// -1 means the latest completion was not a first-time clear; otherwise it holds that mission
    /// number for DidJustComplete.
    /// </summary>
    int lastNewCompletedLevel = -1;
    int lastSpecialMissionCompleted = -1;

    public int CurrentspecialMission
    {
        get
        {
            return currentSpecialMission;
        }
    }

    int currentSpecialMission = 1;
    int unlockedSpecialMissions;

    public int UnlockedSpecialMissions
    {
        get
        {
            return unlockedSpecialMissions;
        }
    }

    void Awake()
    {
        // If Instance is already set, destroy this object.
        if (Instance != null)
        {
            // Unity defers Destroy, so the duplicate is removed at the end of the frame; returning
            // keeps it from replacing Instance.
            Destroy(gameObject);
            return;
        }

        Instance = this;

        // Keeps the singleton alive across scene loads so its progress state is not lost.
        DontDestroyOnLoad(Instance);
    }


    void Start()
    {
        Load();
    }

    void OnEnable()
    {
        EventManager.OnMissionComplete += EventManager_OnMissionComplete;

        EventManager.OnSetMission += EventManager_SetMission;
        EventManager.OnSetCampaign += EventManager_SetCampaign;
        EventManager.OnSetSpecialMission += EventManager_SetSpecialMission;
    }

    void OnDisable()
    {
        // Removing the handlers keeps the static events from calling into a disabled or destroyed
        // instance.
        EventManager.OnMissionComplete -= EventManager_OnMissionComplete;

        EventManager.OnSetMission -= EventManager_SetMission;
        EventManager.OnSetCampaign -= EventManager_SetCampaign;
        EventManager.OnSetSpecialMission -= EventManager_SetSpecialMission;
    }

    /// <summary>
    /// Maps a 0-based campaign choice to that campaign's first level. For example, item 1 gives
    /// level 4, which is the first entry of GetCampaignLevels(2). Values outside 0 to 4 leave
    /// currentLevel unchanged.
    /// </summary>
    void EventManager_SetCampaign(int item)
    {
        if (item == 0)
        {
            currentLevel = 1;
        }

        if (item == 1)
        {
            currentLevel = 4;
        }

        if (item == 2)
        {
            currentLevel = 11;
        }

        if (item == 3)
        {
            currentLevel = 18;
        }

        if (item == 4)
        {
            currentLevel = 25;
        }
    }

    public int GetDifficultyUnlocked(int level)
    {
        // A level at or past the end of the list has no stored entry, so it reports 0. A negative
        // level would index out of range.
        if (level < _difficultyUnlocked.Count)
        {
            return _difficultyUnlocked[level];
        }

        return 0;
    }

    public int GetSpecialDifficultyUnlocked(int level)
    {
        if (level < _specialDifficultyUnlocked.Count)
        {
            return _specialDifficultyUnlocked[level];
        }

        return 0;
    }

    protected void Load()
    {
        UnlockedLevels = SecurePlayerPrefs.GetInt("completedLevel", 1);
        unlockedSpecialMissions = SecurePlayerPrefs.GetInt("completedSpecialMission", 1);

        // When the stored string is empty or cannot be turned into a list, the result is null and
        // an empty list is used instead.
        _difficultyUnlocked = SerializeToString.XmlDeserializeFromString<List<int>>(PlayerPrefs.GetString("DifficultyUnlocked", string.Empty)) ?? new List<int>();
        _specialDifficultyUnlocked = SerializeToString.XmlDeserializeFromString<List<int>>(PlayerPrefs.GetString("SpecialDifficultyUnlocked", string.Empty)) ?? new List<int>();
    }

    void EventManager_SetMission(int item)
    {
        currentLevel = item;
    }

    void EventManager_SetSpecialMission(int item)
    {
        currentSpecialMission = item;
    }

    void EventManager_OnMissionComplete()
    {
        // Special missions keep separate keys and counters, so their completions are handled apart
        // from the campaign path.
        if (LoadInScenes.Instance.isSpecialMission)
        {
            EventManager_OnSpecialMissionComplete();
            return;
        }

        lastNewCompletedLevel = -1;
        // This reads the flag before it is set below, so it records only the first clear of this
        // mission at this difficulty. The key has the form "Completed3Difficulty1".
        if ((PlayerPrefs.GetInt("Completed" + LoadInScenes.Instance.CurrentMission + "Difficulty" +
                                       LoadInScenes.Instance.Difficulty, 0) == 0))
        {
            lastNewCompletedLevel = LoadInScenes.Instance.CurrentMission;
        }

        // current Mission corresponds to highest unlocked level
        if (LoadInScenes.Instance.CurrentMission == UnlockedLevels && UnlockedLevels < 29)
        {
            // Only clearing the highest unlocked mission opens the next one; replaying an earlier
            // mission leaves the count unchanged. In a daily mission the count rises in memory but
            // is not written.
            UnlockedLevels++;
            if(!LoadInScenes.Instance.isDailyMission)
            {
                SecurePlayerPrefs.SetInt("completedLevel", UnlockedLevels);
                ZPlayerPrefs.SetInt("completedLevel", UnlockedLevels);
                Debug.Log(ZPlayerPrefs.GetInt("completedLevel") + " +当前关卡");
                Debug.Log("sssss");

            }

            
        }

        if (!LoadInScenes.Instance.isDailyMission)
        {
            // Daily missions set no completion flag and unlock no difficulty.
            PlayerPrefs.SetInt("Completed" + LoadInScenes.Instance.CurrentMission + "Difficulty" +
                               LoadInScenes.Instance.Difficulty, 1);
            UnlockedDifficulty(LoadInScenes.Instance.CurrentMission, (DifficultyType)LoadInScenes.Instance.Difficulty);
        }

        // Counts every completion, daily ones included.
        PlayerPrefs.SetInt("AskToRate", PlayerPrefs.GetInt("AskToRate", 0) + 1);

        // Flushes the preference writes made above to disk.
        PlayerPrefs.Save();
    }

    void EventManager_OnSpecialMissionComplete()
    {
        // This mirrors the campaign path but uses "CompletedSpecial" keys and
        // unlockedSpecialMissions.
        lastSpecialMissionCompleted = -1;
        if ((PlayerPrefs.GetInt("CompletedSpecial" + LoadInScenes.Instance.CurrentSpecialMission + "Difficulty" +
                                      LoadInScenes.Instance.Difficulty, 0) == 0))
        {
            lastSpecialMissionCompleted = LoadInScenes.Instance.CurrentSpecialMission;
        }

        // current Mission corresponds to highest unlocked level
        if (LoadInScenes.Instance.CurrentSpecialMission == unlockedSpecialMissions && unlockedSpecialMissions < 29)
        {
            unlockedSpecialMissions++;
            if (!LoadInScenes.Instance.isDailyMission)
            {
                SecurePlayerPrefs.SetInt("completedSpecialMission", unlockedSpecialMissions);
            }
        }

        if (!LoadInScenes.Instance.isDailyMission)
        {
            PlayerPrefs.SetInt("CompletedSpecial" + LoadInScenes.Instance.CurrentSpecialMission + "Difficulty" +
                               LoadInScenes.Instance.Difficulty, 1);
            // Each special mission unlocks its own next difficulty, never lowering a higher one.
            int special = LoadInScenes.Instance.CurrentSpecialMission;
            // Pads with zeros so the mission number can be used as an index. For example, mission
            // 1 on an empty list gives [0, 0], and difficulty 0 then sets it to [0, 1].
            while (_specialDifficultyUnlocked.Count <= special)
                _specialDifficultyUnlocked.Add(0);
            _specialDifficultyUnlocked[special] = Mathf.Max(_specialDifficultyUnlocked[special], LoadInScenes.Instance.Difficulty + 1);
            PlayerPrefs.SetString("SpecialDifficultyUnlocked", SerializeToString.XmlSerializeToString(_specialDifficultyUnlocked));
        }

        PlayerPrefs.SetInt("AskToRate", PlayerPrefs.GetInt("AskToRate", 0) + 1);

    }

    /// <summary>
    /// Does nothing unless the current mission ends its campaign; it then raises every mission of
    /// that campaign to at least difficulty + 1. The level argument is not read, the current
    /// mission is used instead.
    /// </summary>
    public void UnlockedDifficulty(int level, DifficultyType difficulty)
    {
        if (IsLastLevelOfCampaign(LoadInScenes.Instance.CurrentMission, LoadInScenes.Instance.CurrentCampaign))
        {
            // Every level of the finished campaign is raised, not only the level just played.
            int[] levels = GetCampaignLevels(LoadInScenes.Instance.CurrentCampaign);

            for (int i = 0; i < levels.Length; i++)
            {
                                
                if (levels[i]+1 > _difficultyUnlocked.Count)
                {
                    // Grows the list so its last index equals the level number. For campaign 1
                    // finished on difficulty 1, the list gets 4 entries and levels 1 to 3 become
                    // at least 2, while index 0 stays 0.
                    for (int j = _difficultyUnlocked.Count; j < levels[i]+1; j++)
                    {
                        _difficultyUnlocked.Add(0);
                    }
                }

                if (levels[i] < _difficultyUnlocked.Count)
                {
                    _difficultyUnlocked[levels[i]] = Mathf.Max(_difficultyUnlocked[levels[i]], ((int)difficulty) + 1);
                }
                else {
                    Debug.LogError("Something went horribly wrong with saving difficulty");
                }
            }
            // The whole list is saved again as XML after all levels of the campaign are updated.
            PlayerPrefs.SetString("DifficultyUnlocked", SerializeToString.XmlSerializeToString(_difficultyUnlocked));
        }
    }

    public bool DidJustComplete()
    {
        if (LoadInScenes.Instance.isSpecialMission)
            return LoadInScenes.Instance.CurrentSpecialMission == lastSpecialMissionCompleted;
        // True only for the mission recorded by the most recent campaign completion, since each
        // completion resets lastNewCompletedLevel first.
        if (LoadInScenes.Instance.CurrentMission == lastNewCompletedLevel)
        {
            return (true);
        }
        return (false);
    }

    /// <summary>
    /// A negative argument means the current mission or difficulty from LoadInScenes. A missing key
    /// reads as 0, so it counts as not completed.
    /// </summary>
    public static bool IsLevelCompleted(int level = -1, int difficulty = -1)
    {
        if (LoadInScenes.Instance.isSpecialMission)
        {
            return IsSpecialMissioncompleted(level, difficulty);
        }
        else
        {
            if (level < 0)
                level = LoadInScenes.Instance.CurrentMission;

            if (difficulty < 0)
                difficulty = LoadInScenes.Instance.Difficulty;

            return PlayerPrefs.GetInt("Completed" + level + "Difficulty" + difficulty, 0) == 1 ? true : false;
        }
    }

    public static bool IsSpecialMissioncompleted(int level = -1, int difficulty = -1)
    {
        if (level < 0)
            level = LoadInScenes.Instance.CurrentSpecialMission;

        if (difficulty < 0)
            difficulty = LoadInScenes.Instance.Difficulty;

        return PlayerPrefs.GetInt("CompletedSpecial" + level + "Difficulty" + difficulty, 0) == 1 ? true : false;
    }

    public static bool IsLastLevelOfCampaign(int level, int campaign)
    {
        // These pairs match the last entry of each array in GetCampaignLevels.
        if ((campaign == 1 && level == 3) || (campaign == 2 && level == 10) || (campaign == 3 && level == 17) || (campaign == 4 && level == 24) || (campaign == 5 && level == 29))
        {
            return true;
        }

        return false;
    }

    public static int[] GetCampaignLevels(int campaign)
    {
        switch (campaign)
        {
            case 1:
                return new int[3] { 1, 2, 3 };
            case 2:
                return new int[7] { 4, 5, 6, 7, 8, 9, 10 };
            case 3:
                return new int[7] { 11, 12, 13, 14, 15, 16, 17 };
            case 4:
                return new int[7] { 18, 19, 20, 21, 22, 23, 24 };
            case 5:
                return new int[5] { 25, 26, 27, 28, 29 };
        }

        // An unknown campaign yields an empty array, so callers that loop over it change nothing.
        Debug.LogError("No campaign levels could be found");
        return new int[0];
    }
}
