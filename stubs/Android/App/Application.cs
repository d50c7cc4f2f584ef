// Stand-in for Android's Android.App.Application: the app object the AndroidHost creates first; Application.Context is the running one.
using System;
using Android.Content;
using Android.Host;
using Android.Runtime;

namespace Android.App
{
    public partial class Application : ContextWrapper
    {
        public Application(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        public static Context Context => AndroidHost.Current.Application;

        public virtual void OnCreate()
        {
        }
    }
}
