/*
 * Serves the phone dashboard's Apps page: each request reads the resource links from the stored
 * data set, and the system info screen is opened through the navigation service.
 */
using System.Collections.Generic;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Content.ResourceLinks;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.DashboardContainer
{
    /// <summary>The dashboard's Apps page on phones: the app launcher.</summary>
    public class AppsViewModel : MvxViewModel
    {
        /// <summary>
        /// Nothing is cached here, so each launcher request reads the data set anew.
        /// </summary>
        private readonly LocalStore _store;
        private readonly IMvxNavigationService _navigation;

        public AppsViewModel(LocalStore store, IMvxNavigationService navigation)
        {
            _store = store;
            _navigation = navigation;
        }

        /// <summary>The app launcher's items (the data set's resource links).</summary>
        public ICollection<ResourceLink> AppLauncherProfile() => _store.ReadDataSet().ResourceLinks;

        public void ShowSystemInfoPage()
        {
            // The navigation task is discarded, so this returns without waiting for the screen to
            // open.
            _ = _navigation.Navigate<SystemInfoViewModel>();
        }
    }
}
