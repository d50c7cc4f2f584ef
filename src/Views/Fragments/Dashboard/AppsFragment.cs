/*
 * Shows a grid of app launcher links from the view model and starts the one the user taps.
 * OnCreateView inflates the bound layout and then calls LoadAdapter. LoadAdapter stores the link
 * collection and wires the grid's click handler. LaunchApp finds the tapped link in that same
 * stored collection by the view's tag, so the tags and the collection must come from the same
 * load. A SystemInfo link opens a page through the view model; any other link starts an intent or
 * shows a not-found toast.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Zenvinex.Mobile.Fusion.Android.Adapters;
using Zenvinex.Mobile.Fusion.Android.Utilities;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Content.ResourceLinks;
using Zenvinex.Mobile.Fusion.Core.ViewModels.DashboardContainer;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments.Dashboard
{
    public class AppsFragment : MvxFragment<AppsViewModel>
    {
        private View _view;
        /// <summary>
        /// Set by LoadAdapter and read by LaunchApp, so clicks are matched against the same links
        /// the adapter was built from.
        /// </summary>
        private ICollection<ResourceLink> _appLauncherProfile;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            _view = this.BindingInflate(Resource.Layout.fragment_apps, null);
            LoadAdapter();
            return _view;
        }

        public void LoadAdapter()
        {
            // Each call fetches a fresh profile and adds another ItemClick handler to the grid.
            _appLauncherProfile = ViewModel.AppLauncherProfile();

            var gridView = _view.FindViewById<GridView>(Resource.Id.gridview);

            gridView.Adapter = new AppLauncherAdapter(_appLauncherProfile);

            gridView.ItemClick += ((sender, args) =>
            {
                LaunchApp(args.View);
            });

        }

        public void LaunchApp(View view)
        {
            // The tag must hold a ResourceCode string; First throws if no link in the stored
            // profile has that code.
            string resourceIdentifier = (string)view.Tag;
            ResourceLink selectedApp = _appLauncherProfile.First(ap =>
                ap.ResourceCode == resourceIdentifier);

            try
            {
                // BuildIntent runs before the SystemInfo check, so a SystemInfo link still goes
                // through it. If it throws, the catch below handles it.
                Intent intent = AppLauncherManager.BuildIntent(selectedApp, Activity.PackageManager);
                if (selectedApp.ResourceCode == "SystemInfo")
                {
                    ViewModel.ShowSystemInfoPage();
                }
                else if (intent != null)
                    StartActivity(intent);
                else
                    AppNotFoundNotification(selectedApp.LinkTitle);
            }
            catch (Exception exception)
            {
                // The exception is joined in with its ToString text after the error prefix and the
                // link title.
                Toaster.LongToastString(Activity, Resources.GetString(Resource.String.error_prefix) + " " + selectedApp.LinkTitle + " " +  exception);
            }
        }

        public void AppNotFoundNotification(String appTitle)
        {
            Toaster.LongToastString(Activity, Resources.GetString(Resource.String.no_activity) + " " + appTitle);
        }
    }
}
