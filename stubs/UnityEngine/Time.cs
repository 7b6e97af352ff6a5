// Stand-in for the Unity engine's Time (UnityEngine), written for this project's scripts. EngineHost advances it.
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD, unscaledD, realtimeD;

        // Scaled by timeScale; equals fixedDeltaTime inside FixedUpdate and physics steps.
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time => (float)timeD;
        public static float unscaledTime => (float)unscaledD;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }

        internal static void Clear()
        {
            timeD = unscaledD = realtimeD = 0;
            deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}
