using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

// The start: does Unity's part of starting the game. It loads the first scene (FirstScene builds its
// objects, and builds the menus again whenever the game loads "GUI"), steps the player loop at a
// fixed 1/60 s and takes commands from standard input: click <object path>, wait <seconds>, quit.
public static class Program
{
    const float Frame = 1f / 60f;

    public static void Main()
    {
        EngineHost.Reset("GUI");
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == "GUI")
            {
                FirstScene.BuildMenus();
            }
        };
        FirstScene.Build();
        Step();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string command = words.Length > 0 ? words[0] : "";
            string argument = words.Length > 1 ? words[1].Trim() : "";
            if (command == "quit")
            {
                break;
            }
            if (command == "click")
            {
                GameObject target = GameObject.Find(argument);
                if (target == null)
                {
                    Console.WriteLine("> click: no active object at " + argument);
                    continue;
                }
                Console.WriteLine("> click " + argument);
                EngineHost.Click(target);
                Step();
            }
            else if (command == "wait" && float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
            {
                Console.WriteLine("> wait " + argument);
                for (int frames = (int)Math.Ceiling(seconds / Frame); frames > 0; frames--)
                {
                    Step();
                }
            }
            else if (command != "")
            {
                Console.WriteLine("> commands: click <object path>, wait <seconds>, quit");
            }
        }
    }

    // One frame; an exception is logged and the game goes on, as in Unity.
    static void Step()
    {
        try
        {
            EngineHost.Step(Frame);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }
}
