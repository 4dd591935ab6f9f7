using UnityEngine;

// The start: does Unity's part of starting the game (the first scene's objects are filled in by FirstScene).
public static class Program
{
    public static void Main()
    {
        EngineHost.Reset();
        EngineHost.Step(1f / 60f);
    }
}
