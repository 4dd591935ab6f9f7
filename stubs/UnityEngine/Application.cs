// Stand-in for UnityEngine's Application (the Unity engine is not rebuilt here).
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isEditor
        {
            get { return false; }
        }

        public static string persistentDataPath { get; } = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "TankWarships")).FullName;

        // Host-only: set by Quit and OpenURL so a host can see them.
        public static bool quitRequested { get; internal set; }

        public static string openedURL { get; internal set; }

        public static void Quit()
        {
            quitRequested = true;
        }

        public static void OpenURL(string url)
        {
            openedURL = url;
        }
    }
}
