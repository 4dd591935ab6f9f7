// Stand-in for UnityEngine.SceneManagement (the Unity engine is not rebuilt here): scenes are kept
// by name and start empty; a host fills one by handling sceneLoaded.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    internal sealed class SceneRecord
    {
        public string name;
        public bool loaded = true;
    }

    public struct Scene
    {
        internal SceneRecord record;

        public string name
        {
            get { return record?.name; }
        }

        public bool isLoaded
        {
            get { return record != null && record.loaded; }
        }
    }

    public static class SceneManager
    {
        static readonly List<SceneRecord> scenes = new List<SceneRecord>();
        static SceneRecord active;
        static SceneRecord loading;
        internal static readonly SceneRecord dontDestroyScene = new SceneRecord { name = "DontDestroyOnLoad" };

        static SceneManager()
        {
            Reset("GUI");
        }

        // The scene new root objects join: the one being loaded while sceneLoaded runs, else the active one.
        internal static SceneRecord current
        {
            get { return loading ?? active; }
        }

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCount
        {
            get { return scenes.Count; }
        }

        public static Scene GetActiveScene()
        {
            return new Scene { record = active };
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
            {
                return false;
            }
            active = scene.record;
            return true;
        }

        public static Scene GetSceneAt(int index)
        {
            return new Scene { record = scenes[index] };
        }

        public static Scene GetSceneByName(string name)
        {
            return new Scene { record = scenes.Find(s => s.name == name) };
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Load(sceneName, mode);
        }

        // Done at the end of the next frame's step.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            return Later(() => Load(sceneName, mode));
        }

        // As in Unity, the scene is unloading from the call on: isLoaded is false before it is gone.
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            SceneRecord scene = scenes.Find(s => s.name == sceneName && s.loaded);
            if (scene != null)
            {
                scene.loaded = false;
            }
            return Later(() =>
            {
                if (scene != null && scenes.Contains(scene))
                {
                    Close(scene);
                    if (active == scene && scenes.Count > 0)
                    {
                        active = scenes[0];
                    }
                }
            });
        }

        // A root object goes to the scene, and goes when that scene is unloaded.
        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            go.sceneRecord = scene.record;
        }

        static AsyncOperation Later(System.Action finish)
        {
            var op = new AsyncOperation { frame = EngineHost.frame, finish = finish };
            EngineHost.operations.Add(op);
            return op;
        }

        // Single closes every open scene first (objects kept by DontDestroyOnLoad live on).
        static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneRecord open in scenes.ToArray())
                {
                    Close(open);
                }
            }
            var scene = new SceneRecord { name = sceneName };
            scenes.Add(scene);
            if (mode == LoadSceneMode.Single)
            {
                active = scene;
            }
            loading = scene;
            try
            {
                // Scripts of the scene that the host creates while handling the event are awake
                // before it ends in Unity, so they hear it too.
                Delegate[] heard = sceneLoaded?.GetInvocationList() ?? new Delegate[0];
                sceneLoaded?.Invoke(new Scene { record = scene }, mode);
                foreach (Delegate late in sceneLoaded?.GetInvocationList() ?? new Delegate[0])
                {
                    if (Array.IndexOf(heard, late) < 0)
                    {
                        ((UnityAction<Scene, LoadSceneMode>)late)(new Scene { record = scene }, mode);
                    }
                }
            }
            finally
            {
                loading = null;
            }
        }

        static void Close(SceneRecord scene)
        {
            foreach (GameObject go in EngineHost.objects.ToArray())
            {
                if (go.transform.parent is null && go.sceneRecord == scene)
                {
                    EngineHost.DestroyNow(go);
                }
            }
            scene.loaded = false;
            scenes.Remove(scene);
        }

        internal static void Reset(string firstScene)
        {
            scenes.Clear();
            active = new SceneRecord { name = firstScene };
            scenes.Add(active);
            loading = null;
        }
    }
}
