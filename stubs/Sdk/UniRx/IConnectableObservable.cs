// Stand-in for UniRx (UniRx.IConnectableObservable<T>): a stream that starts on Connect and is shared
// by its subscribers.
using System;

namespace UniRx
{
    public interface IConnectableObservable<T> : IObservable<T>
    {
        IDisposable Connect();
    }
}
