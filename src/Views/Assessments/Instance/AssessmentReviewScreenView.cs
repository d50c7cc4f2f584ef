/*
 * Sets up the assessment review screen, whose list shows headings, objective items, wrap-up items
 * and an upload control, each with its own row layout. OnCreate fixes the orientation, fills the
 * list, binds a progress dialog to the view model's busy flag, and registers with the custom
 * presenter for ReauthenticateViewModel requests. Show, reached through the IFragmentHost role,
 * puts such a request up as a non-cancelable ReauthenticateFragment on non-phone devices and
 * declines it on phones.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using AndroidX.Fragment.App;
using Zenvinex.Mobile.Fusion.Android.Adapters;
using Zenvinex.Mobile.Fusion.Android.Views.Dialogs;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance.AssessmentInstanceReview;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using MvvmCross.Base;

namespace Zenvinex.Mobile.Fusion.Android.Views.Assessments.Instance
{
    /// <summary>
    /// Listing Orientation and ScreenSize as handled configuration changes means Android does not
    /// recreate the activity when these change, so the list and dialog built in OnCreate stay in
    /// place.
    /// </summary>
    [Activity(ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize)]
	public class AssessmentReviewScreenView : BaseActivity , IFragmentHost    {
        private GenericProgressDialog _assessmentProgressDialog;

        protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
          
            // Phones are locked to portrait and every other device to landscape.
            RequestedOrientation = DeviceHelper.IsPhoneIdiom ? global::Android.Content.PM.ScreenOrientation.Portrait : global::Android.Content.PM.ScreenOrientation.Landscape;
            SetContentView(Resource.Layout.AssessmentReviewScreenView);
            var objectiveItems = FindViewById<MvvmCross.Platforms.Android.Binding.Views.MvxListView>(Resource.Id.objectiveInstanceSectionList);
            // The dictionary pairs each row view-model type with the layout resource used for that
            // row, so one list mixes four kinds of rows.
            objectiveItems.Adapter = PolymorphicListAdapter.Create(this, (IMvxAndroidBindingContext)BindingContext, new Dictionary<System.Type, int>()
            {
                { typeof(AssessmentReviewHeadingViewModel),Resource.Layout.AssessmentReviewDetailSectionHeading     },
                { typeof(AssessmentReviewObjectiveItemViewModel),Resource.Layout.AssessmentReviewDetailSectionItem     },
                { typeof(AssessmentReviewWrapUpItemViewModel),Resource.Layout.AssessmentReviewDetailWrapUpItem     },
                { typeof(AssessmentReviewUploadControlViewModel),Resource.Layout.FooterView},

            });
            // The dialog binding and the presenter registration both come after the content view
            // and adapter are set up.
            BindProgressDialog();
            RegisterForDetailsRequest();
        }

        private void RegisterForDetailsRequest()
        {
            // Registers this activity as the host for ReauthenticateViewModel requests, which are
            // then handled in Show.
            Mvx.IoCProvider.Resolve<ICustomPresenter>().Register(typeof(ReauthenticateViewModel), this);
        }

        private void BindProgressDialog()
        {
            _assessmentProgressDialog = new GenericProgressDialog(this, "Uploading assessment , one moment...");
            var set = this.CreateBindingSet<AssessmentReviewScreenView, AssessmentReviewScreenViewModel>();
            // The dialog's visibility follows IsBusy; nothing is bound until Apply runs on the
            // next line.
            set.Bind(_assessmentProgressDialog).For(d => d.Visible).To(vm => vm.IsBusy);
            set.Apply();
        }

        /// <summary>
        /// Overridden without calling base, so the back button does nothing on this screen.
        /// </summary>
        public override void OnBackPressed()
        {

        }

        public bool Show(MvxViewModelRequest request)
        {
            // On phones the request is declined by returning false, and no fragment is shown here.
            if (DeviceHelper.IsPhoneIdiom)
                return false;

            // The view model comes from the request only when it is an instance request; otherwise
            // it is null.
            var viewModel = (request as MvxViewModelInstanceRequest)?.ViewModelInstance;
            if (request.ViewModelType == typeof(ReauthenticateViewModel))
            {
                var fragment = new ReauthenticateFragment();
                var reauthenticateViewModel = (ReauthenticateViewModel)viewModel;
                fragment.ViewModel = reauthenticateViewModel;
                // A non-cancelable dialog fragment cannot be dismissed with back or an outside
                // tap.
                fragment.Cancelable = false;
                fragment.Show(SupportFragmentManager, null);
                fragment.SetParentViewModel((ReauthenticateViewModel)viewModel);
                return true;
            }


            // Any other view model type also returns true, with nothing shown here.
            return true;
        }
    }
}
