/*
 * Hosts an assessment in a master/detail layout. A master fragment sharing the activity's view
 * model fills the master container. The activity registers itself with the custom presenter for
 * fourteen view model types, so requests for them arrive at Show. There, on larger devices, each
 * type either replaces the detail container with a new fragment or opens a dialog fragment. On
 * phone-sized devices Show returns false and handles nothing. OnCreate must register before asking
 * for the overview so that request can reach Show, and it binds a progress dialog to IsBusy. Back
 * navigation is redirected to the home screen.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.Fragment.App;
using Zenvinex.Mobile.Fusion.Android.Views.Dialogs;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.AssessmentFragments;
using MvvmCross;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.ViewModels;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance.AssessmentActivityCheckpointCreation;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance.AssessmentInstanceOverview;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance.Dialogs;
using Zenvinex.Mobile.Fusion.Core.Utils;

namespace Zenvinex.Mobile.Fusion.Android.Views.Assessments.Instance
{
    /// <summary>
    /// The listed configuration changes are handled without recreating the activity. AdjustPan
    /// moves the window content when the soft keyboard opens instead of resizing it.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize , WindowSoftInputMode = SoftInput.AdjustPan , Theme = "@style/AppTheme")]
    public class AssessmentActivityMasterView : BaseActivity , IFragmentHost
    {
        /// <summary>
        /// Created in BindProgressDialog; its visibility follows the view model's IsBusy.
        /// </summary>
        private GenericProgressDialog _assessmentProgressDialog;

        /// <summary>
        /// Fragment references kept between requests. The objective, wrap-up, benchmarks, overview
        /// and checkpoint-creator fragments go into the detail container. The others are shown as
        /// dialogs, and the stored reference lets Show dismiss the previous dialog of the same
        /// kind.
        /// </summary>
        private AssessmentActivityMasterChildFragment _assessmentMasterChildFragment;
        private AssessmentActivityObjectiveDetailFragment _objectiveDetailFragment;
        private AssessmentActivityWrapUpDetailFragment _wrapUpFragment;
        private GrowthMapScoreSelectionFragment _growthMapScoreSelectionFragment;
        private RemoveObjectiveCommentFragment _removeObjectiveCommentFragment;
        private AbandonAssessmentCommentFragment _abandonAssessmentCommentFragment;
        private AssessmentActivityInstanceOverviewFragment _assessmentActivityInstanceOverviewFragment;
        private AssessmentActivityBenchmarksDetailFragment _assessmentActivityBenchmarksDetailFragment;
        private AssessmentActivityCheckpointCreatorFragment _assessmentActivityCheckpointCreatorFragment;
        private ManualCheckpointCreatorFragment _manualCheckpointCreatorFragment;
        private PredefinedOptionCheckpointCreatorFragment _predefinedOptionCheckpointCreatorFragment;
        private QrScanCheckpointCreatorFragment _qrScanCheckpointCreatorFragment;
        private EditAssessmentCheckpointDetailsFragment _editAssessmentCheckpointDetailsFragment;
        private EditPredefinedOptionsCheckpointDetailFragment _editPredefinedOptionsCheckpointDetailFragment;

        /// <summary>
        /// Typed view of the base ViewModel. The cast throws if the activity is given a view model
        /// of another type.
        /// </summary>
        public AssessmentActivityMasterViewModel ParentViewModel
        {
            get => (AssessmentActivityMasterViewModel)ViewModel;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The saved state is not passed to the base, so the base activity starts as if new
            // even when a bundle exists.
            base.OnCreate(null);

            // Phones are locked to portrait and larger devices to landscape. The
            // ConfigurationChanges attribute keeps any rotation from recreating the activity.
            RequestedOrientation = DeviceHelper.IsPhoneIdiom ? ScreenOrientation.Portrait : ScreenOrientation.Landscape;

            SetContentView(Resource.Layout.activity_assessment_master);

            // Must run after SetContentView, because the transaction targets a container in the
            // inflated layout.
            SetMasterView();

            LoadFragments();

            // Registration comes before the overview request below so that, if that request goes
            // through the presenter, this activity is already registered to show it.
            RegisterForDetailsRequest();


            ParentViewModel.ShowAssessmentInstanceOverview();

            BindProgressDialog();
        }

        /// <summary>
        /// Creates the objective, wrap-up and benchmarks fragments ahead of time. Show creates a
        /// new instance of each before it is used, so these instances are replaced on the first
        /// matching request.
        /// </summary>
        public void LoadFragments()
        {
            //Prepare the Child Fragments
            _objectiveDetailFragment = new AssessmentActivityObjectiveDetailFragment();
            _wrapUpFragment = new AssessmentActivityWrapUpDetailFragment();
            _assessmentActivityBenchmarksDetailFragment = new AssessmentActivityBenchmarksDetailFragment();

        }

        /// <summary>
        /// Reuses the existing master fragment if one exists and gives it the activity's view
        /// model, so both observe the same state. Replace clears whatever was in the master
        /// container before adding it.
        /// </summary>
        private void  SetMasterView()
        {
            if(_assessmentMasterChildFragment == null)
            {
                _assessmentMasterChildFragment = new AssessmentActivityMasterChildFragment();
            }

            _assessmentMasterChildFragment.ViewModel = ViewModel;

            FragmentTransaction fragmentTransaction = SupportFragmentManager.BeginTransaction();
            fragmentTransaction.Replace(Resource.Id.assessment_master_container, _assessmentMasterChildFragment);
            // Plain Commit is used because this runs during OnCreate, before the activity's state
            // is saved.
            fragmentTransaction.Commit(); 

        }


        /// <summary>
        /// Every type listed here has a matching branch in Show. Adding a type here without a
        /// branch makes Show return true without displaying anything on larger devices.
        /// </summary>
        private void RegisterForDetailsRequest()
        {

            var presenter = Mvx.IoCProvider.Resolve<ICustomPresenter>();

            presenter.Register(typeof(AssessmentActivityObjectiveDetailViewModel), this);
            presenter.Register(typeof(AssessmentActivityWrapUpViewModel), this);
            presenter.Register(typeof(GrowthMapScoreSelectionViewModel), this);
            presenter.Register(typeof(RemoveObjectiveCommentViewModel), this);
            presenter.Register(typeof(AssessmentActivityInstanceOverviewViewModel), this);
            presenter.Register(typeof(AbandonAssessmentCommentViewModel), this);
            presenter.Register(typeof(AssessmentActivityBenchmarksDetailViewModel), this);
            presenter.Register(typeof(ReauthenticateViewModel), this);
            presenter.Register(typeof(AssessmentActivityCheckpointCreatorViewModel), this );
            presenter.Register(typeof(EditAssessmentCheckpointDetailsViewModel), this);
            presenter.Register(typeof(EditPredefinedOptionsCheckpointDetailsViewModel), this);
            presenter.Register(typeof(ManualCheckpointCreatorViewModel), this);
            presenter.Register(typeof(PredefinedOptionCheckpointCreatorViewModel), this);
            presenter.Register(typeof(QrScanCheckpointCreatorViewModel), this);

        }

        /// <summary>
        /// Reached through the custom presenter for the registered types. On larger devices it
        /// returns true whether or not any branch matched the request type.
        /// </summary>
        public bool Show(MvxViewModelRequest request)
        {
            // The view model is only available from an instance request; any other request kind
            // leaves it null, and that null is what the fragments receive.
            var viewModel = (request as MvxViewModelInstanceRequest)?.ViewModelInstance;

            // Returning false on phone-sized devices means this host shows nothing for the
            // request.
            if (DeviceHelper.IsPhoneIdiom)
            {
                return false;
            }

            // This check stands apart from the if/else-if chain that follows. The chain still runs
            // after it, but none of its types can match the same request.
            if (request.ViewModelType == typeof(AssessmentActivityObjectiveDetailViewModel))
            {
                //has to be created new else it wont remove the existing from the back stack when replaced again
                _objectiveDetailFragment = new AssessmentActivityObjectiveDetailFragment();
                var vm = viewModel as AssessmentActivityObjectiveDetailViewModel;
                _objectiveDetailFragment.ViewModel = vm;

                FragmentTransaction fragmentTransaction = SupportFragmentManager.BeginTransaction();
                fragmentTransaction.Replace(Resource.Id.assessment_detail_container, _objectiveDetailFragment);
                // CommitAllowingStateLoss does not throw if the activity state has already been
                // saved, but a transaction committed then can be lost when the activity is
                // restored.
                fragmentTransaction.CommitAllowingStateLoss();
            }

            if (request.ViewModelType == typeof(AssessmentActivityWrapUpViewModel))
            {
                //has to be created new else it wont remove the existing from the back stack when replaced again
                _wrapUpFragment = new AssessmentActivityWrapUpDetailFragment();
                var vm = viewModel as AssessmentActivityWrapUpViewModel;
                _wrapUpFragment.ViewModel = vm;

                FragmentTransaction fragmentTransaction = SupportFragmentManager.BeginTransaction();
                fragmentTransaction.Replace(Resource.Id.assessment_detail_container, _wrapUpFragment);
                fragmentTransaction.CommitAllowingStateLoss();
            }
            else if (request.ViewModelType == typeof(AssessmentActivityBenchmarksDetailViewModel))
            {
                // A new fragment is created for each request, like the objective and wrap-up
                // fragments, and replaces whatever is in the detail container.
                _assessmentActivityBenchmarksDetailFragment = new AssessmentActivityBenchmarksDetailFragment();
                var vm = viewModel as AssessmentActivityBenchmarksDetailViewModel;
                _assessmentActivityBenchmarksDetailFragment.ViewModel = vm;

                FragmentTransaction fragmentTransaction = SupportFragmentManager.BeginTransaction();
                fragmentTransaction.Replace(Resource.Id.assessment_detail_container, _assessmentActivityBenchmarksDetailFragment);
                fragmentTransaction.CommitAllowingStateLoss();
            }
            else if (request.ViewModelType == typeof(GrowthMapScoreSelectionViewModel))
            {
                // Dismissing the earlier dialog first keeps at most one score selection dialog
                // open. Repeated requests replace the old one instead of stacking.
                if (_growthMapScoreSelectionFragment != null)
                    _growthMapScoreSelectionFragment.Dismiss();

                _growthMapScoreSelectionFragment = new GrowthMapScoreSelectionFragment();
                var vm = viewModel as GrowthMapScoreSelectionViewModel;
                _growthMapScoreSelectionFragment.ViewModel = vm;
                _growthMapScoreSelectionFragment.SetParentViewModel(vm);
                // Cancelable lets the user close the dialog with back or an outside tap.
                _growthMapScoreSelectionFragment.Cancelable = true;

                _growthMapScoreSelectionFragment.Show(SupportFragmentManager, null);
            }
            else if (request.ViewModelType == typeof(RemoveObjectiveCommentViewModel))
            {
                if (_removeObjectiveCommentFragment != null)
                    _removeObjectiveCommentFragment.Dismiss();

                _removeObjectiveCommentFragment = new RemoveObjectiveCommentFragment();
                var vm = viewModel as RemoveObjectiveCommentViewModel;
                _removeObjectiveCommentFragment.ViewModel = vm;
                _removeObjectiveCommentFragment.SetParentViewModel(vm);
                _removeObjectiveCommentFragment.Cancelable = true;

                _removeObjectiveCommentFragment.Show(SupportFragmentManager, null);
            }

            else if (request.ViewModelType == typeof(AssessmentActivityInstanceOverviewViewModel))
            {
                // Shares the detail container with the other detail fragments, so opening the
                // overview replaces any of them, and the reverse.
                _assessmentActivityInstanceOverviewFragment = new AssessmentActivityInstanceOverviewFragment();
                var vm = viewModel as AssessmentActivityInstanceOverviewViewModel;
                _assessmentActivityInstanceOverviewFragment.ViewModel = vm;

                FragmentTransaction fragmentTransaction = SupportFragmentManager.BeginTransaction();
                fragmentTransaction.Replace(Resource.Id.assessment_detail_container, _assessmentActivityInstanceOverviewFragment);
                fragmentTransaction.CommitAllowingStateLoss();
            }

            else if (request.ViewModelType == typeof(AbandonAssessmentCommentViewModel))
            {
                // Unlike the other dialogs, this one is kept and reused. The IsAdded check skips a
                // request that arrives while it is already showing, so a repeated abandon request
                // never opens a second copy.
                if (_abandonAssessmentCommentFragment == null)
                    _abandonAssessmentCommentFragment = new AbandonAssessmentCommentFragment();

                if (!_abandonAssessmentCommentFragment.IsAdded)
                {
                    var vm = viewModel as AbandonAssessmentCommentViewModel;
                    _abandonAssessmentCommentFragment.ViewModel = vm;
                    _abandonAssessmentCommentFragment.SetParentViewModel(vm);
                    // Cancelable is false, so back or an outside tap cannot close the dialog.
                    _abandonAssessmentCommentFragment.Cancelable = false;

                    _abandonAssessmentCommentFragment.Show(SupportFragmentManager, null);
                }

            }

            else if (request.ViewModelType == typeof(ReauthenticateViewModel))
            {


                // A new instance is created for every request and is not stored, so repeated
                // requests can stack several dialogs and none can be dismissed from here.
                var frag = new ReauthenticateFragment();

                var vm = viewModel as ReauthenticateViewModel;
                frag.ViewModel = vm;
                frag.Cancelable = false;

                frag.Show(SupportFragmentManager, null);
                // The parent view model is set after Show here, unlike the other dialogs, which
                // set it before showing.
                frag.SetParentViewModel((ReauthenticateViewModel)viewModel);

            }

            else if (request.ViewModelType == typeof(AssessmentActivityCheckpointCreatorViewModel))
            {
                _assessmentActivityCheckpointCreatorFragment = new AssessmentActivityCheckpointCreatorFragment();
                var vm = viewModel as AssessmentActivityCheckpointCreatorViewModel;
                _assessmentActivityCheckpointCreatorFragment.ViewModel = vm;

                FragmentTransaction fragmentTransaction = SupportFragmentManager.BeginTransaction();
                fragmentTransaction.Replace(Resource.Id.assessment_detail_container, _assessmentActivityCheckpointCreatorFragment);
                fragmentTransaction.CommitAllowingStateLoss();
            }

            else if (request.ViewModelType == typeof(EditAssessmentCheckpointDetailsViewModel))
            {
                // The same dismiss-then-recreate pattern keeps at most one edit dialog of this
                // kind open.
                if (_editAssessmentCheckpointDetailsFragment != null)
                    _editAssessmentCheckpointDetailsFragment.Dismiss();

                _editAssessmentCheckpointDetailsFragment = new EditAssessmentCheckpointDetailsFragment();
                var vm = viewModel as EditAssessmentCheckpointDetailsViewModel;
                _editAssessmentCheckpointDetailsFragment.ViewModel = vm;

                _editAssessmentCheckpointDetailsFragment.Show(SupportFragmentManager, null);
            }

            else if (request.ViewModelType == typeof(EditPredefinedOptionsCheckpointDetailsViewModel))
            {
                if (_editPredefinedOptionsCheckpointDetailFragment != null)
                    _editPredefinedOptionsCheckpointDetailFragment.Dismiss();

                _editPredefinedOptionsCheckpointDetailFragment = new EditPredefinedOptionsCheckpointDetailFragment();
                var vm = viewModel as EditPredefinedOptionsCheckpointDetailsViewModel;
                _editPredefinedOptionsCheckpointDetailFragment.ViewModel = vm;

                _editPredefinedOptionsCheckpointDetailFragment.Show(this.SupportFragmentManager, null);
            }

            else if (request.ViewModelType == typeof(ManualCheckpointCreatorViewModel))
            {
                if (_manualCheckpointCreatorFragment != null)
                    _manualCheckpointCreatorFragment.Dismiss();

                _manualCheckpointCreatorFragment = new ManualCheckpointCreatorFragment();
                var vm = viewModel as ManualCheckpointCreatorViewModel;
                _manualCheckpointCreatorFragment.ViewModel = vm;

                _manualCheckpointCreatorFragment.Show(this.SupportFragmentManager, null);
            }
            else if (request.ViewModelType == typeof(PredefinedOptionCheckpointCreatorViewModel))
            {
                if (_predefinedOptionCheckpointCreatorFragment != null)
                    _predefinedOptionCheckpointCreatorFragment.Dismiss();

                _predefinedOptionCheckpointCreatorFragment = new PredefinedOptionCheckpointCreatorFragment();
                var vm = viewModel as PredefinedOptionCheckpointCreatorViewModel;
                _predefinedOptionCheckpointCreatorFragment.ViewModel = vm;
                _predefinedOptionCheckpointCreatorFragment.Cancelable = true;
                _predefinedOptionCheckpointCreatorFragment.Show(this.SupportFragmentManager, null);
            }
            else if (request.ViewModelType == typeof(QrScanCheckpointCreatorViewModel))
            {
                // Null-conditional dismissal closes any earlier scanner dialog; the first time
                // there is none.
                _qrScanCheckpointCreatorFragment?.Dismiss();

                _qrScanCheckpointCreatorFragment = new QrScanCheckpointCreatorFragment
                {
                    ViewModel = viewModel as QrScanCheckpointCreatorViewModel,
                    Cancelable = true
                };

                _qrScanCheckpointCreatorFragment.Show(this.SupportFragmentManager, null);
            }

            //pass through request from cp presenter
            return true;

        }

        /// <summary>
        /// Binds the upload progress dialog to IsBusy, so it shows while the view model is busy and
        /// hides when it is not.
        /// </summary>
        private void BindProgressDialog()
        {
            _assessmentProgressDialog = new GenericProgressDialog(this, "Uploading assessment , one moment...");

            var set = this.CreateBindingSet<AssessmentActivityMasterView, AssessmentActivityMasterViewModel>();
            set.Bind(_assessmentProgressDialog)
                .For(d => d.Visible)
                .To(vm => vm.IsBusy);
                
            set.Apply();
        }

        /// <summary>
        /// The base back handling is never called, so back does not close the activity; it asks the
        /// view model to go to the home screen instead.
        /// </summary>
        public override void OnBackPressed()
        {
            ParentViewModel.ShowHomeScreen();
            return;
        }


    }
}
