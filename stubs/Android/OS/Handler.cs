// Stand-in for Android's Android.OS.Handler and Looper: posting runs the action on the host's UI thread queue.
using System;
using Android.Host;

namespace Android.OS
{
    public partial class Looper : Java.Lang.Object
    {
        public static Looper MainLooper { get; } = new Looper();
    }

    public partial class Handler : Java.Lang.Object
    {
        public Handler()
        {
        }

        public Handler(Looper looper)
        {
        }

        public bool Post(Action action)
        {
            AndroidHost.Current.Post(action);
            return true;
        }
    }
}
