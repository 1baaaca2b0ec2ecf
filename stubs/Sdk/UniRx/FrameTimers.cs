// Part of the UniRx stand-in: the main-thread clock of UniRx's timers. It runs on the engine's frames
// (UnityEngine.EngineHost.OnFrame) and its virtual time (UnityEngine.Time.time), so every timer fires
// on the main thread during a frame, never in the call that started it, and at most once a frame.
// It also watches GameObjects so that streams end when their object is destroyed, and runs the
// Facebook and Prime31 stand-ins' answers on the next frame (Post).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx.Operators
{
    internal static class FrameTimers
    {
        sealed class Timer : IDisposable
        {
            public float due;
            public float period;
            public bool periodic;
            public int startFrame;
            public Action tick;
            public bool disposed;

            public void Dispose()
            {
                disposed = true;
            }
        }

        sealed class Watch : IDisposable
        {
            public GameObject target;
            public Action destroyed;
            public bool disposed;

            public void Dispose()
            {
                disposed = true;
            }
        }

        static readonly List<Timer> timers = new List<Timer>();
        static readonly List<Watch> watches = new List<Watch>();
        static bool hooked;

        /// <summary>
        /// Calls tick once dueTime has passed (on a later frame than this call), then every period
        /// if periodic. Disposing the result stops it.
        /// </summary>
        public static IDisposable Schedule(TimeSpan dueTime, TimeSpan? period, Action tick)
        {
            Hook();
            Timer timer = new Timer
            {
                due = Time.time + (float)Math.Max(0.0, dueTime.TotalSeconds),
                periodic = period.HasValue,
                period = period.HasValue ? (float)Math.Max(0.0, period.Value.TotalSeconds) : 0f,
                startFrame = Time.frameCount,
                tick = tick,
            };
            timers.Add(timer);
            return timer;
        }

        /// <summary>
        /// Runs action on the next frame, never inside the call that asked.
        /// </summary>
        public static void Post(Action action)
        {
            Schedule(TimeSpan.Zero, null, action);
        }

        /// <summary>
        /// Calls destroyed on the first frame that finds target destroyed (UnityEngine.Object == null).
        /// </summary>
        public static IDisposable WhenDestroyed(GameObject target, Action destroyed)
        {
            Hook();
            Watch watch = new Watch { target = target, destroyed = destroyed };
            watches.Add(watch);
            return watch;
        }

        static void Hook()
        {
            if (!hooked)
            {
                EngineHost.OnFrame += OnFrame;
                hooked = true;
            }
        }

        static void OnFrame()
        {
            // Streams of destroyed objects end before any timer of this frame fires.
            List<Watch> watchList = new List<Watch>(watches);
            foreach (Watch watch in watchList)
            {
                if (!watch.disposed && watch.target == null)
                {
                    watch.disposed = true;
                    watch.destroyed();
                }
            }
            watches.RemoveAll(w => w.disposed);

            float now = Time.time;
            int frame = Time.frameCount;
            List<Timer> timerList = new List<Timer>(timers);
            foreach (Timer timer in timerList)
            {
                if (timer.disposed || frame <= timer.startFrame || now < timer.due)
                {
                    continue;
                }
                if (timer.periodic)
                {
                    timer.due += timer.period;
                }
                else
                {
                    timer.disposed = true;
                }
                timer.tick();
            }
            timers.RemoveAll(t => t.disposed);
        }
    }
}
