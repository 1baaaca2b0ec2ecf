// Stand-in for UniRx (UniRx.DisposableExtensions): AddTo ties a subscription to a component's
// GameObject and disposes it when that object is destroyed.
using System;
using UnityEngine;
using UniRx.Operators;

namespace UniRx
{
    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable
        {
            if (gameObjectComponent == null)
            {
                disposable.Dispose();
                return disposable;
            }
            FrameTimers.WhenDestroyed(gameObjectComponent.gameObject, disposable.Dispose);
            return disposable;
        }
    }
}
