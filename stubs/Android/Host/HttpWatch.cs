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
        // An answer's body is still being read, and its awaiting code resumed, after the request stops.
        private static readonly long AnswerGrace = Stopwatch.Frequency / 4;
        private int _inFlight;
        private long _lastStop;

        public static HttpWatch Instance
        {
            get
            {
                if (_instance == null && Interlocked.CompareExchange(ref _instance, new HttpWatch(), null) == null)
                    DiagnosticListener.AllListeners.Subscribe(_instance);
                return _instance;
            }
        }

        /// <summary>True while a request is in flight or has just been answered.</summary>
        public bool Busy => Volatile.Read(ref _inFlight) > 0 || Stopwatch.GetTimestamp() - Interlocked.Read(ref _lastStop) < AnswerGrace;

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
            {
                Interlocked.Exchange(ref _lastStop, Stopwatch.GetTimestamp());
                Interlocked.Decrement(ref _inFlight);
            }
        }

        public void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
        }
    }
}
