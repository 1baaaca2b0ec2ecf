// Stand-in for the Unity engine (UnityEngine.YieldInstruction, Coroutine, WaitForSeconds, CustomYieldInstruction,
// WaitUntil, WaitWhile, AsyncOperation, ResourceRequest):
// plain headless version for this project. The host loop (Engine) resumes coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal int yieldFrame;
        internal double resumeTime;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // As in the engine this is an IEnumerator: the coroutine waits a frame at a time while keepWaiting.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitWhile(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting => m_Predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool isDoneValue;
        internal float progressValue;
        // Run by the loop each frame until it returns true (used by scene loads).
        internal Func<bool> step;

        public bool allowSceneActivation = true;

        public bool isDone => isDoneValue;

        public float progress => progressValue;

        internal void Finish()
        {
            if (isDoneValue)
            {
                return;
            }
            isDoneValue = true;
            progressValue = 1f;
        }

        internal static AsyncOperation Done()
        {
            var op = new AsyncOperation();
            op.Finish();
            return op;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object assetValue;

        public Object asset => assetValue;
    }
}
