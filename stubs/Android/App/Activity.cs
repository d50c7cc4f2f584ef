// Stand-in for Android's Android.App.Activity: a screen whose lifecycle callbacks the AndroidHost calls, with its content view and shown dialogs.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public partial class Activity : ContextThemeWrapper
    {
        private Window _window;

        public Intent Intent { get; set; }

        public string Title { get; set; }

        public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;

        public Window Window => _window ??= new Window(this);

        public bool IsFinishing { get; internal set; }

        // The dialogs shown over this activity, the last on top.
        internal List<Dialog> Dialogs { get; } = new List<Dialog>();

        internal bool IsResumed { get; private set; }

        internal bool IsStarted { get; private set; }

        public virtual void SetContentView(int layoutResID)
        {
            Window.Content.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, Window.Content, true);
        }

        public virtual void SetContentView(View view)
        {
            Window.Content.RemoveAllViews();
            Window.Content.AddView(view, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }

        public void AddContentView(View view, ViewGroup.LayoutParams layoutParams) => Window.Content.AddView(view, layoutParams);

        public View FindViewById(int id) => Window.Content.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => Window.Content.FindViewById<T>(id);

        public void RunOnUiThread(Action action) => AndroidHost.Current.RunOnUiThread(action);

        public virtual void Finish() => AndroidHost.Current.FinishActivity(this);

        /// <summary>Makes the activity anew from its intent, in its place.</summary>
        public void Recreate()
        {
            // Unlike Android, which rebuilds the activity in place and hands it its saved state,
            // this finishes it and starts a new activity from the same intent.
            var intent = Intent;
            Finish();
            StartActivity(intent);
        }

        public virtual void OnBackPressed() => Finish();

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        internal void PerformCreate(Context baseContext, Intent intent)
        {
            BaseContext = baseContext;
            Intent = intent;
            // The bundle is always null here, even after OnSaveInstanceState ran in PerformStop,
            // whereas Android passes a recreated activity its saved bundle.
            OnCreate(null);
        }

        internal void PerformStart()
        {
            if (IsStarted)
                return;
            IsStarted = true;
            OnStart();
        }

        internal void PerformResume()
        {
            if (IsResumed)
                return;
            IsResumed = true;
            OnResume();
        }

        internal void PerformPause()
        {
            if (!IsResumed)
                return;
            IsResumed = false;
            OnPause();
        }

        internal void PerformStop()
        {
            if (!IsStarted)
                return;
            IsStarted = false;
            if (!IsFinishing)
                OnSaveInstanceState(new Bundle());
            OnStop();
        }

        internal void PerformDestroy()
        {
            PerformPause();
            PerformStop();
            Dialogs.Clear();
            OnDestroy();
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class ActivityAttribute : Attribute
    {
        public ConfigChanges ConfigurationChanges { get; set; }

        public bool MainLauncher { get; set; }

        public bool NoHistory { get; set; }


        public string Theme { get; set; }

        public SoftInput WindowSoftInputMode { get; set; }
    }
}
