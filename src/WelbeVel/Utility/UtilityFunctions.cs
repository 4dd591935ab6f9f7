using System.Globalization;
using UnityEngine;

namespace WelbeVel.Utility
{
    public static class UtilityFunctions
    {
        /// <summary>
        /// An amount with thousands separators, e.g. 12500 gives "12,500".
        /// </summary>
        public static string ConvertToMoney(this int value)
        {
            return value.ToString("N0", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The asset of type T at the Resources path, or null.
        /// </summary>
        public static T GetAsset<T>(string path) where T : Object
        {
            return Resources.Load(path, typeof(T)) as T;
        }

        /// <summary>
        /// The asset of type T at the Resources path when it is the one called name, else null.
        /// </summary>
        public static T GetAsset<T>(string path, string name) where T : Object
        {
            T asset = GetAsset<T>(path);
            return asset != null && asset.name == name ? asset : null;
        }

        /// <summary>
        /// Puts go and every object below it on layer.
        /// </summary>
        public static void SetLayerRecursively(GameObject go, int layer)
        {
            go.layer = layer;
            foreach (Transform child in go.transform)
            {
                SetLayerRecursively(child.gameObject, layer);
            }
        }
    }
}
