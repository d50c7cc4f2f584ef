/*
 * Hosts the prompts list screen as an MvvmCross activity bound to PromptsListViewModel. When the
 * view model is attached, it fixes the screen orientation, inflates the prompts layout and wires
 * the footer back button to the normal back handling.
 */
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using MvvmCross;
using AndroidX.AppCompat.Widget;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android;
using MvvmCross.Commands;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Webkit;
using Android.Views;
using MvvmCross.Plugin.Color.Platforms.Android;
using AndroidX.RecyclerView.Widget;
using AndroidX.DrawerLayout.Widget;
using Google.Android.Material.Navigation;
using Android.Text;
using Zenvinex.Mobile.Fusion.Android.CustomView;
using AndroidX.ViewPager.Widget;
using AndroidX.Fragment.App;
using Android.Locations;
using MvvmCross.Binding.Extensions;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.Prompts;
using Java.Lang;
using Android.Graphics;
using Zenvinex.Mobile.Fusion.Core.Services.Config;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Android;

namespace Zenvinex.Mobile.Fusion.Android.Views.CallInstance
{
    /// <summary>
    /// NoHistory keeps this activity off the back stack once the user leaves it, and handling
    /// orientation and screen-size changes here stops the activity from being recreated when the
    /// device rotates.
    /// </summary>
    [Activity(ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize, NoHistory = true)]
    public class PromptsListView : MvxActivity
    {
        AndroidX.AppCompat.Widget.Toolbar _toolbarFooter;
        RelativeLayout _backBtn;
        /// <summary>
        /// A direct cast, so it throws InvalidCastException if the bound view model is of any other
        /// type.
        /// </summary>
        public PromptsListViewModel PromptsListViewModel => (PromptsListViewModel)base.ViewModel;

        protected override void OnViewModelSet()
        {

            // Orientation is locked by device type: phones get portrait and every other idiom gets
            // landscape.
            this.RequestedOrientation = DeviceHelper.IsPhoneIdiom
                                   ? ScreenOrientation.Portrait
                                   : ScreenOrientation.Landscape;

            // The layout must be set before SetUserInterface runs, because that method finds the
            // footer views inside this content.
            SetContentView(Resource.Layout.view_call_instance_prompts_list);
            SetUserInterface();
        }

        public void SetUserInterface()
        {
            _toolbarFooter = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbarFooter);
            // The back button is looked up inside the footer toolbar rather than the whole
            // activity, so it has to be a child of that toolbar in the layout.
            _backBtn = _toolbarFooter.FindViewById<RelativeLayout>(Resource.Id.zenranix_actionbar_back_btn);
            _backBtn.Visibility = ViewStates.Visible;
            _backBtn.Click += (o, e) =>
            {
                // The tap goes through OnBackPressed, so it behaves the same as the system back
                // key.
                OnBackPressed();
            };
        }

        /// <summary>
        /// Returns false whatever request it is given.
        /// </summary>
        public bool Show(MvxViewModelRequest request)
        {
            return false;
        }
    }
}
