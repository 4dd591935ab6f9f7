// Stand-in for UnityEngine's Time, advanced by EngineHost.Step (the Unity engine is not rebuilt here).
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float timeScale { get; set; } = 1f;

        public static float realtimeSinceStartup { get; private set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            // Unlike Unity, no cap at Time.maximumDeltaTime is applied here.
            deltaTime = dt * timeScale;
            time += deltaTime;
            realtimeSinceStartup += dt;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
            timeScale = 1f;
        }
    }
}
