// Stand-in for the Unity engine (UnityEngine.Screen, UnityEngine.SleepTimeout): plain headless version for this project.
namespace UnityEngine
{
    public static class Screen
    {
        // A portrait phone screen at the game's reference width.
        public static int width { get; set; } = 640;
        public static int height { get; set; } = 1136;
        public static float dpi => 326f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
