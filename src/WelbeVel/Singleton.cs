using UnityEngine;

namespace WelbeVel
{
    /// <summary>
    /// One instance of T: the one in the scene, or one made on demand on a new GameObject named
    /// after the type. An instance made on demand is kept through scene loads.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        protected static T _instance;

        public static T Instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = FindObjectOfType<T>();
                }
                if (!_instance)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<T>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// The first live instance stays; a later copy leaves it in place.
        /// </summary>
        protected virtual void Awake()
        {
            if (!_instance)
            {
                _instance = this as T;
            }
        }
    }
}

// Namespace imported by some scripts (`using WelbeVel.Singleton;`) beside the class above.
namespace WelbeVel.Singleton
{
    internal class SingletonNamespaceMarker
    {
    }
}
