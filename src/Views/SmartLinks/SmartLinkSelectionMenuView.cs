/*
 * Shows the smart link selection menu as an MvvmCross activity that only inflates its layout. The
 * activity handles screen size and orientation changes itself rather than being recreated.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using MvvmCross.Platforms.Android.Views;

namespace Zenvinex.Mobile.Fusion.Android.Views.SmartLinks
{
    [Activity(ConfigurationChanges = global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.Orientation)]
    public class SmartLinkSelectionMenuView : MvxActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.page_smartlinkselection);
        }

        public bool Show(MvxViewModelRequest request)
        {
            return false;
        }
    }
}
