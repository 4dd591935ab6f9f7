// Stand-in for UnityEngine's Input and KeyCode: keys are pressed only by a host (the Unity engine is not rebuilt here).
using System.Collections.Generic;

namespace UnityEngine
{
    // The keys the scripts ask for, with Unity's values; None is the default of an unset key field.
    public enum KeyCode
    {
        None = 0,
        A = 97,
        D = 100,
        F = 102,
        H = 104,
        N = 110,
        S = 115,
        W = 119,
        X = 120
    }

    public static class Input
    {
        static readonly Dictionary<KeyCode, int> held = new Dictionary<KeyCode, int>(); // key -> frame it counts as pressed in

        // Host-only: a key pressed now reads as GetKeyDown during the next frame.
        public static void SetKey(KeyCode key, bool down)
        {
            if (!down)
            {
                held.Remove(key);
            }
            else if (!held.ContainsKey(key))
            {
                held[key] = EngineHost.frame + 1;
            }
        }

        public static bool GetKey(KeyCode key)
        {
            return held.ContainsKey(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return held.TryGetValue(key, out int frame) && frame == EngineHost.frame;
        }

        internal static void Reset()
        {
            held.Clear();
        }
    }
}
