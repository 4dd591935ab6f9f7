using System;
using UnityEngine;

// The host's part in every test: a fresh engine, empty prefs and the game's session flags cleared
// (a new process would start with them), and frames stepped at 1/60 s.
public abstract class GameTest : IDisposable
{
    protected const float Frame = 1f / 60f;

    protected GameTest()
    {
        EngineHost.Reset();
        PlayerPrefs.DeleteAll();
        PlayerPrefsManager.isLoading = false;
        PlayerPrefsManager.isPause = false;
    }

    public void Dispose()
    {
        EngineHost.Reset();
        PlayerPrefs.DeleteAll();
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
}
