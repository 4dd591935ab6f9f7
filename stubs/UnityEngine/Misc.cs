// Stand-in for UnityEngine's Screen, Handheld, LayerMask and HideFlags (the Unity engine is not rebuilt here).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        // A landscape 1920x1080 phone.
        public static int height
        {
            get { return 1080; }
        }
    }

    public sealed class Handheld
    {
        // Host-only: no device to shake, so vibrations are counted.
        public static int vibrations { get; private set; }

        public static void Vibrate()
        {
            vibrations++;
        }
    }

    public struct LayerMask
    {
        // Unity's built-in layers; any other name gets the next free user layer, as if defined in the project.
        static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        public static int NameToLayer(string layerName)
        {
            if (!layers.Contains(layerName))
            {
                layers.Add(layerName);
            }
            return layers.IndexOf(layerName);
        }
    }

    public enum HideFlags
    {
        DontSave = 52
    }
}
