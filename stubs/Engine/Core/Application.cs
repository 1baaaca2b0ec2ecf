// Stand-in for the Unity engine (UnityEngine.Application, RuntimePlatform): plain headless version for this project,
// including the old API the game calls (LoadLevel, LoadLevelAdditive, HasProLicense, RegisterLogCallback).
// Paths come from UNITY_PERSISTENT_DATA_PATH and UNITY_TEMP_CACHE_PATH (defaults under ./save).
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static string s_PersistentDataPath;
        private static string s_TemporaryCachePath;
        private static LogCallback s_Callback;
        [ThreadStatic]
        private static bool s_InCallback;

        // Where OpenURL writes the address (the host points it at its output).
        internal static TextWriter urlWriter = Console.Out;

        public static string persistentDataPath => s_PersistentDataPath ?? (s_PersistentDataPath = Folder("UNITY_PERSISTENT_DATA_PATH", "persistent"));

        public static string temporaryCachePath => s_TemporaryCachePath ?? (s_TemporaryCachePath = Folder("UNITY_TEMP_CACHE_PATH", "cache"));

        public static string version => "1.0.0";

        public static RuntimePlatform platform => RuntimePlatform.Android;

        public static bool isPlaying => true;

        private static string Folder(string setting, string defaultName)
        {
            string path = Environment.GetEnvironmentVariable(setting);
            if (string.IsNullOrEmpty(path))
            {
                path = Path.Combine(Directory.GetCurrentDirectory(), "save", defaultName);
            }
            path = Path.GetFullPath(path);
            Directory.CreateDirectory(path);
            return path;
        }

        public static void OpenURL(string url)
        {
            urlWriter.WriteLine("open url: " + url);
            urlWriter.Flush();
        }

        // Headless: the host loop goes on; the call is only logged.
        public static void Quit() => Debug.Log("Application.Quit");

        // Movies need the engine's Pro licence; without it the game skips them.
        public static bool HasProLicense() => false;

        public static void LoadLevel(string name) => SceneManager.LoadScene(name);

        public static void LoadLevelAdditive(string name) => SceneManager.LoadScene(name, LoadSceneMode.Additive);

        public static void RegisterLogCallback(LogCallback handler) => s_Callback = handler;

        public static void DeleteLogCallback(LogCallback handler)
        {
            if (s_Callback == handler)
            {
                s_Callback = null;
            }
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            if (s_InCallback || s_Callback == null)
            {
                return;
            }
            s_InCallback = true;
            try
            {
                s_Callback(condition, stackTrace, type);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[Exception] in the log callback: " + e);
            }
            finally
            {
                s_InCallback = false;
            }
        }
    }
}
