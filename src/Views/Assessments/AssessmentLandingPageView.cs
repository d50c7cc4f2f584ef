/*
 * Shows the assessment landing list on a screen locked to landscape and presents reauthentication
 * as a dialog fragment over it. OnCreate sets the layout, then attaches an adapter that picks each
 * row's layout by type. It binds a progress dialog to the view model's busy flag and registers the
 * screen with the custom presenter for ReauthenticateViewModel. After that registration, the
 * presenter's requests for that view model arrive in Show, which reuses one fragment instance
 * across requests. Back presses go to the view model's close command instead of the default
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Zenvinex.Mobile.Fusion.Android.Adapters;
using Zenvinex.Mobile.Fusion.Android.Views.Dialogs;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments;
using Zenvinex.Mobile.Fusion.Core.ViewModels;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.LandingPage.Components;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.ViewModels;

namespace Zenvinex.Mobile.Fusion.Android.Views.Assessments
{
    /// <summary>
    /// Orientation and screen-size changes are declared as handled by the activity, so rotation
    /// does not recreate it and rebuild its fragment and bindings.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class AssessmentLandingPageView : BaseActivity, IFragmentHost
    {
        /// <summary>
        /// Created in OnCreate and recreated in Show if null; the same instance serves every
        /// reauthentication request.
        /// </summary>
        private ReauthenticateFragment _reauthenticateFragment;
        private GenericProgressDialog _assessmentProgressDialog;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RequestedOrientation = ScreenOrientation.Landscape;
            SetContentView(Resource.Layout.v3_assessment_landing_page_container);
            _reauthenticateFragment = new ReauthenticateFragment();
            
            SetupAdapter();
            BindAssessmentProgressDialog();
            InitiatePresenter();
        }

        private void SetupAdapter()
        {
            // The dictionary maps each row view model type to its layout, so the four component
            // kinds in the list render with different templates.
            FindViewById<MvxListView>(Resource.Id.assessmentLandingPage).Adapter = PolymorphicListAdapter.Create(this, BindingContext, new Dictionary<Type, int>()
            {
                {typeof(AssessmentDisplayComponentHeadingViewModel), Resource.Layout.v3_assessments_landingpage_section_heading},
                {typeof(AssessmentDisplayComponentSubHeadingViewModel), Resource.Layout.v3_assessments_landingpage_section_sub_heading},
                {typeof(AssessmentDisplayComponentAssessmentItemViewModel), Resource.Layout.v3_assessment_listview_template},
                {typeof(AssessmentDisplayComponentCoachingItemViewModel), Resource.Layout.v3_assessment_httc_item_view}
            });
        }
        private void BindAssessmentProgressDialog()
        { 
            _assessmentProgressDialog  = new GenericProgressDialog(this, "Processing updates , one moment...");
            var set = this.CreateBindingSet<AssessmentLandingPageView, AssessmentLandingPageViewModel>();
            // The dialog's Visible follows IsBusy, so it appears and disappears as the view model
            // starts and finishes work; the binding only takes effect after Apply.
            set.Bind(_assessmentProgressDialog).For(d => d.Visible).To(vm => vm.IsBusy);
            set.Apply();
        }
        private void InitiatePresenter()
        { 
            var customPresenter = Mvx.IoCProvider.Resolve<ICustomPresenter>();
            // From here on, presenter requests for ReauthenticateViewModel are routed to this
            // activity's Show.
            customPresenter.Register(typeof(ReauthenticateViewModel), this);
        }
        public bool Show(MvxViewModelRequest request)
        {
            var viewModelInstance = (request as MvxViewModelInstanceRequest).ViewModelInstance;

            if (request.ViewModelType == typeof(ReauthenticateViewModel))
            {
                if (_reauthenticateFragment == null)
                {
                    _reauthenticateFragment = new ReauthenticateFragment();
                }

                // A request that arrives while the dialog is on screen leaves that dialog as it is.
                SupportFragmentManager.ExecutePendingTransactions();
                // IsAdded is read only after pending transactions run, so a Show committed by a
                // request moments earlier already counts as on screen.
                if (_reauthenticateFragment.IsAdded)
                    return true;

                var viewModel = (ReauthenticateViewModel)viewModelInstance;
                _reauthenticateFragment.ViewModel = viewModel;
                // A cancelable dialog fragment can be dismissed with back or a tap outside it.
                _reauthenticateFragment.Cancelable = true;
                _reauthenticateFragment.SetParentViewModel((ReauthenticateViewModel)viewModelInstance);
                _reauthenticateFragment.Show(SupportFragmentManager, null);
            }

            // Requests for other view model types also return true without showing anything.
            return true;
        }
        public override void OnBackPressed()
        {
            // The base handler is not called, so closing the screen is left entirely to the view
            // model's command.
            ParentViewModel.CloseCommand.Execute(null);
        }
        public AssessmentLandingPageViewModel ParentViewModel => (AssessmentLandingPageViewModel) ViewModel;
    }
}
