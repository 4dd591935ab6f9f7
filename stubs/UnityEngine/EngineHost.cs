// Stand-in for the Unity engine's player loop: the host (example program, tests) drives frames through it.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>(); // live, in creation order
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<MonoBehaviour> waitingStart = new List<MonoBehaviour>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int frame;

        public static event Action Resetting;

        // One frame, in Unity's order.
        public static void Step(float deltaTime)
        {
            frame++;
            Time.Advance(deltaTime);
            RunStarts();
            // FixedUpdate runs exactly once per Step, whatever deltaTime is. Unity instead runs it
            // zero or more times a frame to keep pace with its fixed timestep.
            Broadcast("FixedUpdate");
            Broadcast("Update");
            ResumeCoroutines(false);
            RunInvokes();
            Broadcast("LateUpdate");
            ResumeCoroutines(true);
            while (pendingDestroy.Count > 0)
            {
                Object[] dying = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in dying)
                {
                    DestroyNow(o);
                }
            }
            // Whether an operation finishes depends only on the frame count here, not on any
            // loading work, so it ends with no progress in between. In Unity, an asynchronous load
            // takes as many frames as its work needs.
            foreach (AsyncOperation op in operations.ToArray())
            {
                if (op.frame < frame)
                {
                    operations.Remove(op);
                    op.finish?.Invoke();
                    op.isDone = true;
                }
            }
        }

        // Drops every object without messages and starts over with one empty scene.
        public static void Reset(string firstScene = "GUI")
        {
            Resetting?.Invoke();
            // Scripts get OnDisable/OnDestroy, so they leave the game's static events; objects
            // that those messages create are destroyed in the next pass.
            for (int pass = 0; pass < 3 && objects.Count > 0; pass++)
            {
                foreach (GameObject go in objects.ToArray())
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            behaviours.Clear();
            waitingStart.Clear();
            pendingDestroy.Clear();
            operations.Clear();
            coroutines.Clear();
            invokes.Clear();
            SceneManager.Reset(firstScene);
            Time.Reset();
            Input.Reset();
            Resources.Reset();
            Application.quitRequested = false;
            Application.openedURL = null;
        }

        // Scripts added during this pass, or not yet active and enabled, wait for a later frame.
        static void RunStarts()
        {
            List<MonoBehaviour> starting = waitingStart;
            waitingStart = new List<MonoBehaviour>();
            var notYet = new List<MonoBehaviour>();
            foreach (MonoBehaviour b in starting)
            {
                if (b.live)
                {
                    b.started = true;
                    Call(b, "Start");
                }
                else if (!b.destroyed)
                {
                    notYet.Add(b);
                }
            }
            waitingStart.InsertRange(0, notYet);
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && b.live)
                {
                    Call(b, message);
                }
            }
        }

        // Calls a message by name (public or not, declared anywhere below MonoBehaviour); an
        // exception is logged and the frame goes on, as in Unity. False when there is no such method.
        internal static bool Call(MonoBehaviour b, string name, object arg = null)
        {
            Type type = b.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (candidate.Name == name && candidate.GetParameters().Length <= 1)
                        {
                            m = candidate;
                        }
                    }
                }
                methods[(type, name)] = m;
            }
            if (m == null)
            {
                return false;
            }
            try
            {
                // A message that returns IEnumerator (e.g. IEnumerator Start) runs as a coroutine.
                if (m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }) is System.Collections.IEnumerator routine)
                {
                    b.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            return true;
        }

        // Awake once the object is active, then OnEnable/OnDisable as the script's state changes.
        internal static void Refresh(MonoBehaviour b)
        {
            GameObject go = b.gameObject;
            if (!go.activeInHierarchy)
            {
                b.StopAllCoroutines();
            }
            if (!b.awoken && go.activeInHierarchy)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            bool live = b.awoken && b.isEnabled && !b.destroyed && go.activeInHierarchy;
            if (live != b.live)
            {
                b.live = live;
                Call(b, live ? "OnEnable" : "OnDisable");
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b)
                {
                    Refresh(b);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                RefreshTree(child.gameObject);
            }
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour b)
            {
                behaviours.Add(b);
                waitingStart.Add(b);
                Refresh(b);
            }
        }

        // A new copy's scripts join the loop as freshly added ones.
        internal static void Wake(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Added(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Wake(child.gameObject);
            }
        }

        internal static void QueueDestroy(Object o)
        {
            if (!pendingDestroy.Contains(o))
            {
                pendingDestroy.Add(o);
            }
        }

        // OnDisable then OnDestroy; a GameObject takes its components and children with it.
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed)
            {
                return;
            }
            if (o is GameObject go)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is not Transform)
                    {
                        DestroyNow(c);
                    }
                }
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                go.transform.Attach(null);
                go.transform.destroyed = true;
                objects.Remove(go);
            }
            else if (o is MonoBehaviour b)
            {
                if (b.live)
                {
                    b.live = false;
                    Call(b, "OnDisable");
                }
                if (b.awoken)
                {
                    Call(b, "OnDestroy");
                }
                b.StopAllCoroutines();
                b.CancelInvoke();
                behaviours.Remove(b);
            }
            if (o is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            o.destroyed = true;
        }
    }
}
