// Stand-in for AndroidX's FragmentActivity fragment support: SupportFragmentManager, whose fragments follow the activity's lifecycle; back pops its back stack first.
using Android.OS;

namespace AndroidX.Fragment.App
{
    public partial class FragmentActivity
    {
        private FragmentManager _supportFragmentManager;

        public FragmentManager SupportFragmentManager => _supportFragmentManager ??= new FragmentManager(this);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SupportFragmentManager.DispatchState(1);
        }

        protected override void OnStart()
        {
            base.OnStart();
            SupportFragmentManager.DispatchState(2);
            SupportFragmentManager.DispatchState(3);
        }

        protected override void OnResume()
        {
            base.OnResume();
            SupportFragmentManager.DispatchState(4);
        }

        protected override void OnPause()
        {
            SupportFragmentManager.DispatchState(3);
            base.OnPause();
        }

        protected override void OnStop()
        {
            SupportFragmentManager.DispatchState(2);
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            SupportFragmentManager.DispatchState(0);
            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            var manager = SupportFragmentManager;
            manager.ExecutePendingTransactions();
            // The pop is posted and runs after this method returns, unlike AndroidX, whose back
            // handling pops the back stack immediately.
            if (manager.BackStackEntryCount > 0)
                manager.PopBackStack();
            else
                base.OnBackPressed();
        }
    }
}
