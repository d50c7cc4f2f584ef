// Stand-in for Android's main looper as seen from .NET: posts go to the AndroidHost's UI queue; async void methods are counted while they run.
using System;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Android.Host
{
    internal sealed class UiSynchronizationContext : SynchronizationContext
    {
        private readonly AndroidHost _host;
        private int _operations;

        public UiSynchronizationContext(AndroidHost host)
        {
            _host = host;
        }

        // async void methods started on the UI thread that have not finished yet.
        public int Operations => Volatile.Read(ref _operations);

        public override void Post(SendOrPostCallback d, object state) => _host.Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (_host.IsUiThread)
            {
                d(state);
                return;
            }
            Exception error = null;
            using var done = new ManualResetEventSlim();
            _host.Post(() =>
            {
                try
                {
                    d(state);
                }
                catch (Exception e)
                {
                    error = e;
                }
                done.Set();
            });
            done.Wait();
            if (error != null)
                ExceptionDispatchInfo.Throw(error);
        }

        public override void OperationStarted() => Interlocked.Increment(ref _operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref _operations);

        public override SynchronizationContext CreateCopy() => this;
    }
}
