// Stand-in for AndroidX's AndroidX.Fragment.App.Fragment: a piece of an activity's UI whose lifecycle its FragmentManager drives.
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace AndroidX.Fragment.App
{
    public partial class Fragment : Java.Lang.Object
    {
        private FragmentManager _childFragmentManager;

        // 0 none, 1 created, 2 view created, 3 started, 4 resumed.
        internal int State { get; set; }

        internal bool Added { get; set; }

        // Removed by a transaction on the back stack: kept created (no view) until popped back.
        internal bool InBackStack { get; set; }

        internal int ContainerId { get; set; }

        public FragmentActivity Activity { get; internal set; }

        public Context Context => Activity;

        public View View { get; internal set; }


        public string Tag { get; internal set; }

        public bool IsAdded => Activity != null && Added;

        public bool IsHidden { get; internal set; }

        public FragmentManager ParentFragmentManager { get; internal set; }

        public FragmentManager FragmentManager => ParentFragmentManager;

        public FragmentManager ChildFragmentManager => _childFragmentManager ??= new FragmentManager(this);

        internal FragmentManager ChildManagerOrNull => _childFragmentManager;

        public Resources Resources => Activity?.Resources ?? Android.Host.AndroidHost.Current.Resources;

        public string GetString(int resId) => Resources.GetString(resId);

        public void StartActivity(Intent intent) => Activity.StartActivity(intent);

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnViewCreated(View view, Bundle savedInstanceState)
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        public virtual void OnDestroyView()
        {
        }

        public virtual void OnDestroy()
        {
        }

        // The inflater handed to OnCreateView; a dialog fragment makes its dialog here, before its view.
        internal virtual LayoutInflater PerformGetLayoutInflater() => LayoutInflater.From(Activity);

        internal virtual void PerformViewCreated()
        {
        }

        internal virtual void PerformStart() => OnStart();

        internal virtual void PerformDestroyView() => OnDestroyView();
    }
}
