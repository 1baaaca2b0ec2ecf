// Stand-in for UniRx (UniRx.Observable): timers on the engine's frames, and the operators the game
// uses, handed on to System.Reactive. Subscribe comes from System.Reactive (System.ObservableExtensions).
using System;
using System.Reactive;
using System.Reactive.Disposables;
using UnityEngine;
using UniRx.Operators;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class Observable
    {
        /// <summary>Sends 0 once dueTime has passed on the main thread, then completes.</summary>
        public static IObservable<long> Timer(TimeSpan dueTime)
        {
            return Rx.Create<long>(observer => FrameTimers.Schedule(dueTime, null, () =>
            {
                observer.OnNext(0L);
                observer.OnCompleted();
            }));
        }

        /// <summary>Sends 0 once dueTime has passed on the main thread, then 1, 2, ... every period.</summary>
        public static IObservable<long> Timer(TimeSpan dueTime, TimeSpan period)
        {
            return Rx.Create<long>(observer =>
            {
                long count = 0;
                return FrameTimers.Schedule(dueTime, period, () => observer.OnNext(count++));
            });
        }

        /// <summary>Sends 0, 1, 2, ... every period on the main thread.</summary>
        public static IObservable<long> Interval(TimeSpan period)
        {
            return Timer(period, period);
        }

        /// <summary>Sends one Unit on the next frame, then completes.</summary>
        public static IObservable<Unit> NextFrame()
        {
            return Rx.Create<Unit>(observer => FrameTimers.Schedule(TimeSpan.Zero, null, () =>
            {
                observer.OnNext(Unit.Default);
                observer.OnCompleted();
            }));
        }

        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector)
        {
            return Rx.Select(source, selector);
        }

        public static IObservable<T> Repeat<T>(this IObservable<T> source)
        {
            return Rx.Repeat(source);
        }

        /// <summary>
        /// Subscribes to source again each time it completes, until the component's GameObject is
        /// destroyed; then the stream completes.
        /// </summary>
        public static IObservable<T> RepeatUntilDestroy<T>(this IObservable<T> source, Component target)
        {
            return Rx.TakeUntil(Rx.Repeat(source), Destroyed(target));
        }

        public static IConnectableObservable<T> Publish<T>(this IObservable<T> source)
        {
            return new ConnectableObservable<T>(Rx.Publish(source));
        }

        /// <summary>Sends one Unit when the component's GameObject is found destroyed.</summary>
        internal static IObservable<Unit> Destroyed(Component target)
        {
            return Rx.Create<Unit>(observer =>
            {
                if (target == null)
                {
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                    return Disposable.Empty;
                }
                return FrameTimers.WhenDestroyed(target.gameObject, () =>
                {
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                });
            });
        }

        sealed class ConnectableObservable<T> : IConnectableObservable<T>
        {
            readonly System.Reactive.Subjects.IConnectableObservable<T> inner;

            public ConnectableObservable(System.Reactive.Subjects.IConnectableObservable<T> inner)
            {
                this.inner = inner;
            }

            public IDisposable Connect()
            {
                return inner.Connect();
            }

            public IDisposable Subscribe(IObserver<T> observer)
            {
                return inner.Subscribe(observer);
            }
        }
    }
}
