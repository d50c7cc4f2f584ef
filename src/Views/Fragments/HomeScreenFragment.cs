/*
 * Runs the home screen. It wires two image buttons to a full sync flow and an upload-only flow,
 * and on tablets it fills a launcher grid with links that start other apps. Each flow checks
 * re-authentication and other preconditions, awaits an upgrade check behind a progress dialog,
 * then asks for confirmation in a dialog. The chosen action awaits SyncData or UploadOnly on the
 * view model and passes the resulting SyncLog to OnSyncComplete, which shows a success, retry or
 * failure dialog. The _view field must be set in OnCreateView before any control lookup.
 * DisplayProgressDialog must run before HideProgressDialog, because both use the single
 * _ProgressDialog field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using AndroidX.Fragment.App;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;

using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;

using Zenvinex.Mobile.Fusion.Core.DataCapture.Content.ResourceLinks;
using Zenvinex.Mobile.Fusion.Android.Adapters;
using Zenvinex.Mobile.Fusion.Android.Utilities;
using Zenvinex.Mobile.Fusion.Android.Views.Dialogs;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Sync;
using Zenvinex.Mobile.Fusion.Core.Services.Upgrade;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels.DashboardContainer;
using Zenvinex.Mobile.Fusion.Android.Services.ExternalAppProvision;
using Plugin.CurrentActivity;


namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments
{
    /// <summary>
    /// Registers this fragment with MvvmCross as the view presented for HomeScreenViewModel.
    /// </summary>
    [MvxFragmentPresentation(ViewModelType = typeof(HomeScreenViewModel))]
    public class HomeScreenFragment : MvxFragment<HomeScreenViewModel>
    {
        #region Properties
        /// <summary>
        /// Holds only the most recent progress dialog. DisplayProgressDialog replaces it with a new
        /// instance each time, and HideProgressDialog dismisses whichever instance is held at that
        /// moment.
        /// </summary>
        private global::Android.App.Dialog _ProgressDialog;

        private IExternalAppInteractorService _externalAppInteractorService;
        /// <summary>
        /// Set only by LoadTabletAdapter. LaunchApp searches this collection, so launching works
        /// only after the tablet adapter has been loaded.
        /// </summary>
        private ICollection<ResourceLink> _appLauncherProfile;

        /// <summary>
        /// Root view inflated in OnCreateView. SetUserInterface and LoadTabletAdapter find their
        /// controls inside it.
        /// </summary>
        private View _view;
        /// <summary>
        /// Replaced with a new dialog on every SetBindings call. Its visibility is bound to the
        /// view model's IsBusy.
        /// </summary>
        private GenericProgressDialog _assessmentProgressDialog;

        private IUpgradeService _upgradeService;
        /// <summary>
        /// Exposes the typed view model under a second name. The code below uses both names for the
        /// same object.
        /// </summary>
        public HomeScreenViewModel ParentViewModel => ViewModel;
        #endregion

        #region "Lifecycle"
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // BindingInflate lets the MvvmCross bindings declared in the layout attach to this
            // fragment's view model. A null parent means the view is not attached to the container
            // here.
            _view = this.BindingInflate(Resource.Layout.HomeScreenView, null);

            // Both services are resolved once per view creation. The sync flows use the upgrade
            // service, and the success dialog uses the external app service.
            _externalAppInteractorService = MvvmCross.Mvx.IoCProvider.Resolve<IExternalAppInteractorService>();
            _upgradeService = MvvmCross.Mvx.IoCProvider.Resolve<IUpgradeService>();

            // Runs after _view is assigned, because both calls depend on the inflated layout.
            SetUserInterface();
            SetBindings();

            bool isTabletIdiom = DeviceHelper.IsTabletIdiom;

            // Phones skip the launcher grid, so _appLauncherProfile stays unset on them.
            if (isTabletIdiom){
                LoadTabletAdapter();
            }

            return _view;
        }

        /// <summary>
        /// Reads the launcher links from the view model, shows them in the grid, and routes every
        /// item click to LaunchApp with the clicked item's view.
        /// </summary>
        public void LoadTabletAdapter()
        {
            _appLauncherProfile = ParentViewModel.AppLauncherProfile();
            var grid = _view.FindViewById<GridView>(Resource.Id.gridViewLauncher);
            grid.Adapter = new AppLauncherAdapter(_appLauncherProfile);
            grid.ItemClick += (sender, args) => { LaunchApp(args.View); };
        }

        public void LaunchApp(View view)
        {
            // The item view's Tag must hold a string resource code. First throws if no link has
            // that code, and this happens before the try block, so that case does not become a
            // toast.
            var resourceIdentifier = (string)view.Tag;
            var selectedApp = _appLauncherProfile.First(ap => ap.ResourceCode == resourceIdentifier);

            try
            {
                // The intent is built for every link, including SystemInfo. A null result means
                // the target app was not found.
                Intent intent = AppLauncherManager.BuildIntent(selectedApp, Activity.PackageManager);

                // SystemInfo is tested before the intent, so it always opens the in-app page, even
                // when an intent was built.
                if (selectedApp.ResourceCode == "SystemInfo")
                {
                    ViewModel.ShowSystemInfoPage();
                }
                else if (intent != null)
                {
                    StartActivity(intent);
                }
                else
                {
                    AppNotFoundNotification(selectedApp.LinkTitle);
                }
            }
            catch (Exception e)
            {
                // Any failure while building or starting the intent is shown as a long toast that
                // includes the link title and the full exception text.
                Toaster.LongToastString(Activity, Resources.GetString(Resource.String.can_not_launch_app)
                    + " " + selectedApp.LinkTitle + " " + e?.ToString());
            }
        }

        /// <summary>
        /// Shows a long toast made of the "cannot locate" text followed by the app title.
        /// </summary>
        public void AppNotFoundNotification(string appTitle)
        {
            Toaster.LongToastString(Activity, Resources.GetString(Resource.String.can_not_locate) + " " + appTitle);
        }

        /// <summary>
        /// Each call adds another click handler to the same buttons. OnCreateView calls it once per
        /// view creation.
        /// </summary>
        public void SetUserInterface()
        {
            var btnStartSyncProcess = _view.FindViewById<ImageView>(Resource.Id.image_start_dataSync);
            btnStartSyncProcess.Click += (o, e) => { InitiateSyncProcess(); };

            var btnStartUploadProcess = _view.FindViewById<ImageView>(Resource.Id.image_start_upload_required);
            btnStartUploadProcess.Click += (o, e) => { InitiateUploadOnlyProcess(); };
        }

        /// <summary>
        /// async void because it runs from a click handler. The checks run in order and each
        /// failing check returns early: calls in progress, re-authentication, upgrade or licence
        /// result, re-authentication again, and then the choice of confirmation dialog.
        /// </summary>
        private async void InitiateSyncProcess()
        {
            // Rebuilds the IsBusy binding with a new busy dialog before each sync attempt.
            SetBindings();

            if (ParentViewModel.NonExpiredCallsInProgress())
            {
                ShowErrorDialog(Resource.String.err_calls_in_progress, Resource.String.wrn_call_in_progress);
                return;
            }

            if (ParentViewModel.NeedFusionReauthentication())
            {
                ParentViewModel.ShowReauthenticationViewModel();
                return;
            }

            // The progress dialog covers only the awaited upgrade check and is hidden before any
            // branch is taken.
            DisplayProgressDialog(Resource.String.Connecting, Resource.String.syncing_dots);
            var getUpgradeCode = await IsUpgradeAvailable();
            HideProgressDialog();

            // Only an expired licence or a missing refresh token sends the user to
            // re-authenticate. Every other code, including ConnectionError from a failed check,
            // lets the sync go ahead.
            if (getUpgradeCode.Equals(SyncCode.ExpiredLicense) || getUpgradeCode.Equals(SyncCode.RefreshTokenNotFound))
            {
                ParentViewModel.ShowReauthenticationViewModel();
                return;
            }

            // Checked a second time after the awaited upgrade request, so the state as it stands
            // after that request is what decides.
            if (ParentViewModel.NeedFusionReauthentication())
            {
                ParentViewModel.ShowReauthenticationViewModel();
                return;
            }

            // With pending closed calls the user is offered a choice that includes upload.
            // Otherwise only a download sync is offered.
            if (ParentViewModel.CallsToUploadCount() > 0)
            {
                FullSyncWithUpload();
            }
            else
            {
                FullSyncOnly();
            }
        }

        /// <summary>
        /// Builds a dialog that cannot be cancelled and has three actions: option B uploads only,
        /// the positive button runs a full sync, and the secondary button closes the dialog. Both
        /// work actions dismiss the dialog first and then reach OnSyncComplete.
        /// </summary>
        private void FullSyncWithUpload()
        {
            var dialog = new Dialog(Activity);
            dialog.SetContentView(Resource.Layout.GenericActionDialog);

            var buttonOptionB = dialog.FindViewById<Button>(Resource.Id.generic_dialog_optionB_btn);

            var textDialog = dialog.FindViewById<TextView>(Resource.Id.generic_dialog_body_text);
            // For example, with 3 calls the body reads the "initiate an upload of" text, then "3",
            // then the "closed calls" text, each part separated by a space.
            textDialog.Text = Resources.GetString(Resource.String.this_will_initiate_an_upload_of) + " " + ParentViewModel.CallsToUploadCount()
                + " " + Resources.GetString(Resource.String.closed_calls_to_fusion_web);

            var txtOptionB = dialog.FindViewById<TextView>(Resource.Id.generic_dialog_optionB_txt);
            txtOptionB.Text = Resources.GetString(Resource.String.download_and_upload_only) + " " + ParentViewModel.CallsToUploadCount()
                + " " + Resources.GetString(Resource.String.calls);

            dialog.SetCancelable(false);
            dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            // Show is posted to the UI thread. The handlers attached below fire only on later user
            // clicks, so attaching them after Show is queued still takes effect.
            Activity.RunOnUiThread(() => { dialog.Show(); });

            var btnFullSyncYes = dialog.FindViewById<Button>(Resource.Id.generic_dialog_positive_btn);

            buttonOptionB.Click += async (sender, e) =>
            {
                dialog.Dismiss();
                DisplayProgressDialog(Resource.String.Connecting, Resource.String.syncing_dots);
                // Passes false. RetryUpload passes true to the same method.
                var syncLog = await ParentViewModel.UploadOnly(false);
                OnSyncComplete(syncLog);
            };

            btnFullSyncYes.Click += async (o, e) =>
            {
                dialog.Dismiss();
                DisplayProgressDialog(Resource.String.Connecting, Resource.String.syncing_dots);
                var syncLog = await ParentViewModel.SyncData();
                OnSyncComplete(syncLog);
            };

            var btnClose = dialog.FindViewById<Button>(Resource.Id.generic_dialog_secondary_btn);
            btnClose.Click += (o, e) => { dialog.Dismiss(); };
        }

        /// <summary>
        /// Offers only a full sync in a dialog that can be cancelled. The positive button runs
        /// SyncData, and the secondary button closes the dialog.
        /// </summary>
        private void FullSyncOnly()
        {
            var dialog = new Dialog(Activity);

            dialog.SetContentView(Resource.Layout.GenericDialog);

            var textDialog = dialog.FindViewById<TextView>(Resource.Id.generic_dialog_body_text);
            textDialog.Text = Resources.GetString(Resource.String.this_will_initiate_sync_from_server);

            dialog.SetCancelable(true);
            dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            Activity.RunOnUiThread(() => { dialog.Show(); }); 

            var btnFullSyncYes = dialog.FindViewById<Button>(Resource.Id.generic_dialog_positive_btn);
            btnFullSyncYes.Click += async (o, e) => 
            { 
                dialog.Dismiss();
                DisplayProgressDialog(Resource.String.Connecting, Resource.String.syncing_dots);
                var syncLog = await ParentViewModel.SyncData();
                OnSyncComplete(syncLog);
            };

            var btnClose = dialog.FindViewById<Button>(Resource.Id.generic_dialog_secondary_btn);
            btnClose.Click += (o, e) => { dialog.Dismiss(); };
        }

        /// <summary>
        /// Differs from the full sync flow: it does not check for calls in progress, and it refuses
        /// to run after a user switch, showing a dialog that asks for a full sync instead.
        /// </summary>
        private async void InitiateUploadOnlyProcess()
        {
            SetBindings();

            if (ParentViewModel.NeedFusionReauthentication())
            {
                ParentViewModel.ShowReauthenticationViewModel();
                return;
            }

            if (ParentViewModel.IsUserSwitch())
            {
                ParentViewModel.ShowRequireFullSyncUserSwitchDialog();
                return;
            }

            DisplayProgressDialog(Resource.String.Connecting, Resource.String.syncing_dots);
            var upgradeCode = await IsUpgradeAvailable();
            HideProgressDialog();

            if (upgradeCode.Equals(SyncCode.ExpiredLicense) || upgradeCode.Equals(SyncCode.RefreshTokenNotFound))
            {
                ParentViewModel.ShowReauthenticationViewModel();
                return;
            }

            // Both conditions are read after the upgrade check, so the dialog reflects the state
            // at that point.
            var pendingUpload = ParentViewModel.CallsToUploadCount() > 0;
            var connected = ParentViewModel.HasInternetConnection;

            if (!pendingUpload || !connected)
            {

                // The title is the same in both cases. The message says all calls are closed when
                // nothing is pending, and otherwise, when calls are pending but there is no
                // connection, it names the missing network.
                ShowErrorDialog(Resource.String.err_no_calls_to_upload, !pendingUpload
                    ? Resource.String.wrn_all_calls_closed
                    : Resource.String.wrn_no_network_connection);

                return;
            }

            // The count is read again here for the dialog text, separately from the check above.
            var callsToUploadCount = ParentViewModel.CallsToUploadCount();

            var dialog = new Dialog(Activity);
            dialog.SetContentView(Resource.Layout.UploadOnlyDialog);
            dialog.SetCancelable(false);

            var textDialog = dialog.FindViewById<TextView>(Resource.Id.upload_dialog_body_text);

            textDialog.Text = GetString(Resource.String.this_will_initiate_an_upload_of)
                + " " + callsToUploadCount + " " + GetString(Resource.String.closed_calls_to_fusion_web);

            dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            Activity.RunOnUiThread(() => { dialog.Show(); });

            var btnUpload = dialog.FindViewById<Button>(Resource.Id.upload_dialog_positive_btn);

            btnUpload.Click += async (o, e) =>
            {
                dialog.Dismiss();
                DisplayProgressDialog(Resource.String.Connecting, Resource.String.syncing_dots);
                var syncLog = await ParentViewModel.UploadOnly(false);
                OnSyncComplete(syncLog);
            };

            // The close button is looked up by the generic secondary button id inside the
            // UploadOnlyDialog layout.
            var btnClose = dialog.FindViewById<Button>(Resource.Id.generic_dialog_secondary_btn);
            btnClose.Click += (o, e) => { dialog.Dismiss(); };
        }

        /// <summary>
        /// Shows a dialog with a title and a message taken from string resources and a single OK
        /// button that only dismisses it.
        /// </summary>
        private void ShowErrorDialog(int titleId, int messageId)
        {
            var dialog = new Dialog(Activity);

            var title = Resources.GetString(titleId);
            var message = Resources.GetString(messageId);

            dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            dialog.SetContentView(Resource.Layout.GenericResponseDialog);

            var textViewTitle = (TextView)dialog.FindViewById(Resource.Id.gp_dialog_title);
            textViewTitle.Text = title;

            var txtDialogMessage = (TextView)dialog.FindViewById(Resource.Id.generic_dialog_body_text);
            txtDialogMessage.Text = message;

            var btnOk = (Button)dialog.FindViewById(Resource.Id.btn_dialog_ok);
            btnOk.Click += (b, e) => { dialog.Dismiss(); };


            Activity.RunOnUiThread(() => { dialog.Show(); });
        }

        /// <summary>
        /// Hides the progress dialog and refreshes today's call plan and the assessment data before
        /// looking at the result, so these refreshes run whether the sync succeeded or failed.
        /// </summary>
        public void OnSyncComplete(SyncLog syncLog)
        {
            HideProgressDialog();
            ParentViewModel.SetTodayCallPlan();
            ParentViewModel.ProcessAssessmentData();

            if (syncLog.SyncSuccess)
            {
                OnSyncSuccess(syncLog);
                return;
            }

            // A missing refresh token goes straight to re-authentication without showing a result
            // dialog.
            if (syncLog.SyncCode.Equals(SyncCode.RefreshTokenNotFound))
            {
                ParentViewModel.ShowReauthenticationViewModel();
                return;
            }

            // These four upload failure codes show a dialog that offers a retry. Every other
            // failure code shows the plain failure dialog.
            if (syncLog.SyncCode.Equals(SyncCode.UploadFail) || syncLog.SyncCode.Equals(SyncCode.UploadCallFail)
                || syncLog.SyncCode.Equals(SyncCode.UploadSignatureFail) || syncLog.SyncCode.Equals(SyncCode.FTPUploadFilesFail))
            {
                OnUploadFail(syncLog);
            }
            else
            {
                OnSyncFail(syncLog);
            }
        }

        private void OnSyncSuccess(SyncLog syncLog)
        {
            // Evaluated here to choose the message text, and again in SyncFieldView after OK is
            // pressed, so the two results can differ.
            var isFieldViewSyncRequired = _externalAppInteractorService.RequireFieldViewSync(ParentViewModel);

            var dialog = new Dialog(Activity);
            var title = "Sync Complete";
            int callUploadCount = syncLog.CallUploadCount;
            int callDownloadCount = syncLog.CallDownloadCount;

            // For example, 1 gives "1" followed by the singular uploaded text, while 0 or 2 give
            // the plural text.
            var uploadTextMessage = callUploadCount == 1
                ? callUploadCount.ToString() + " " + Resources.GetString(Resource.String.call_uploaded)
                : callUploadCount.ToString() + " " + Resources.GetString(Resource.String.calls_uploaded);

            // The singular text is used only for exactly 1, and 0 gives the plural, for example
            // "0 new calls downloaded".
            var downloadTextMessage = callDownloadCount == 1
                ? callDownloadCount.ToString() + " " + Resources.GetString(Resource.String.new_call_downloaded)
                : callDownloadCount.ToString() + " " + Resources.GetString(Resource.String.new_calls_downloaded);

            // The extra instruction is appended after a blank line, so the body reads: upload
            // line, newline, download line, and then the instruction.
            if (isFieldViewSyncRequired)
            {
                var additionalMessage = Resources.GetString(Resource.String.go_to_field_view_for_sync);
                uploadTextMessage = uploadTextMessage + "\n" + downloadTextMessage + "\n\n" + additionalMessage;
            }
            else
            {
                uploadTextMessage = uploadTextMessage + "\n" + downloadTextMessage;
            }

            dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            dialog.SetContentView(Resource.Layout.GenericResponseDialog);

            var textViewTitle = (TextView)dialog.FindViewById(Resource.Id.gp_dialog_title);
            textViewTitle.Text = title;

            var txtDialogMessage = (TextView)dialog.FindViewById(Resource.Id.generic_dialog_body_text);
            txtDialogMessage.Text = uploadTextMessage;

            var iconImage = (ImageView)dialog.FindViewById(Resource.Id.gp_isYes_icon);

            var btnOk = (Button)dialog.FindViewById(Resource.Id.btn_dialog_ok);

            // Sets the check-box image on this dialog. ShowErrorDialog and OnSyncFail use the same
            // layout without setting it.
            iconImage.SetImageResource(Resource.Drawable.small_check_box);

            btnOk.Click += (b, e) =>
            {
                dialog.Dismiss();
                // Runs only after the user confirms, and then asks the external app service to
                // sync when it still reports that a sync is required.
                SyncFieldView();
            };

            Activity.RunOnUiThread(() => { dialog.Show(); });
        }

        private void SyncFieldView()
        {
            if (_externalAppInteractorService.RequireFieldViewSync(ParentViewModel))
            {
                _externalAppInteractorService.SyncFieldView(Activity, ParentViewModel);
            }
        }

        /// <summary>
        /// Shows the title and message carried by the SyncLog in a dialog with a single OK button.
        /// </summary>
        private void OnSyncFail(SyncLog syncLog)
        {
            var dialog = new Dialog(Activity);

            var title = syncLog.OnSyncResultTitle;
            var message = syncLog.OnSyncResultMessage;

            dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            dialog.SetContentView(Resource.Layout.GenericResponseDialog);

            var textViewTitle = (TextView)dialog.FindViewById(Resource.Id.gp_dialog_title);
            textViewTitle.Text = title;

            var txtDialogMessage = (TextView)dialog.FindViewById(Resource.Id.generic_dialog_body_text);
            txtDialogMessage.Text = message;

            var btnOk = (Button)dialog.FindViewById(Resource.Id.btn_dialog_ok);
            btnOk.Click += (b, e) => { dialog.Dismiss(); };

            Activity.RunOnUiThread(() => { dialog.Show(); });
        }

        /// <summary>
        /// Uses the retry layout. OK dismisses the dialog and starts RetryUpload, and cancel only
        /// dismisses it. Because the retry result goes back through OnSyncComplete, a repeated
        /// upload failure offers another retry.
        /// </summary>
        private void OnUploadFail(SyncLog syncLog)
        {
            var dialog = new Dialog(Activity);

            var title = syncLog.OnSyncResultTitle;
            var message = syncLog.OnSyncResultMessage;

            dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            dialog.SetContentView(Resource.Layout.generic_retry_response_dialog);

            var textViewTitle = (TextView)dialog.FindViewById(Resource.Id.gp_dialog_title);
            textViewTitle.Text = title;

            var txtDialogMessage = (TextView)dialog.FindViewById(Resource.Id.generic_dialog_body_text);
            txtDialogMessage.Text = message;

            var btnOk = (Button)dialog.FindViewById(Resource.Id.btn_dialog_ok);
            btnOk.Click += (b, e) => 
            {
                dialog.Dismiss(); 
                RetryUpload();
            };

            var btnCancel = (Button)dialog.FindViewById(Resource.Id.btn_dialog_cancel);
            btnCancel.Click += (b, e) => { dialog.Dismiss(); };

            Activity.RunOnUiThread(() => { dialog.Show(); });
        }

        /// <summary>
        /// Passes true to UploadOnly, unlike the first upload attempts, which pass false.
        /// </summary>
        private async void RetryUpload()
        {
            DisplayProgressDialog(Resource.String.Connecting, Resource.String.syncing_dots);
            var syncLog = await ParentViewModel.UploadOnly(true);
            OnSyncComplete(syncLog);
        }

        /// <summary>
        /// Creates a new dialog each time and stores it in _ProgressDialog, overwriting the earlier
        /// one. It cannot be cancelled, so it stays on screen until HideProgressDialog runs.
        /// </summary>
        private void DisplayProgressDialog(int idTitle, int idMessage)
        {
            _ProgressDialog = new global::Android.App.Dialog(Activity);
            _ProgressDialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            _ProgressDialog.SetContentView(Resource.Layout.ProgressDialog);

            var textViewTitle = (TextView)_ProgressDialog.FindViewById(Resource.Id.gp_dialog_title);
            textViewTitle.Text = GetString(idTitle);

            var txtDialogMessage = (TextView)_ProgressDialog.FindViewById(Resource.Id.generic_dialog_body_text);
            txtDialogMessage.Text = GetString(idMessage);

            _ProgressDialog.SetCancelable(false);

            Activity.RunOnUiThread(() => { _ProgressDialog.Show(); });
        }

        /// <summary>
        /// Hide is posted to the UI thread, while Dismiss runs at once on the calling thread. Both
        /// act on the dialog held at the time of the call.
        /// </summary>
        private void HideProgressDialog()
        {
            Activity.RunOnUiThread(() => { _ProgressDialog.Hide(); });
            _ProgressDialog.Dismiss();
        }
        #endregion

        #region "VIEW MODEL BINDING"
        /// <summary>
        /// Clears the bindings for this fragment and for the view model, then binds the Visible
        /// property of a new busy dialog to IsBusy. Each call therefore leaves exactly one busy
        /// dialog bound.
        /// </summary>
        public void SetBindings()
        {
            this.ClearBindings(this);
            this.ClearBindings(ParentViewModel);

            var bindingSet = this.CreateBindingSet<HomeScreenFragment, HomeScreenViewModel>();

            _assessmentProgressDialog = new GenericProgressDialog(Activity, "Processing updates , one moment...");
            bindingSet.Bind(_assessmentProgressDialog).For(d => d.Visible).To(vm => vm.IsBusy);

            bindingSet.Apply();
        }
        #endregion

        /// <summary>
        /// Turns any exception from the upgrade request into ConnectionError. Callers do not treat
        /// that code as needing re-authentication, so a failed check does not stop the sync flow.
        /// </summary>
        private async Task<SyncCode> IsUpgradeAvailable()
        {
            try
            {
                return await _upgradeService.GetUpgradeResponseRequest(ViewModel);
            }
            catch (Exception)
            {
                return SyncCode.ConnectionError;
            }
        }
    }
}
