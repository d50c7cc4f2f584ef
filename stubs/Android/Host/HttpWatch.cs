// Stand-in for the device's network activity indicator: counts HttpClient requests in flight, so the host knows when the app is still waiting for an answer.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Android.Host
{
    internal sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        private static HttpWatch _instance;
        private int _inFlight;

        public static HttpWatch Instance
        {
            get
            {
                if (_instance == null && Interlocked.CompareExchange(ref _instance, new HttpWatch(), null) == null)
                    DiagnosticListener.AllListeners.Subscribe(_instance);
                return _instance;
            }
        }

        public int InFlight => Volatile.Read(ref _inFlight);

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this);
        }

        public void OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == "System.Net.Http.HttpRequestOut.Start")
                Interlocked.Increment(ref _inFlight);
            else if (value.Key == "System.Net.Http.HttpRequestOut.Stop")
                Interlocked.Decrement(ref _inFlight);
        }

        public void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
        }
    }
}
