// Stand-in for the Firebase Analytics SDK (Firebase.Analytics.FirebaseAnalytics): logs each call to
// standard error and sends nothing.
using System;
using System.Linq;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string EventLevelUp = "level_up";
        public const string EventLogin = "login";
        public const string ParameterLevel = "level";

        /// <summary>
        /// Names are logged exactly as given. Firebase checks event and parameter names and drops
        /// an event whose names break its rules; this stub never does.
        /// </summary>
        public static void LogEvent(string name)
        {
            Log("LogEvent " + name);
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            Log("LogEvent " + name + " " + parameterName + "=" + parameterValue);
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            string text = parameters == null ? string.Empty
                : string.Join(" ", parameters.Where(p => p != null).Select(p => p.ToString()));
            Log("LogEvent " + name + (text.Length > 0 ? " " + text : string.Empty));
        }

        public static void SetUserId(string id)
        {
            Log("SetUserId " + id);
        }

        public static void SetUserProperty(string name, string property)
        {
            Log("SetUserProperty " + name + "=" + property);
        }

        static void Log(string text)
        {
            Console.Error.WriteLine("[Firebase] " + text);
        }
    }
}
