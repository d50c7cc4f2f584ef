/*
 * Runs the first data sync after sign-in and shows its progress and failure states. Each OnStart
 * subscribes to the reauthenticated message and, unless a sync is already under way, calls
 * InitialiseSync; OnStop removes the subscription. InitialiseSync either asks for reauthentication
 * at once, or shows a non-cancelable progress dialog, checks for an upgrade, syncs, processes the
 * dashboard and then calls CompleteSync. An upgrade or unauthorised answer leads to the
 * reauthentication controls. The presenter routes the reauthentication view model to Show, which
 * puts up the reauthentication dialog, and when the message arrives the whole sequence starts
 * again.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Java.Interop;
using Zenvinex.Mobile.Fusion.Android.Services.ExternalAppProvision;
using Zenvinex.Mobile.Fusion.Android.Views.Dialogs;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Sync;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message.Assessments;
using Zenvinex.Mobile.Fusion.Core.Services.Upgrade;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using Object = Java.Lang.Object;

namespace Zenvinex.Mobile.Fusion.Android.Views
{
    [Activity]
    public partial class FirstTimeLoginView : MvxActivity, IFragmentHost
    {
        /// <summary>
        /// Replaced with a new dialog on each sync attempt; HideProgressDialog dismisses whichever
        /// one is current.
        /// </summary>
        private SyncingDialog _syncingDialog;
        private Button _cancelButton;
        private Button _resyncButton;
        private Button _reauthButton;
        private TextView _errorMessage;

        private IExternalAppInteractorService _externalAppInteractorService;

        /// <summary>
        /// Guards HideProgressDialog so that one dialog is never dismissed twice;
        /// DisplayProgressDialog clears it.
        /// </summary>
        private bool _syncingDialogDismissed;

        private IMvxMessenger Messenger { get; set; }
        /// <summary>
        /// Set once the upgrade check before a data sync starts, and reset only when that check
        /// sends the user to reauthentication. OnStart checks it so that returning to the screen
        /// does not start a second sync.
        /// </summary>
        private bool IsSyncInProgress { get; set; }


        private IUpgradeService _upgradeService;

        private ReauthenticateFragment _reauthenticateFragment;
        /// <summary>
        /// Held between AddSubscriptions and RemoveSubscriptions so that the same subscription can
        /// be removed in OnStop.
        /// </summary>
        private MvxSubscriptionToken _onReauthenticationCompleteToken;

        private FirstTimeLoginViewModel ParentViewModel => (FirstTimeLoginViewModel) base.ViewModel;


        protected override void OnCreate(Bundle bundle)
        {
            // Resolved before base.OnCreate, so it is ready before anything else in the activity
            // uses it.
            Messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            RequestedOrientation = DeviceHelper.IsPhoneIdiom ? ScreenOrientation.Portrait : ScreenOrientation.Landscape;
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.SyncView);

            try
            {
                // Any exception is ignored so that the sync screen still opens.
                this.ParentViewModel.ClearRecentAuditData();
            }
            catch (Exception)
            {

            }

            // Services must be resolved before OnStart runs InitialiseSync, which uses the upgrade
            // service.
            LoadServices();
            SetUi();
            SetFragments();
            InitiatePresenter();
        }

        private void LoadServices()
        {
            _upgradeService = Mvx.IoCProvider.Resolve<IUpgradeService>();
            _externalAppInteractorService = Mvx.IoCProvider.Resolve<IExternalAppInteractorService>();
        }

        private void SetUi()
        {
            _errorMessage = FindViewById<TextView>(Resource.Id.txt_syncing_msg);

            _cancelButton = FindViewById<Button>(Resource.Id.syncview_cancel_btn);

            _resyncButton = FindViewById<Button>(Resource.Id.syncview_resync_btn);

            _reauthButton = FindViewById<Button>(Resource.Id.syncview_reauth_btn);



            // Both sets of controls start hidden; the buttons and error text appear only on a
            // failure path.
            HideReauthenticationControls();

            HideResyncControls();

        }

        private void SetFragments()
        {
            // Created here so that Show can reuse one fragment; Show still creates one if this is
            // null.
            _reauthenticateFragment = new ReauthenticateFragment();
        }

        private void InitiatePresenter()
        {
            var viewPresenter = Mvx.IoCProvider.Resolve<ICustomPresenter>();

            // Registers this activity so that ReauthenticateViewModel requests reach Show.
            viewPresenter.Register(typeof(ReauthenticateViewModel), this);
        }

        private async void InitialiseSync()
        {
            // When reauthentication is needed up front, no sync or progress dialog starts and
            // IsSyncInProgress keeps its value.
            if (ParentViewModel.NeedFusionReauthentication())
            {
                ParentViewModel.ShowReauthenticationViewModel();
                DisplayReauthenticationControls();
            }
            else
            {
                // Set before the first await, so an OnStart that runs while the upgrade check is
                // pending does not start a second sync.
                IsSyncInProgress = true;
                DisplayProgressDialog();
                var response = await IsUpgradeAvailable();
                // Only these two codes stop the sync. Any other code, including UNKNOWN from a
                // failed check, goes on to SyncData.
                if (response.Equals(SyncCode.FUSION_UPGRADE_AVAILABLE) ||
                    response.Equals(SyncCode.UNAUTHORISED))
                {
                    IsSyncInProgress = false;
                    HideProgressDialog();
                    this.ParentViewModel.ShowReauthenticationViewModel();
                    DisplayReauthenticationControls();
                }
                else
                {
                    // The progress dialog stays up through SyncData and is hidden later in
                    // ProcessDashboard.
                    var syncLog = await ParentViewModel.SyncData();
                    OnSyncComplete(syncLog);
                }
            }
        }

        private async Task<SyncCode> IsUpgradeAvailable()
        {
            try
            {
                // Any exception from the upgrade check is swallowed and becomes UNKNOWN below, so
                // the sync goes ahead.
                return await _upgradeService.GetUpgradeResponseRequest(ParentViewModel);
            }
            catch (Exception)
            {
            }
            return SyncCode.UNKNOWN;
        }

        [Export("OnRetrySync")]
        public void OnRetrySync(View v)
        {
            // The resync controls and the error text are hidden before the new attempt starts.
            HideResyncControls();
            InitialiseSync();
        }


        public void OnSyncComplete(SyncLog syncLog)
        {
            // A failed sync is handed to OnSyncFail along with its log.
            if (syncLog.SyncSuccess)
                ProcessDashboard();
            else
                OnSyncFail(syncLog);
        }

        private async void ProcessDashboard()
        {
            var response = await ParentViewModel.ProcessDashboard();
            if (response.IsSuccess)
            {
                HideProgressDialog();
                CompleteSync();
            }
            else
            {
                HideProgressDialog();
                // Any answer with a value, true or false, completes the sync; a null answer leaves
                // the user on this screen with the dialog already hidden.
                var shouldCompleteSync = await ParentViewModel.ShowDashboardError(response.Message);
                if (shouldCompleteSync.HasValue)
                    CompleteSync();

            }
        }

        private void DisplayReauthenticationControls()
        {
            if (_reauthButton != null)
                _reauthButton.Visibility = ViewStates.Visible;
            if (_cancelButton != null)
                _cancelButton.Visibility = ViewStates.Visible;
            if (_errorMessage != null)
            {
                _errorMessage.Visibility = ViewStates.Visible;
                _errorMessage.Text = "You need to reauthticate to continue.";
            }
        }

        private void HideReauthenticationControls()
        {
            if (_reauthButton != null)
                _reauthButton.Visibility = ViewStates.Invisible;
            if (_cancelButton != null)
                _cancelButton.Visibility = ViewStates.Invisible;
            if (_errorMessage != null)
                _errorMessage.Visibility = ViewStates.Invisible;
        }

        private void DisplayResyncControls()
        {
            _resyncButton.Visibility = ViewStates.Visible;
            _cancelButton.Visibility = ViewStates.Visible;
            if (_errorMessage != null)
            {
                _errorMessage.Visibility = ViewStates.Visible;
                _errorMessage.Text = "It looks like we had some problems syncing your data.";
            }
        }

        private void HideResyncControls()
        {
            if (_resyncButton != null)
                _resyncButton.Visibility = ViewStates.Invisible;
            if (_cancelButton != null)
                _cancelButton.Visibility = ViewStates.Invisible;
            if (_errorMessage != null)
                _errorMessage.Visibility = ViewStates.Invisible;
        }

        private void DisplayProgressDialog()
        {
            _syncingDialogDismissed = false;
            _syncingDialog = new SyncingDialog();
            _syncingDialog.SetParentViewModel(ParentViewModel);
            // Not cancelable, so back or a tap outside cannot dismiss the dialog while syncing.
            _syncingDialog.Cancelable = false;

            // Posted to the UI thread so that the show runs there whichever thread calls this
            // method.
            RunOnUiThread(delegate
            {
                _syncingDialog.Show(SupportFragmentManager, null);
            });
        }

        private void HideProgressDialog()
        {
            if (_syncingDialogDismissed)
                return;

            // Dismissing with state loss allowed lets the dialog close even after the activity has
            // saved its state.
            _syncingDialog.DismissAllowingStateLoss();
            _syncingDialogDismissed = true;
        }

        private void OpenNextScreen()
        {
            ParentViewModel.OpenNextScreen();
            // The field view sync runs after the next screen is opened, and only when the service
            // reports it is required.
            SyncFieldView();
        }

        private void SyncFieldView()
        {
            if (_externalAppInteractorService.RequireFirstTimeFieldViewSync(ParentViewModel))
            {
                _externalAppInteractorService.SyncFieldView(this, ParentViewModel);
            }
        }

        public bool Show(MvxViewModelRequest request)
        {
            var viewModel = ((MvxViewModelInstanceRequest)request).ViewModelInstance;
            // Requests for any other view model type are ignored but still reported as handled.
            if (request.ViewModelType == typeof(ReauthenticateViewModel))
            {
                if (_reauthenticateFragment == null)
                    _reauthenticateFragment = new ReauthenticateFragment();
                // Running pending transactions first makes IsAdded reflect a show that was
                // committed but not yet carried out, so a repeated request does not show the
                // dialog twice.
                SupportFragmentManager.ExecutePendingTransactions();
                if (_reauthenticateFragment != null)
                {
                    if (!_reauthenticateFragment.IsAdded)
                    {
                        var reauthenticateViewModel = (ReauthenticateViewModel)viewModel;
                        _reauthenticateFragment.ViewModel = reauthenticateViewModel;
                        _reauthenticateFragment.Cancelable = true;
                        // The view model is given both as the bound ViewModel and through
                        // SetParentViewModel.
                        _reauthenticateFragment.SetParentViewModel((ReauthenticateViewModel)viewModel);
                        _reauthenticateFragment.Show(SupportFragmentManager, null);
                        // Executed at once so that IsAdded is already true for the next request.
                        SupportFragmentManager.ExecutePendingTransactions();
                    }
                }
            }

            return true;
        }

        public void AddSubscriptions()
        {
            _onReauthenticationCompleteToken =
                Messenger.Subscribe<OnReauthenticatedMessage>(OnReauthenticationComplete);
        }

        public void RemoveSubscriptions()
        {
            Messenger.Unsubscribe<OnReauthenticatedMessage>(_onReauthenticationCompleteToken);
        }


        private void OnReauthenticationComplete(OnReauthenticatedMessage message)
        {
            HideReauthenticationControls();
            // The sync restarts from the top, so the reauthentication and upgrade checks run
            // again.
            InitialiseSync();
        }


        protected override void OnStart()
        {
            base.OnStart();

            // Subscribing on every start pairs with the unsubscribe in OnStop, so only one
            // subscription is live while the screen is visible.
            AddSubscriptions();

            if (!IsSyncInProgress)
            {
                InitialiseSync();
            }
        }

        protected override void OnStop()
        {
            base.OnStop();
            RemoveSubscriptions();
        }
    }
}
