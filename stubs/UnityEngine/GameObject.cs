// Stand-in for UnityEngine's GameObject (the Unity engine is not rebuilt here).
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal SceneRecord sceneRecord; // the scene of a root object; children go with their root

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, where Unity gives a new GameObject a plain
            // Transform.
            transform = new RectTransform();
            Attach(transform);
            EngineHost.objects.Add(this);
            sceneRecord = SceneManager.current;
        }

        public Transform transform { get; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Scene scene
        {
            get { return new Scene { record = transform.root.gameObject.sceneRecord }; }
        }

        public int layer { get; set; }

        public string tag { get; set; } = "Untagged";

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active != value)
            {
                active = value;
                EngineHost.RefreshTree(this);
            }
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        // Awake and OnEnable run at once when the object is active; Start waits for the next frame.
        public T AddComponent<T>() where T : Component
        {
            // A RequireComponent on T adds nothing here, while Unity also adds the component it
            // names.
            T c = System.Activator.CreateInstance<T>();
            Serialization.FillDefaults(c);
            Attach(c);
            EngineHost.Added(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default;
        }

        // Depth first, self included, inactive objects skipped.
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            if (activeInHierarchy)
            {
                found.AddRange(GetComponents<T>());
                foreach (Transform child in transform.children)
                {
                    found.AddRange(child.gameObject.GetComponentsInChildren<T>());
                }
            }
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            if (activeInHierarchy)
            {
                for (Transform t = transform; t is not null; t = t.parent)
                {
                    T c = t.gameObject.GetComponent<T>();
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return default;
        }

        // Calls the method on every script of the object, public or not, with the value if it takes one.
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour b && EngineHost.Call(b, methodName, value))
                {
                    received = true;
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // By name, or by path "A/B/C" (each part the parent of the next); active objects only.
        public static GameObject Find(string name)
        {
            // A leading '/' leaves an empty first part that no parent name can match, so "/Hand"
            // finds nothing here. In Unity, it finds a root object named Hand.
            string[] parts = name.Split('/');
            foreach (GameObject go in EngineHost.objects)
            {
                if (go.activeInHierarchy && go.name == parts[parts.Length - 1])
                {
                    Transform t = go.transform.parent;
                    int i = parts.Length - 2;
                    while (i >= 0 && t is not null && t.name == parts[i])
                    {
                        t = t.parent;
                        i--;
                    }
                    if (i < 0)
                    {
                        return go;
                    }
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // Any tag gives an array here, empty when nothing matches. Unity throws a
            // UnityException for a tag that is not defined in its tag list.
            return EngineHost.objects.FindAll(go => go.activeInHierarchy && go.tag == tag).ToArray();
        }
    }
}
