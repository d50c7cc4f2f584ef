/*
 * Hosts the dashboard: a navigation drawer, a tab layout and a view pager whose pages are rebuilt
 * from the view model's active menu item. OnCreate binds the two interactions and the busy dialog,
 * creates the dialog fragments and registers this activity with the custom presenter. It then
 * loads the initial menu item on a worker thread. Menu and dashboard update interactions raised by
 * the view model both end in PopulateViewPager. There, CurrentMenuId is the shared state that lets
 * a rebuild be skipped for the menu already shown. Show is called back by the presenter for the
 * reauthenticate and smart link dialogs.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.DrawerLayout.Widget;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using Zenvinex.Mobile.Fusion.Android.Views.Dialogs;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.Dashboard;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.SmartLinks;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Dashboard;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels;
using Zenvinex.Mobile.Fusion.Core.ViewModels.DashboardContainer;
using Zenvinex.Mobile.Fusion.Core.ViewModels.SmartLinks;
using Google.Android.Material.Navigation;
using Google.Android.Material.Tabs;
using Java.Interop;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.ViewPager;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;

namespace Zenvinex.Mobile.Fusion.Android.Views.Dashboard
{
    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, WindowSoftInputMode = SoftInput.StateHidden)]
    public class DashboardContentHolderView :
        MvxActivity<DashboardContentHolderViewModel>,
        IFragmentHost
    {
        /// <summary>
        /// Either view may be null if the layout lacks it, so the drawer code checks both before
        /// use.
        /// </summary>
        private DrawerLayout _navigationDrawer;
        private NavigationView _navigationView;
        private ViewPager _viewPager;
        /// <summary>
        /// The page list handed to the pager adapter; it is replaced with a new list on each
        /// rebuild.
        /// </summary>
        private List<MvxViewPagerFragmentInfo> _fragments;
        /// <summary>
        /// Created in SetFragments and reused by Show, which displays it only while it is not
        /// already added.
        /// </summary>
        private ReauthenticateFragment _reauthenticateFragment;
        private FragmentSmartLinkSelectionMenu _smartLinkSelectionMenuFragment;
        /// <summary>
        /// Backing fields for the bound interaction properties. Their setters move the event
        /// handler from the old value to the new one.
        /// </summary>
        private IMvxInteraction<MenuInteractor> _menuInteraction;
        private IMvxInteraction<DashboardUpdateInteractor> _dashboardUpdateInteraction;
        private GenericProgressDialog ProgressDialog { get; set; }

        /// <summary>
        /// Id of the menu item the pager was last built for. Null means the next PopulateViewPager
        /// call always rebuilds.
        /// </summary>
        public int? CurrentMenuId { get; set; }


        protected override async void OnCreate(Bundle bundle)
        {
            // Passing null instead of the bundle means no saved state, such as earlier pager
            // fragments, is restored; the pager is rebuilt below instead.
            base.OnCreate(null);

            RequestedOrientation = DeviceHelper.IsTabletIdiom ? ScreenOrientation.Landscape : ScreenOrientation.Portrait;

            SetContentView(Resource.Layout.dashboard_activity_content_holder);

            _viewPager = FindViewById<ViewPager>(Resource.Id.viewPager);
            // Stops the pager from saving and restoring its own state along with the activity, so
            // old pages are not restored over the rebuilt adapter.
            _viewPager.SaveFromParentEnabled = false;

            // The bindings are applied before the presenter registration and the first pager
            // build, so interactions the view model raises afterwards reach this view.
            SetBindings();
            SetFragments();

            InitNavigationDrawer();

            InitiatePresenter();

            // ActiveMenuItem and the page list are built off the UI thread, and PopulateViewPager
            // posts the adapter work back to the main thread. CurrentMenuId is still null here, so
            // this first call always builds.
            await Task.Run(() =>
            {
                var menuItem = ViewModel.ActiveMenuItem();
                PopulateViewPager(menuItem);
            });
        }

        private void SetFragments()
        {
            _smartLinkSelectionMenuFragment = new FragmentSmartLinkSelectionMenu();
            _reauthenticateFragment = new ReauthenticateFragment();
        }
        
        /// <summary>
        /// Registers this activity as the handler for the two dialog view models. OnResume repeats
        /// the registration.
        /// </summary>
        private void InitiatePresenter()
        {
            var customPresenter = Mvx.IoCProvider.Resolve<ICustomPresenter>();

            customPresenter.Register(typeof(ReauthenticateViewModel), this);
            customPresenter.Register(typeof(SmartLinkSelectionMenuViewModel), this);
        }

        /// <summary>
        /// Returns false only for a smart link request on a phone. Every other request returns
        /// true, including types this method does not handle.
        /// </summary>
        public bool Show(MvxViewModelRequest request)
        {
            // The request must be an MvxViewModelInstanceRequest; otherwise the as cast yields
            // null and this line throws.
            var viewModel = (request as MvxViewModelInstanceRequest).ViewModelInstance;

            if (request.ViewModelType == typeof(ReauthenticateViewModel))
            {
                try
                {
                    if (_reauthenticateFragment == null)
                    {
                        _reauthenticateFragment = new ReauthenticateFragment();
                    }
                    
                    // Flushing pending transactions first lets IsAdded reflect a show that is
                    // still queued, which keeps a second request from adding the same dialog
                    // twice.
                    SupportFragmentManager.ExecutePendingTransactions();
                    if (_reauthenticateFragment != null && !_reauthenticateFragment.IsAdded)
                    {
                        var reauthenticateViewModel = (ReauthenticateViewModel)viewModel;
                        _reauthenticateFragment.ViewModel = reauthenticateViewModel;
                        _reauthenticateFragment.Cancelable = true;
                        _reauthenticateFragment.SetParentViewModel((ReauthenticateViewModel)viewModel);
                        _reauthenticateFragment.Show(SupportFragmentManager, null);
                        // Running the show transaction at once makes IsAdded true before another
                        // request can arrive.
                        SupportFragmentManager.ExecutePendingTransactions();
                    }
                }
                catch (Exception)
                {
                }
            }
            else if (request.ViewModelType == typeof(SmartLinkSelectionMenuViewModel))
            {
                if (DeviceHelper.IsPhoneIdiom)
                {
                    return false;
                }

                // A new fragment is built for each request, unlike the reauthenticate fragment,
                // which is reused.
                _smartLinkSelectionMenuFragment = new FragmentSmartLinkSelectionMenu();
                var smartLinkSelectionMenuViewModel = (SmartLinkSelectionMenuViewModel)viewModel;
                _smartLinkSelectionMenuFragment.ViewModel = smartLinkSelectionMenuViewModel;
                _smartLinkSelectionMenuFragment.SetParentViewModel(smartLinkSelectionMenuViewModel);
                _smartLinkSelectionMenuFragment.Cancelable = true;
                _smartLinkSelectionMenuFragment.Show(SupportFragmentManager, null);
            }
            
            return true;
        }

        private void InitNavigationDrawer()
        {
            _navigationDrawer = FindViewById<DrawerLayout>(Resource.Id.navigationDrawer);
            _navigationView = FindViewById<NavigationView>(Resource.Id.navigationView);

            _navigationView?.Invalidate();

            // The drawer starts closed whenever this runs.
            _navigationDrawer?.CloseDrawers();
        }

        public IMvxInteraction<MenuInteractor> MenuInteraction
        {
            get => _menuInteraction;
            // The setter subscribes the new value without a null check, so it must never be given
            // null.
            set
            {
                if (_menuInteraction != null)
                {
                    _menuInteraction.Requested -= OnMenuInteraction;
                }

                _menuInteraction = value;
                _menuInteraction.Requested += OnMenuInteraction;
            }
        }

        /// <summary>
        /// The drawer is closed even when the interactor carries no menu id; without an id nothing
        /// else happens.
        /// </summary>
        private async void OnMenuInteraction(object sender, MvxValueEventArgs<MenuInteractor> eventArgs)
        {
            var menuInteractor = eventArgs.Value;

            if (_navigationDrawer != null && _navigationView != null)
            {
                _navigationDrawer.CloseDrawers();
            }
            
            if (!menuInteractor.MenuId.HasValue) return;

            // The 250 ms pause separates the drawer close from the pager rebuild that follows.
            await Task.Delay(250);

            await Task.Run(() =>
            {
                // Choosing the item that is already shown changes nothing, because
                // PopulateViewPager compares its id with CurrentMenuId.
                var menuItem = ViewModel.ActiveMenuItem(menuInteractor.MenuId.Value);
                PopulateViewPager(menuItem);
            });
        }

        public IMvxInteraction<DashboardUpdateInteractor> DashboardUpdateInteraction
        {
            get => _dashboardUpdateInteraction;
            set
            {
                if (_dashboardUpdateInteraction != null)
                {
                    _dashboardUpdateInteraction.Requested -= OnDashboardUpdateInteraction;
                }

                _dashboardUpdateInteraction = value;
                _dashboardUpdateInteraction.Requested += OnDashboardUpdateInteraction;
            }
        }

        private async void OnDashboardUpdateInteraction(object sender, MvxValueEventArgs<DashboardUpdateInteractor> e)
        {
            // Clearing CurrentMenuId forces a rebuild even when the active item has not changed.
            // For example, with CurrentMenuId 3 and active item 3, PopulateViewPager would
            // otherwise return early.
            CurrentMenuId = null;

            await Task.Delay(250);

            await Task.Run(() =>
            {
                var menuItem = ViewModel.ActiveMenuItem();
                PopulateViewPager(menuItem);
            });
        }

        /// <summary>
        /// Skips the rebuild when menuItem.Id equals CurrentMenuId. For example, with CurrentMenuId
        /// 5, item 5 returns at once and item 7 rebuilds. It may run on a worker thread: the page
        /// list is built on the caller's thread, and the adapter and tab work are posted to the
        /// main thread.
        /// </summary>
        public void PopulateViewPager(ContentMenuItem menuItem)
        {
            if (!CurrentMenuId.HasValue)
            {
                CurrentMenuId = menuItem.Id;
            }
            else
            {
                if (CurrentMenuId == menuItem.Id)
                {
                    return;
                }
            }

            CurrentMenuId = menuItem.Id;

            if (_fragments != null)
            {
                // A fresh list, as the live adapter still shows the one it was given.
                _fragments = new List<MvxViewPagerFragmentInfo>();
            }
            
            // Containers are read only in the last branch below.
            var containers = menuItem.Containers;

            if(_viewPager != null)
            {
                _fragments = new List<MvxViewPagerFragmentInfo>();

                // A home screen gets a Home tab, plus an Apps tab on phones that have launchable
                // apps. A call file gets one tab, and any other type gets one tab per container,
                // in container order.
                if (menuItem.MenuItemType == MenuItemType.HomeScreen)
                {
                    _fragments.Add(new MvxViewPagerFragmentInfo(
                        "Home",
                        "",
                        typeof(HomeScreenFragment),
                        new MvxViewModelRequest(
                            typeof(HomeScreenViewModel),null,
                            null)));


                    if (DeviceHelper.IsPhoneIdiom && ViewModel.IsLaunchableApps())
                    {
                        _fragments.Add(new MvxViewPagerFragmentInfo(
                            "Apps",
                            "",
                            typeof(AppsFragment),
                            new MvxViewModelRequest(
                                typeof(AppsViewModel), null,
                                null)));
                    }
                }
                else if (menuItem.MenuItemType == MenuItemType.CallFile)
                {
                    _fragments.Add(new MvxViewPagerFragmentInfo(
                        "Call File",
                        "",
                        typeof(CallIndexFragment),
                        new MvxViewModelRequest(
                            typeof(CallHeaderListViewModel), null,
                            null)));
                }
                else
                {
                    foreach (var container in containers)
                    {
                        // The container id travels as a JSON string under "containerId", because
                        // MvxBundle holds only string values.
                        var containerIdJson = JsonConvert.SerializeObject(container.Id);
                        var containerBundle = new MvxBundle(new Dictionary<string, string> { { "containerId", containerIdJson } });

                        _fragments.Add(new MvxViewPagerFragmentInfo(
                            container.Name,
                            "",
                            typeof(DashboardContentFragment),
                            new MvxViewModelRequest(
                                typeof(DashboardContentViewModel), containerBundle,
                                null)));
                    }
                }

                // The view changes must run on the main thread, since the caller may be the
                // Task.Run worker.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // Each rebuild gets a new adapter over the new list.
                    _viewPager.Adapter = new MvxCachingFragmentStatePagerAdapter(this, SupportFragmentManager, _fragments);
                    // Keeps up to two pages on each side of the current one alive.
                    _viewPager.OffscreenPageLimit = 2;

                    var tabLayout = FindViewById<TabLayout>(Resource.Id.tabLayout);
                    // Without a tab layout, the method returns before the toolbar and status
                    // updates, so those updates run only when tabs exist.
                    if (tabLayout == null)
                        return;

                    tabLayout.SetupWithViewPager(_viewPager);
                    SetTabFont(tabLayout);

                    ViewModel.SetToolBarButtonVisibility(menuItem.MenuItemType);
                    ViewModel.ProcessDashboardStatus();
                    ViewModel.ProcessAuditHistoryStatus();
                });
            }
        }
        
        /// <summary>
        /// Walks TabLayout's first child as the tab strip, then each tab's TextViews, giving them
        /// Montserrat Medium without all caps. Any exception ends the walk and leaves the remaining
        /// tabs with their default font.
        /// </summary>
        private void SetTabFont(TabLayout tabLayout)
        {
            try
            {
                var tabStrip = (ViewGroup)tabLayout.GetChildAt(0);
                if (tabStrip == null)
                    return;

                var tabsCount = tabStrip.ChildCount;
                // The typeface is loaded once per call and shared by all tabs.
                var montserratMediumTypeface = Typeface.CreateFromAsset(Application.Context.Assets, "fonts/Montserrat-Medium.ttf");
            
                for (var j = 0; j < tabsCount; j++)
                {
                    var tabView = (ViewGroup)tabStrip.GetChildAt(j);
                    var tabChildsCount = tabView.ChildCount;
                    for (var i = 0; i < tabChildsCount; i++)
                    {
                        if (tabView.GetChildAt(i) is TextView tabViewChild)
                        {
                            tabViewChild.SetTypeface(montserratMediumTypeface, TypefaceStyle.Normal);
                            tabViewChild.SetAllCaps(false);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Export makes this method callable by name from Java, so the layout's click attribute can
        /// reach it. The drawer stays shut while assessments are updating.
        /// </summary>
        [Export]
        public void MenuButtonClick(View v)
        {
            if (ViewModel.IsAssessmentsUpdating)
            {
                ViewModel.ShowAssessmentUpdatingDialog();
                return;
            }
            if (_navigationDrawer != null && _navigationView != null)
            {
                _navigationDrawer.OpenDrawer(_navigationView);
            }
        }
       
        private void SetBindings()
        {
            var bindingSet = this.CreateBindingSet<DashboardContentHolderView, DashboardContentHolderViewModel>();

            // One-way bindings push the view model's interaction objects into the setters above,
            // which subscribe the handlers.
            bindingSet.Bind(this).For(view => view.MenuInteraction).To(viewModel => viewModel.MenuInteraction).OneWay();
            bindingSet.Bind(this).For(view => view.DashboardUpdateInteraction).To(viewModel => viewModel.DashboardUpdateInteraction).OneWay();

            // The dialog's Visible is bound to IsBusy just below.
            ProgressDialog = new GenericProgressDialog(this,"Updating dashboard, one moment...");

            bindingSet.Bind(ProgressDialog).For(d => d.Visible).To(vm => vm.IsBusy);

            bindingSet.Apply();
        }

        /// <summary>
        /// Back sends the user to the home screen instead of finishing the activity. Because the
        /// base method is not called, the dashboard stays alive.
        /// </summary>
        public override void OnBackPressed()
        {
            var homeScreenIntent = new Intent(Intent.ActionMain);
            homeScreenIntent.AddCategory(Intent.CategoryHome);
            homeScreenIntent.SetFlags(ActivityFlags.NewTask);
            StartActivity(homeScreenIntent);
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Monitoring is added here and removed in OnStop, so it runs only while the activity
            // is visible.
            ViewModel.AddNetworkConnectivityMonitoring();

            ViewModel.SetAuditHistoryStatusUiState();
        }

        protected override void OnStop()
        {
            base.OnStop();
            // Pairs with the monitoring added in OnStart.
            ViewModel.RemoveNetworkConnectivityMonitoring();
        }

        /// <summary>
        /// Screens opened from here register for the same dialogs, so this host registers again
        /// whenever it is back on top.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            InitiatePresenter();
        }
    }
}
