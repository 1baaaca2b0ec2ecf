// Stand-in for the Unity engine (UnityEngine.Events: UnityAction, UnityEventBase, UnityEvent, UnityEvent<T0>):
// plain headless version for this project. Runtime listeners, and the persistent calls a scene or prefab holds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> listeners = new List<Delegate>();
        // The calls the editor wired in a scene or prefab (EngineHost.AddClick): a copy keeps them, bound to its objects.
        internal readonly List<Delegate> persistentCalls = new List<Delegate>();

        public void RemoveAllListeners() => listeners.Clear();

        // A copy, so listeners added or removed while invoking take effect next time; the persistent calls come first.
        protected Delegate[] CurrentListeners() => persistentCalls.Concat(listeners).ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);

        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        public void Invoke()
        {
            foreach (Delegate call in CurrentListeners())
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in CurrentListeners())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
