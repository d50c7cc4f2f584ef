/*
 * Shows the audit history screen, keeping the soft keyboard hidden on entry and hiding it again
 * whenever the activity pauses. Two progress dialogs track the view model's IsBusy and
 * IsFetchingReport flags. InitiatePresenter creates one reauthentication fragment and registers
 * this activity for ReauthenticateViewModel. The presenter's requests then reach Show, which
 * displays that single fragment unless it is already added.
 */
using System.Linq.Expressions;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Zenvinex.Mobile.Fusion.Android.Views.Dialogs;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Audit;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;

namespace Zenvinex.Mobile.Fusion.Android.Views.Audit
{
    /// <summary>
    /// StateAlwaysHidden keeps the keyboard closed when the screen opens; OnPause covers a keyboard
    /// that input opened later.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    public class AuditHistoryLandingPageView : BaseActivity, IFragmentHost
    { 
        private GenericProgressDialog _fetchingFileDescriptorDialog;
        private GenericProgressDialog _fetchingReportDialog;
        private ReauthenticateFragment _reauthenticateFragment;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RequestedOrientation = DeviceHelper.IsPhoneIdiom ? ScreenOrientation.Portrait : ScreenOrientation.Landscape;
            SetContentView(Resource.Layout.v3_audit_history_landing_page);
            
            InitiatePresenter();
            BindLoaderDialogs();
        }
        
        private void InitiatePresenter()
        { 
            // The fragment is created before registering, so the first request routed to Show
            // finds it already set.
            _reauthenticateFragment = new ReauthenticateFragment();
 
            var customPresenter = Mvx.IoCProvider.Resolve<ICustomPresenter>();
            customPresenter.Register(typeof(ReauthenticateViewModel), this);
        }
         
        private void BindLoaderDialogs()
        {
            _fetchingFileDescriptorDialog  = new GenericProgressDialog(this, "Processing recent audits , one moment...");
            _fetchingReportDialog  = new GenericProgressDialog(this, "Fetching report , one moment...");
            
            var set = this.CreateBindingSet<AuditHistoryLandingPageView, AuditHistoryLandingPageViewModel>();
            set.Bind(_fetchingFileDescriptorDialog).For(d => d.Visible).To(vm => vm.IsBusy);
            // Each dialog has its own flag and message, so loading recent audits and fetching a
            // report show different text.
            set.Bind(_fetchingReportDialog).For(d => d.Visible).To(vm => vm.IsFetchingReport);
            set.Apply();
        }
        public bool Show(MvxViewModelRequest request)
        {
            // For a request without an instance this is null, and the null is handed to the
            // fragment unchanged.
            var viewModelInstance = (request as MvxViewModelInstanceRequest)?.ViewModelInstance;
            if (request.ViewModelType == typeof(ReauthenticateViewModel))
            {
                if (_reauthenticateFragment == null)
                {
                    _reauthenticateFragment = new ReauthenticateFragment();
                }

                // A request that arrives while the dialog is on screen leaves that dialog as it is.
                SupportFragmentManager.ExecutePendingTransactions();
                // Because pending transactions were flushed first, two quick requests produce one
                // dialog: the second finds IsAdded true and returns.
                if (_reauthenticateFragment.IsAdded)
                    return true;

                var viewModel = (ReauthenticateViewModel)viewModelInstance;
                _reauthenticateFragment.ViewModel = viewModel;
                _reauthenticateFragment.Cancelable = true;
                _reauthenticateFragment.SetParentViewModel((ReauthenticateViewModel)viewModelInstance);
                _reauthenticateFragment.Show(SupportFragmentManager, null);
            }

            return true;
        }
        
        protected override void OnPause()
        {
            base.OnPause();
            var inputMethodManager = (InputMethodManager)GetSystemService(InputMethodService);
            // Hiding needs the focused view's window token; with no focused view there is nothing
            // to hide from, so the call is skipped.
            if (CurrentFocus != null)
            {
                inputMethodManager.HideSoftInputFromWindow(CurrentFocus.WindowToken, 0);
            }
        }
    }
}
