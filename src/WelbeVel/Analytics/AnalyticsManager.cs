using System.Collections.Generic;

namespace WelbeVel.Analytics
{
    /// <summary>
    /// Keeps the game's analytics events and screen views in memory; nothing is sent anywhere.
    /// </summary>
    public static class AnalyticsManager
    {
        public static readonly List<KeyValuePair<string, string>> Events = new List<KeyValuePair<string, string>>();
        public static readonly List<string> Screens = new List<string>();

        public static void CreateEvent(string category, string action)
        {
            Events.Add(new KeyValuePair<string, string>(category, action));
        }

        public static void CreateScreen(string screenName)
        {
            Screens.Add(screenName);
        }
    }
}
