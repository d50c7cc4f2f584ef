/*
 * Hosts the screen for InternalFocusPlanViewModel, fixing the orientation by device type and
 * inflating its layout; apart from blocking the back key it adds no behaviour.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using Zenvinex.Mobile.Fusion.Android.Services;
using Zenvinex.Mobile.Fusion.Android.Views.Dialogs;
using Zenvinex.Mobile.Fusion.Android.Views.FocusSkus;
using Zenvinex.Mobile.Fusion.Android.Views.FocusSkus.ActivityPlan;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Common;
using Zenvinex.Mobile.Fusion.Core.ViewModels.DashboardContainer;
using Zenvinex.Mobile.Fusion.Core.ViewModels.FocusSkus;
using MvvmCross.Base;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using Zenvinex.Mobile.Fusion.Core.ViewModels;
using Xamarin.Essentials;
using Application = Android.App.Application;
using Color = Android.Graphics.Color;
using View = Android.Views.View;
using Zenvinex.Mobile.Fusion.Core.Utils;
using FlexibleGridItem = Zenvinex.Mobile.Fusion.Android.Views.DataCapture.FlexibleGridItem;

namespace Zenvinex.Mobile.Fusion.Android.Views
{
    [Activity(
        ConfigurationChanges =
            ConfigChanges.ScreenSize |
            ConfigChanges.Orientation
        )
    ]
    [MvxActivityPresentation(ViewModelType = typeof(InternalFocusPlanViewModel))]
    public class InternalFocusPlanView : BaseActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Phones are held in portrait and tablets in landscape.
            RequestedOrientation = DeviceHelper.IsPhoneIdiom ? ScreenOrientation.Portrait : ScreenOrientation.Landscape;
            SetContentView(Resource.Layout.InternalFocusPlanView);
        }

        /// <summary>
        /// The empty body with no base call means the back key neither finishes the activity nor
        /// navigates anywhere.
        /// </summary>
        public override void OnBackPressed()
        {
            //Disable back button when this view is shown
        }
    }
}
