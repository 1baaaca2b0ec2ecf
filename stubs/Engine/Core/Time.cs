// Stand-in for the Unity engine (UnityEngine.Time): plain headless version for this project.
// Time is virtual: every frame lasts 1/30 s; nothing waits on the wall clock.
namespace UnityEngine
{
    /// <summary>
    /// Moves only when Advance is called: each frame is exactly 1/30 s times timeScale, unlike
    /// Unity's measured frame time, and realtimeSinceStartup is virtual time too.
    /// </summary>
    public static class Time
    {
        internal const float FrameSeconds = 1f / 30f;

        private static double s_Time;
        private static double s_UnscaledTime;
        private static double s_LevelLoadTime;

        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float fixedTime;
        public static float maximumDeltaTime = 1f / 3f;
        public static int captureFramerate;

        public static int frameCount { get; private set; }

        public static float deltaTime => FrameSeconds * timeScale;

        public static float smoothDeltaTime => deltaTime;

        public static float unscaledDeltaTime => FrameSeconds;

        public static float time => (float)s_Time;

        internal static double timeAsDouble => s_Time;

        public static float unscaledTime => (float)s_UnscaledTime;

        public static float realtimeSinceStartup => (float)s_UnscaledTime;

        public static float timeSinceLevelLoad => (float)(s_Time - s_LevelLoadTime);

        internal static void Advance()
        {
            frameCount++;
            s_Time += FrameSeconds * timeScale;
            s_UnscaledTime += FrameSeconds;
        }

        internal static void LevelLoaded() => s_LevelLoadTime = s_Time;
    }
}
