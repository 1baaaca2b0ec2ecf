// Stand-in for the Unity engine (UnityEngine.AndroidJavaObject, UnityEngine.AndroidJavaClass): plain headless version for this project.
// There is no Java side: calls do nothing and return default values (text results are empty text, a plain
// value), except a few plain device answers (free storage: a million 4 KiB blocks; the push service's registration
// id: a fixed stand-in token). Calls that return nothing (a local notification sent or cancelled...) are logged.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;
        private readonly object[] m_Args;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className ?? "";
            m_Args = args ?? new object[0];
        }

        public override string ToString() => className + "(" + string.Join(", ", m_Args) + ")";

        public void Call(string methodName, params object[] args) => Log(methodName, args);

        public T Call<T>(string methodName, params object[] args) => Answer<T>(methodName);

        public void CallStatic(string methodName, params object[] args) => Log(methodName, args);

        public T CallStatic<T>(string methodName, params object[] args) => Answer<T>(methodName);

        public T Get<T>(string fieldName) => Answer<T>(fieldName);

        public T GetStatic<T>(string fieldName) => Answer<T>(fieldName);

        public void Dispose()
        {
        }

        // The device token a push service would give this install once it has registered.
        public const string PushRegistrationId = "stand-in-push-token";

        private void Log(string methodName, object[] args) =>
            Debug.Log("[Android] " + className + "." + methodName + "(" + string.Join(", ", args ?? new object[0]) + ")");

        private T Answer<T>(string methodName)
        {
            if (methodName == "mRegisterationId" && typeof(T) == typeof(string))
            {
                return (T)(object)PushRegistrationId;
            }
            if (className == "android.os.StatFs")
            {
                if (methodName == "getAvailableBlocks" && typeof(T) == typeof(int))
                {
                    return (T)(object)1000000;
                }
                if (methodName == "getBlockSize" && typeof(T) == typeof(int))
                {
                    return (T)(object)4096;
                }
            }
            if (typeof(T) == typeof(string))
            {
                return (T)(object)"";
            }
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
