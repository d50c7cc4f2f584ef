/*
 * Starts MvvmCross with Setup and the core App; the runtime creates it through the JNI-handle
 * constructor.
 */
using System;
using Android.App;
using Android.Runtime;
using MvvmCross.Platforms.Android.Views;

namespace Zenvinex.Mobile.Fusion.Android
{
    public class MainApplication : MvxAndroidApplication<Setup, Core.App>
    {
        public MainApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
