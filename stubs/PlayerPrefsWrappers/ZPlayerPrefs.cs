// Stand-in for the ZPlayerPrefs encrypted-prefs library: values kept in PlayerPrefs as they are, not encrypted.
using UnityEngine;

public static class ZPlayerPrefs
{
    public static int GetInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    // The stand-in PlayerPrefs has no DeleteKey; a null value reads as missing for every type.
    public static void DeleteKey(string key)
    {
        PlayerPrefs.SetString(key, null);
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }
}
