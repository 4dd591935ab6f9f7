using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The host's part in every test: a fresh engine, empty prefs and the game's session flags cleared
// (a new process would start with them), frames stepped at 1/60 s, and the scenes the game loads
// filled with what their scene files would hold.
public abstract class GameTest : IDisposable
{
    protected const float Frame = 1f / 60f;

    // What a scene holds, put in when the game loads it, by scene name.
    protected readonly Dictionary<string, Action> SceneContent = new Dictionary<string, Action>();

    protected GameTest()
    {
        EngineHost.Reset();
        PlayerPrefs.DeleteAll();
        PlayerPrefsManager.isLoading = false;
        PlayerPrefsManager.isPause = false;
        SceneManager.sceneLoaded += FillScene;
    }

    public void Dispose()
    {
        SceneManager.sceneLoaded -= FillScene;
        EngineHost.Reset();
        PlayerPrefs.DeleteAll();
    }

    void FillScene(Scene scene, LoadSceneMode mode)
    {
        if (SceneContent.TryGetValue(scene.name, out Action fill))
        {
            fill();
        }
    }

    // The start: the first scene as the example loads it, its menus built again on each GUI load.
    protected void Boot()
    {
        SceneContent["GUI"] = () => FirstScene.BuildMenus();
        FirstScene.Build();
        Step(2);
    }

    protected static void Step(int frames = 1)
    {
        for (int i = 0; i < frames; i++)
        {
            EngineHost.Step(Frame);
        }
    }

    protected static void Wait(float seconds)
    {
        Step((int)Math.Ceiling(seconds / Frame));
    }

    // A tap on the active object at path (as GameObject.Find looks it up), then a frame.
    protected static void Click(string path)
    {
        GameObject target = Find(path);
        Assert.True(target, path);
        EngineHost.Click(target);
        Step();
    }

    protected static GameObject Find(string path)
    {
        return GameObject.Find(path);
    }

    protected static string TextAt(string path)
    {
        return Find(path).GetComponent<UnityEngine.UI.Text>().text;
    }

    // The next start of the game: the prefs are kept.
    protected void Restart()
    {
        EngineHost.Reset();
        Boot();
    }

    protected static bool Loaded(string scene)
    {
        return SceneManager.GetSceneByName(scene).isLoaded;
    }

    // A script as a scene holds it: added to go with its inspector fields set before it wakes.
    protected static T Build<T>(GameObject go, Action<T> inspector = null) where T : Component
    {
        bool active = go.activeSelf;
        go.SetActive(false);
        T component = go.AddComponent<T>();
        if (inspector != null)
        {
            inspector(component);
        }
        go.SetActive(active);
        return component;
    }
}
