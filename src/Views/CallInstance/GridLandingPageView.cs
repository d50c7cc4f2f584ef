/*
 * Activity that asks for portrait on phones and landscape on other devices, then shows
 * fragment_landing_page once its view model is set. It is kept out of the back stack and handles
 * size and orientation changes itself instead of being recreated. Show returns false for every
 * request.
 */
using Android.Content.PM;
using Android.Views;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.Grid;

namespace Zenvinex.Mobile.Fusion.Android.Views.CallInstance
{
    [global::Android.App.Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, NoHistory = true)]
    public class GridLandingPageView : MvxActivity
    {
        protected override void OnViewModelSet()
        {
            RequestedOrientation = DeviceHelper.IsPhoneIdiom ? ScreenOrientation.Portrait : ScreenOrientation.Landscape;
            SetContentView(Resource.Layout.fragment_landing_page);
        }
        
        public bool Show(MvxViewModelRequest request)
        {
            return false;
        }
    }
}
