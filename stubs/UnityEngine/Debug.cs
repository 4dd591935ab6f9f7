// Stand-in for UnityEngine's Debug: the log goes to standard output (the Unity engine is not rebuilt here).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine("[Log] " + message);
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine("[Warning] " + message);
        }

        public static void LogError(object message)
        {
            Console.Out.WriteLine("[Error] " + message);
        }
    }
}
