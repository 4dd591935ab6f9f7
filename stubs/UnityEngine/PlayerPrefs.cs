// Stand-in for UnityEngine's PlayerPrefs, kept in memory for the life of the process (the Unity engine is not rebuilt here).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        // A key holding another type reads as missing, as in Unity.
        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static string GetString(string key, string defaultValue)
        {
            return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void DeleteAll()
        {
            values.Clear();
        }

        public static void Save()
        {
        }
    }
}
