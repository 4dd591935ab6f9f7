using UnityEngine;

/// <summary>
/// Session flags shared between menus and the SDK, and the once-only guide flags kept in
/// PlayerPrefs.
/// </summary>
public static class PlayerPrefsManager
{
    /// <summary>
    /// The mission picked in the missions menu (0 outside the campaign: endless, daily, special).
    /// </summary>
    public static int SelectSceneIndex;

    /// <summary>
    /// True while a scene load waits for the SDK's loading callback.
    /// </summary>
    public static bool isLoading;

    /// <summary>
    /// True while an ad has paused the game.
    /// </summary>
    public static bool isPause;

    /// <summary>
    /// Whether the "how to strengthen" panel is still to be shown.
    /// </summary>
    public static bool howStrengthen
    {
        get { return PlayerPrefs.GetInt("HowStrengthen", 0) == 1; }
        set { PlayerPrefs.SetInt("HowStrengthen", value ? 1 : 0); }
    }

    /// <summary>
    /// How many times the game modes guide has been shown.
    /// </summary>
    public static int CheckEnterModesPanel()
    {
        return PlayerPrefs.GetInt("EnterModesPanel", 0);
    }

    public static void SetEnterModesPanel(int value)
    {
        PlayerPrefs.SetInt("EnterModesPanel", value);
    }

    /// <summary>
    /// True until SetFirstEnterFightingPanel(1) records the first visit.
    /// </summary>
    public static bool CheckFirstEnterFightingPanel()
    {
        return PlayerPrefs.GetInt("FirstEnterFightingPanel", 0) == 0;
    }

    public static void SetFirstEnterFightingPanel(int value)
    {
        PlayerPrefs.SetInt("FirstEnterFightingPanel", value);
    }

    /// <summary>
    /// True until SetFirstEnterMainPanel(1) records the first visit.
    /// </summary>
    public static bool CheckFirstEnterMainPanel()
    {
        return PlayerPrefs.GetInt("FirstEnterMainPanel", 0) == 0;
    }

    public static void SetFirstEnterMainPanel(int value)
    {
        PlayerPrefs.SetInt("FirstEnterMainPanel", value);
    }
}
