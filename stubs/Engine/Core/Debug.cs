// Stand-in for the Unity engine (UnityEngine.Debug, ILogger, LogType): plain headless version for this project.
// Messages go to standard error (and to Application's log callback).
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    internal sealed class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
    }

    public static class Debug
    {
        public static ILogger logger { get; } = new Logger();

        /// <summary>
        /// Always false in this stub, while Unity reports true in the Editor and in development
        /// builds.
        /// </summary>
        public static bool isDebugBuild => false;

        private static void Write(LogType type, object message, string stackTrace)
        {
            if (!logger.logEnabled)
            {
                return;
            }
            string text = message?.ToString() ?? "Null";
            lock (logger)
            {
                Console.Error.WriteLine("[" + type + "] " + text + (string.IsNullOrEmpty(stackTrace) ? "" : Environment.NewLine + stackTrace));
            }
            Application.RaiseLog(text, stackTrace, type);
        }

        public static void Log(object message) => Write(LogType.Log, message, "");

        public static void LogWarning(object message) => Write(LogType.Warning, message, "");

        public static void LogError(object message) => Write(LogType.Error, message, "");

        public static void LogException(Exception exception) =>
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.ToString());

        public static void LogException(Exception exception, Object context) => LogException(exception);

        /// <summary>
        /// Does nothing in this stub; in Unity it pauses the Editor.
        /// </summary>
        public static void Break()
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true)
        {
        }
    }
}
