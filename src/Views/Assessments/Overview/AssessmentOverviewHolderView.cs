/*
 * Shows the assessment overview as a list whose rows take a layout chosen by each row's view model
 * type, with orientation fixed by device type. Two progress dialogs follow the view model's IsBusy
 * and IsUploading flags. The view model's token subscriptions open in OnStart and close in OnStop,
 * so they are live only while the screen is visible. Registration with the custom presenter sends
 * ReauthenticateViewModel requests to Show. On tablets Show builds a fresh non-cancelable
 * reauthentication dialog for each request; on phones it declines every request.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Zenvinex.Mobile.Fusion.Android.Adapters;
using Zenvinex.Mobile.Fusion.Android.Views.Dialogs;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentOverview;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentOverview.Templates;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.ViewModels;

namespace Zenvinex.Mobile.Fusion.Android.Views.Assessments.Overview
{
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class AssessmentOverviewHolderView : BaseActivity, IFragmentHost
    { 
        private GenericProgressDialog _processingDialog;
        private GenericProgressDialog _uploadingDialog;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Phones get portrait and all other devices landscape; Show uses the same phone check.
            RequestedOrientation = DeviceHelper.IsPhoneIdiom ? ScreenOrientation.Portrait : ScreenOrientation.Landscape;
            SetContentView(Resource.Layout.v3_assessment_overview_landing_view);
            // Nine row view model types each map to their own layout.
            FindViewById<MvxListView>(Resource.Id.assessmentOverviewLandingPageList).Adapter = PolymorphicListAdapter.Create(this, BindingContext, new Dictionary<Type, int>()
            {
                {typeof(AssessmentOverviewTitleViewModel), Resource.Layout.v3_assessment_overview_title },
                {typeof(AssessmentOverviewPracticalRollUpViewModel), Resource.Layout.v3_assessment_overview_practical_rollup },
                {typeof(AssessmentPlannedObjectiveViewModel), Resource.Layout.v3_assessment_overview_objective },
                {typeof(AssessmentOverviewPreviousOutcomeViewModel), Resource.Layout.v3_assessment_overview_previous_outcomes },
                {typeof(AssessmentOverviewSectionHeadingViewModel), Resource.Layout.v3_assessment_overview_sections },
                {typeof(AssessmentOverviewSubHeadingViewModel), Resource.Layout.v3_overview_sub_heading },
                {typeof(AssessmentOverviewControlViewModel), Resource.Layout.v3_assessment_overview_score },
                {typeof(AssessmentOverviewBehaviourRollUpViewModel), Resource.Layout.v3_assessment_overview_behaviour_rollup },
                {typeof(AssessmentOverviewOverallAverageRollUpViewModel), Resource.Layout.v3_assessment_overview_overall_average_score}
            });
            
            RegisterForDetailsRequest();
            BindProgressDialog();
        }

        private void RegisterForDetailsRequest()
        { 
            var customPresenter = Mvx.IoCProvider.Resolve<ICustomPresenter>();
            customPresenter.Register(typeof(ReauthenticateViewModel), this);
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Pairing this with UnsubscribeTokens in OnStop gives one subscribe for each
            // unsubscribe across repeated visits to the screen.
            ParentViewModel.SubscribeTokens();
        }

        protected override void OnStop()
        {
            base.OnStop();
            ParentViewModel.UnsubscribeTokens();
        }

        private void BindProgressDialog()
        { 
            _processingDialog = new GenericProgressDialog(this, "Preparing Overview , one moment...");
             
            var set = this.CreateBindingSet<AssessmentOverviewHolderView, AssessmentOverviewHolderViewModel>();
            set.Bind(_processingDialog).For(d => d.Visible).To(vm => vm.IsBusy);
            _uploadingDialog= new GenericProgressDialog(this, "Confirming  , one moment...");
            // Both dialogs sit in one binding set, so the single Apply below activates both; if
            // both flags are true, both dialogs are visible together.
            set.Bind(_uploadingDialog).For(d => d.Visible).To(vm => vm.IsUploading);            
            set.Apply();
        }
        public bool Show(MvxViewModelRequest request)
        {
            // On phones false is returned before the request is even read, so no dialog is shown
            // from here.
            if (DeviceHelper.IsPhoneIdiom)
                return false;
            
            // The null-conditional yields null for a request that carries no instance, and that
            // null is passed on to the fragment.
            var viewModelInstance = (request as MvxViewModelInstanceRequest)?.ViewModelInstance;
            if (request.ViewModelType == typeof(ReauthenticateViewModel))
            {
                // Each request gets its own fragment instance.
                var fragment = new ReauthenticateFragment();
                var viewModel = (ReauthenticateViewModel)viewModelInstance;
                fragment.ViewModel = viewModel;
                // With Cancelable false, back presses and outside taps do not dismiss the dialog.
                fragment.Cancelable = false;
                fragment.Show(SupportFragmentManager, null);
                // Show only commits the fragment transaction, so the parent view model is set here
                // before the fragment is actually added.
                fragment.SetParentViewModel((ReauthenticateViewModel)viewModelInstance);
                return true;
            }

            return true;
        }
        public AssessmentOverviewHolderViewModel ParentViewModel => (AssessmentOverviewHolderViewModel) ViewModel;
    }
}
