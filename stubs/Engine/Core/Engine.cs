// Stand-in for the Unity engine (the player loop): plain headless version for this project.
// Keeps every live object, calls the lifecycle messages, runs coroutines and destroys at frame end.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        private static readonly List<Object> s_DestroyQueue = new List<Object>();
        private static readonly List<(Object obj, double time)> s_TimedDestroy = new List<(Object, double)>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();

        internal static string activeSceneName = "";

        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // ---- messages ----

        private static MethodInfo Message(Type type, string name)
        {
            if (!s_Messages.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethod(name, AnyInstance | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                s_Messages[(type, name)] = m;
            }
            return m;
        }

        internal static object Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Message(mb.GetType(), name);
            return m == null ? null : Invoke(m, mb, null);
        }

        internal static object Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        // Calls the named method with one argument or none (SendMessage, StartCoroutine(string)).
        internal static bool CallByName(MonoBehaviour mb, string name, object value, out object result)
        {
            result = null;
            for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0)
                    {
                        result = Invoke(m, mb, null);
                        return true;
                    }
                    if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                    {
                        result = Invoke(m, mb, new[] { value });
                        return true;
                    }
                }
            }
            return false;
        }

        // ---- lifecycle ----

        // Awake (once) and OnEnable for a component that is now live.
        internal static void WakeUp(Component c)
        {
            if (c.destroyed || c.gameObjectValue == null || !c.gameObjectValue.activeInHierarchy)
            {
                return;
            }
            if (c is MonoBehaviour mb && !mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (c is Behaviour b && b.enabledValue && !b.enabledCalled && !b.destroyed && b.gameObjectValue.activeInHierarchy)
            {
                b.enabledCalled = true;
                if (b is MonoBehaviour m)
                {
                    Call(m, "OnEnable");
                }
            }
        }

        internal static void Disable(Behaviour b)
        {
            if (b.enabledCalled)
            {
                b.enabledCalled = false;
                if (b is MonoBehaviour m)
                {
                    Call(m, "OnDisable");
                }
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now && !wasActive)
            {
                ActivateTree(go);
            }
            else if (!now && wasActive)
            {
                DeactivateTree(go);
            }
        }

        internal static void ActivateTree(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                WakeUp(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                ActivateTree(child.gameObject);
            }
        }

        private static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b)
                {
                    Disable(b);
                }
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb, co => true);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                DeactivateTree(child.gameObject);
            }
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (delay > 0f)
            {
                s_TimedDestroy.Add((obj, Time.timeAsDouble + delay));
            }
            else
            {
                s_DestroyQueue.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed || obj.destroying)
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.destroying = true;
                if (go.activeInHierarchy)
                {
                    DeactivateTree(go);
                }
                DestroyTree(go);
                go.transform.AttachTo(null);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the Transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                c.destroying = true;
                if (c is Behaviour b)
                {
                    Disable(b);
                }
                DestroyComponent(c);
                c.gameObjectValue?.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            go.destroying = true;
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                DestroyComponent(c);
            }
            go.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, co => true);
                if (mb.awoken)
                {
                    Call(mb, "OnDestroy");
                }
            }
            c.destroyed = true;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null");
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner == (object)owner && which(co))
                {
                    co.done = true;
                }
            }
        }

        // Runs the coroutine until its next wait (a nested IEnumerator runs inside it, as in the engine).
        private static void Step(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0)
                {
                    co.done = true;
                    return;
                }
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                object y = top.Current;
                // A WaitUntil/WaitWhile (any CustomYieldInstruction) is first asked on a later frame, as in the engine.
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitingFor = y;
                co.yieldFrame = Time.frameCount;
                if (y is WaitForSeconds w)
                {
                    co.resumeTime = Time.timeAsDouble + w.seconds;
                }
                return;
            }
        }

        private static bool Ready(Coroutine co)
        {
            if (Time.frameCount <= co.yieldFrame)
            {
                return false;
            }
            switch (co.waitingFor)
            {
                case WaitForSeconds _:
                    return Time.timeAsDouble >= co.resumeTime - 1e-6;
                case Coroutine other:
                    return other.done;
                case AsyncOperation op:
                    return op.isDone;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                // Every other yield value resumes on the next frame, right after Update; Unity
                // resumes WaitForEndOfFrame at the end of the frame and WaitForFixedUpdate after
                // the fixed step, and no case here tells them apart.
                default:
                    return true;
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                    continue;
                }
                if (Ready(co))
                {
                    Step(co);
                }
            }
        }

        // ---- the frame ----

        internal static void Frame()
        {
            Time.Advance();
            // Behaviours run in the order they were added; Unity also applies its Script Execution
            // Order settings, which nothing here reads.
            MonoBehaviour[] all = behaviours.ToArray();
            foreach (MonoBehaviour mb in all)
            {
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    if (Call(mb, "Start") is IEnumerator routine)
                    {
                        StartCoroutine(mb, routine, "Start");
                    }
                }
            }
            // Fixed steps catch up with Time.time without a cap like Unity's
            // Time.maximumDeltaTime, so one long frame runs as many FixedUpdate rounds as fit.
            while (Time.fixedDeltaTime > 0f && Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                CallAll(all, "FixedUpdate");
            }
            CallAll(all, "Update");
            RunCoroutines();
            CallAll(all, "LateUpdate");
            ProcessDestroys();
            foreach (AsyncOperation op in operations.ToArray())
            {
                if (Guard(() => op.step == null || op.step(), true))
                {
                    operations.Remove(op);
                    Guard(op.Finish);
                }
            }
            Guard(EngineHost.RaiseFrame);
            behaviours.RemoveAll(b => b.destroyed);
            objects.RemoveAll(o => o.destroyed);
            coroutines.RemoveAll(c => c.done);
        }

        // Runs game code; an exception is logged (as the engine does) and the fallback returned.
        internal static T Guard<T>(Func<T> action, T fallback)
        {
            try
            {
                return action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return fallback;
            }
        }

        internal static void Guard(Action action) => Guard(() =>
        {
            action();
            return true;
        }, false);

        // The application pauses (goes to the background) or resumes: OnApplicationPause on the live behaviours.
        internal static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.awoken && mb.isActiveAndEnabled)
                {
                    CallByName(mb, "OnApplicationPause", paused, out _);
                }
            }
        }

        private static void CallAll(MonoBehaviour[] all, string message)
        {
            foreach (MonoBehaviour mb in all)
            {
                if (mb.started && mb.isActiveAndEnabled)
                {
                    Call(mb, message);
                }
            }
        }

        private static void ProcessDestroys()
        {
            for (int i = s_TimedDestroy.Count - 1; i >= 0; i--)
            {
                if (s_TimedDestroy[i].time <= Time.timeAsDouble + 1e-6)
                {
                    s_DestroyQueue.Add(s_TimedDestroy[i].obj);
                    s_TimedDestroy.RemoveAt(i);
                }
            }
            while (s_DestroyQueue.Count > 0)
            {
                Object[] queue = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (Object obj in queue)
                {
                    DestroyNow(obj);
                }
            }
        }
    }
}
