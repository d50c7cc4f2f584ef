/*
 * Hosts the call list screen on Android and turns its buttons and popup into calls on
 * CallHeaderListViewModel. OnCreateView inflates the bound layout, resolves the upgrade and
 * external-app services, subscribes to messenger messages, and wires the grouping popup and filter
 * controls; on phones it also wires the sync and upload buttons. A full sync or upload starts with
 * checks on the view model, then shows a progress dialog while IsUpgradeAvailable asks the upgrade
 * service for a SyncCode. It then shows a confirmation dialog whose buttons await SyncData or
 * UploadOnly and pass the resulting log to OnSyncComplete. OnSyncComplete reloads the list and
 * chooses between the success, upload-failure and general-failure dialogs. The single
 * _progressDialog field is shared by every one of these paths, so each DisplayProgressDialog has
 * to be followed by exactly one HideProgressDialog.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using Zenvinex.Mobile.Fusion.Android.Services.ExternalAppProvision;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Sync;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Modules.Filter;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message;
using Zenvinex.Mobile.Fusion.Core.Services.Upgrade;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels;
using Zenvinex.Mobile.Fusion.Core.ViewModels.DashboardContainer;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Xamarin.Essentials;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Microsoft.AppCenter.Analytics;
using Debug = System.Diagnostics.Debug;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments
{
    /// <summary>
    /// Ties this fragment to CallHeaderListViewModel, which is the type that the ParentViewModel
    /// cast below expects.
    /// </summary>
    [MvxFragmentPresentation(ViewModelType = typeof(CallHeaderListViewModel))]
    public class FragmentCallHeaderList : MvxFragment
    {
        /// <summary>
        /// These grouping keys are passed unchanged as the command parameter, to GroupByCommand on
        /// tablets or to MobileGroupByCommand otherwise.
        /// </summary>
        private static string PLANNED_DATE_GROUPING_IDENTIFIER = "PlannedStart";
        private static string EARLIEST_DATE_GROUPING_IDENTIFIER = "EarliestDate";
        private static string STATUS_GROUPING_IDENTIFIER = "Status";
        private static string POST_CODE_GROUPING_IDENTIFIER = "PostalArea";
        private static string PROJECT_GROUPING_IDENTIFIER = "Project";

        /// <summary>
        /// The root view is assigned in OnCreateView before SetUserInterface and SetPhoneIdomUi
        /// run, because both look up their controls inside it.
        /// </summary>
        private View _view;
        /// <summary>
        /// Kept in a field so that DismissAttributeDialog can close it when a message arrives; it
        /// stays null until the filter button is first tapped, which is why the close uses a
        /// null-conditional call.
        /// </summary>
        private Dialog _attributeFilterDialog;
        /// <summary>
        /// Each DisplayProgressDialog call replaces this reference with a new dialog, and
        /// HideProgressDialog closes whichever dialog it holds at that moment; calling Hide before
        /// any Display would dereference null.
        /// </summary>
        private Dialog _progressDialog;
        private RelativeLayout _filterContainer;
        private ImageView _filterButton;
        private ImageView _resetFilterButton;
        private IExternalAppInteractorService _externalAppInteractorService;

        /// <summary>
        /// These tokens are static, so they are shared by every instance of the fragment, and
        /// ManageSubscriptions swaps them when a new view is created. Holding a token keeps its
        /// MvvmCross subscription alive, because the messenger drops a subscription once its token
        /// is collected.
        /// </summary>
        private static MvxSubscriptionToken _dismissDialogMessageToken;
        private static MvxSubscriptionToken _syncRequestMessageToken;

        /// <summary>
        /// A direct cast: it throws if ViewModel is some other type and yields null if no ViewModel
        /// is set.
        /// </summary>
        private CallHeaderListViewModel ParentViewModel => (CallHeaderListViewModel)ViewModel;

        private IUpgradeService _upgradeService;

        /// <summary>
        /// The order matters here: services are resolved before ManageSubscriptions, so a
        /// SyncRequestMessage handled later finds _upgradeService already set. _view must be
        /// assigned before SetUserInterface looks controls up in it.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater,ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Inflating with a null root binds the layout to the view model without attaching it;
            // the fragment manager attaches the returned view.
            _view = this.BindingInflate(Resource.Layout.fragment_call_header_list, null);
            _upgradeService = Mvx.IoCProvider.Resolve<IUpgradeService>();
            _externalAppInteractorService = Mvx.IoCProvider.Resolve<IExternalAppInteractorService>();
            ManageSubscriptions();
            SetUserInterface();

            // The sync and upload buttons are wired only on phones; tablets are left with the
            // list, grouping and filter controls.
            if (DeviceHelper.IsPhoneIdiom)
            {
                SetPhoneIdomUi();
            }

            return _view;
        }

        /// <summary>
        /// Builds one popup per call and attaches a click handler to each grouping entry. If any
        /// lookup returns null, assigning its Click handler throws, and the catch only logs.
        /// Handlers attached before the failing line stay wired, and everything after it, including
        /// the filter fields and SetFilterState, is skipped.
        /// </summary>
        public void SetUserInterface()
        {
            try
            {
                LayoutInflater inflater = Activity.LayoutInflater;
                View popupView = inflater.Inflate(Resource.Layout.menu_group_filter, null);

                // Focusable and OutsideTouchable together let a tap outside the popup close it.
                // The transparent background drawable is what lets PopupWindow handle outside
                // touches on Android versions that require one.
                PopupWindow popupWindow = new PopupWindow(popupView, ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent) { OutsideTouchable = true, Focusable = true };

                popupWindow.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

                ImageView sortByButton = (_view.FindViewById<ImageView>(Resource.Id.sortImageView));
                // Anchors the popup just below the sort icon, with no x or y offset.
                sortByButton.Click += (o, e) => { popupWindow.ShowAsDropDown(sortByButton, 0, 0); };

                TextView groupDate = (TextView)popupView.FindViewById(Resource.Id.menu_group_date);
                TextView groupEarliestDate = (TextView)popupView.FindViewById(Resource.Id.menu_group_earliest_date);
                TextView groupStatus = (TextView)popupView.FindViewById(Resource.Id.menu_group_status);
                TextView groupPostCode = (TextView)popupView.FindViewById(Resource.Id.menu_group_focus_area);
                TextView groupProject = (TextView)popupView.FindViewById(Resource.Id.menu_group_project);

                // Each entry dismisses the popup first, then picks the command by idiom. For
                // example, tapping status on a tablet runs GroupByCommand("Status"), while on a
                // phone it runs MobileGroupByCommand("Status").
                groupDate.Click += (o, e) =>
                {
                    popupWindow.Dismiss();

                    if (DeviceHelper.IsTabletIdiom)
                    {
                        ParentViewModel.GroupByCommand.Execute(PLANNED_DATE_GROUPING_IDENTIFIER);
                    }
                    else
                    {
                        ParentViewModel.MobileGroupByCommand.Execute(PLANNED_DATE_GROUPING_IDENTIFIER);
                    }
                };

                groupEarliestDate.Click += (o, e) =>
                {
                    popupWindow.Dismiss();

                    if (DeviceHelper.IsTabletIdiom)
                    {
                        ParentViewModel.GroupByCommand.Execute(EARLIEST_DATE_GROUPING_IDENTIFIER);
                    }
                    else
                    {
                        ParentViewModel.MobileGroupByCommand.Execute(EARLIEST_DATE_GROUPING_IDENTIFIER);
                    }
                };

                groupStatus.Click += (o, e) =>
                {
                    popupWindow.Dismiss();

                    if (DeviceHelper.IsTabletIdiom)
                    {
                        ParentViewModel.GroupByCommand.Execute(STATUS_GROUPING_IDENTIFIER);
                    }
                    else
                    {
                        ParentViewModel.MobileGroupByCommand.Execute(STATUS_GROUPING_IDENTIFIER);
                    }
                };

                groupPostCode.Click += (o, e) =>
                {
                    popupWindow.Dismiss();

                    if (DeviceHelper.IsTabletIdiom)
                    {
                        ParentViewModel.GroupByCommand.Execute(POST_CODE_GROUPING_IDENTIFIER);
                    }
                    else
                    {
                        ParentViewModel.MobileGroupByCommand.Execute(POST_CODE_GROUPING_IDENTIFIER);
                    }
                };

                groupProject.Click += (o, e) =>
                {
                    popupWindow.Dismiss();

                    if (DeviceHelper.IsTabletIdiom)
                    {
                        ParentViewModel.GroupByCommand.Execute(PROJECT_GROUPING_IDENTIFIER);
                    }
                    else
                    {
                        ParentViewModel.MobileGroupByCommand.Execute(PROJECT_GROUPING_IDENTIFIER);
                    }
                };

                _filterButton = _view.FindViewById<ImageView>(Resource.Id.attributeFilterButton);
                // The container is kept so SetFilterState can show or hide the whole search and
                // filter area.
                _filterContainer = _view.FindViewById<RelativeLayout>(Resource.Id.mapCallSearchContainer);
                _filterButton.Click += (s, arg) =>
                {
                    ShowAttributeFilterDialog();
                };

                _resetFilterButton = _view.FindViewById<ImageView>(Resource.Id.resetFilterImageView);
                _resetFilterButton.Click += (s, arg) =>
                {
                    ResetFilters();
                };

                // Called last because it reads _filterContainer and _filterButton, which are only
                // assigned just above.
                SetFilterState();
            }
            catch (Exception)
            {
                 Debug.WriteLine(@"Failed to display popup", "Popup");
            }
        }

        private void SetPhoneIdomUi()
        {
            // The caller checks IsPhoneIdiom, but this guard tests IsTabletIdiom, a separate
            // property, so the method still does nothing on tablets if it is called from
            // elsewhere.
            if (DeviceHelper.IsTabletIdiom)
                return;

            // Each of these buttons may be absent from the inflated layout, so the null checks
            // skip wiring a button the layout does not contain.
            Button syncButton = (Button)_view.FindViewById(Resource.Id.full_sync);

            if (syncButton != null)
            {
                syncButton.Click += (o, e) => {
                    InitiateSyncProcess();
                };
            }

            ImageButton syncImageButton = (ImageButton)_view.FindViewById(Resource.Id.syncButtonFromDrafts);

            if (syncImageButton != null)
            {
                syncImageButton.Click += (o, e) => {
                    InitiateSyncProcess();
                };
            }

            ImageButton uploadButton = (ImageButton)_view.FindViewById(Resource.Id.uploadButtonFromDrafts);

            if (uploadButton != null)
            {
                uploadButton.Click += (o, e) => {
                    InitiateUploadOnlyProcess();
                };
            }
        }

        /// <summary>
        /// This is async void because it is started from click handlers and from SyncRequest, and
        /// nothing awaits it. The checks run in a fixed order: calls still in progress block the
        /// sync, a pending reauthentication redirects, then the upgrade check runs under a progress
        /// dialog. The draft count then decides the dialog: 3 drafts opens FullSyncWithUpload, and
        /// 0 drafts opens FullSyncOnly.
        /// </summary>
        private async void InitiateSyncProcess()
        {
            if (ParentViewModel.NonExpiredCallsInProgress())
            {
                ShowErrorDialog(Resource.String.sync_not_allowed_title, Resource.String.sync_not_allowed_with_call);
                return;
            }

            if (ParentViewModel.NeedFusionReauthentication())
            {
                ParentViewModel.ShowReauthenticationViewModel();
                return;
            }

            DisplayProgressDialog(Resource.String.validation_loading_message, Resource.String.syncing_callsheets); 

            // IsUpgradeAvailable turns any exception into SyncCode.None, so a failed check falls
            // through to the sync dialogs rather than stopping here.
            SyncCode syncCode = await IsUpgradeAvailable();

            // This pairs with the DisplayProgressDialog above; it has to run before any early
            // return so the non-cancelable progress dialog never stays on screen.
            HideProgressDialog();

            // Both authentication codes from the upgrade check send the user to reauthentication
            // instead of starting a sync.
            if (syncCode.Equals(SyncCode.ServerCouldNotAuthenticateUser) || syncCode.Equals(SyncCode.AuthenticationTokenExpired))
            {
                ParentViewModel.ShowReauthenticationViewModel();
                return;
            }

            // Dialog offers upload for drafts
            if (ParentViewModel.CallsToUploadCount() > 0)
            {
                FullSyncWithUpload();
                return;
            }

            FullSyncOnly();
        }

        /// <summary>
        /// Offers three exits: upload only through UploadOnly(false), full sync through SyncData,
        /// or cancel. Both action buttons dismiss this dialog, show the progress dialog and hand
        /// the log to OnSyncComplete, which hides it again. The draft count is read again here for
        /// each text, giving for example "&lt;upload_only_text&gt; 3 &lt;drafts&gt;".
        /// </summary>
        private void FullSyncWithUpload()
        {
            Dialog fullSyncWithUploadDialog = new Dialog(Activity);
            fullSyncWithUploadDialog.SetContentView(Resource.Layout.data_sync_with_upload);

            Button uploadOnlyButton = fullSyncWithUploadDialog.FindViewById<Button>(Resource.Id.upload_only);

            TextView drafts = fullSyncWithUploadDialog.FindViewById<TextView>(Resource.Id.drafts);
            drafts.Text = Resources.GetString(Resource.String.upload_only_text) + " " + ParentViewModel.CallsToUploadCount().ToString() + " " + Resources.GetString(Resource.String.drafts);

            TextView uploadDraftsTextView = fullSyncWithUploadDialog.FindViewById<TextView>(Resource.Id.upload_sync_text_view);
            uploadDraftsTextView.Text = Resources.GetString(Resource.String.upload_drafts_text) + " " + ParentViewModel.CallsToUploadCount().ToString() + " " + Resources.GetString(Resource.String.callsheets);

            // Not cancelable, so back presses and outside taps do nothing; the user has to pick
            // one of the three buttons.
            fullSyncWithUploadDialog.SetCancelable(false);

            fullSyncWithUploadDialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

            // RunOnUiThread runs the action at once when already on the UI thread and posts it
            // otherwise. Attaching the handlers afterwards still works, because taps are only
            // processed after this method returns.
            Activity.RunOnUiThread(() =>
            {
                fullSyncWithUploadDialog.Show();
            });

            Button fullSyncButton = fullSyncWithUploadDialog.FindViewById<Button>(Resource.Id.download_sync);

            uploadOnlyButton.Click += async (object sender, EventArgs e) =>
            {
                fullSyncWithUploadDialog.Dismiss();
                DisplayProgressDialog(Resource.String.data_sync_progress_title, Resource.String.data_sync_progress_message);
                // Passes false, where RetryUpload passes true for the same call.
                var uploadLog = await ParentViewModel.UploadOnly(false);
                OnSyncComplete(uploadLog);
            };

            fullSyncButton.Click += async (object o, EventArgs e) =>
            {
                fullSyncWithUploadDialog.Dismiss();
                DisplayProgressDialog(Resource.String.data_sync_progress_title, Resource.String.data_sync_progress_message);
                SyncLog syncLog = await ParentViewModel.SyncData();
                OnSyncComplete(syncLog);
            };

            Button cancelButton = fullSyncWithUploadDialog.FindViewById<Button>(Resource.Id.syncBackButton);

            cancelButton.Click += (o, e) =>
            {
                fullSyncWithUploadDialog.Dismiss();
            };
        }

        // Simple dialog offering sync without upload option
        private void FullSyncOnly()
        {
            Dialog fullSyncDialog = new Dialog(Activity);
            fullSyncDialog.SetContentView(Resource.Layout.data_sync_only);

            TextView syncText = fullSyncDialog.FindViewById<TextView>(Resource.Id.upload_sync_text_view);
            syncText.Text = Resources.GetString(Resource.String.upload_sync_text);

            // Unlike the dialog with the upload option, this one is cancelable, so a back press
            // closes it without syncing.
            fullSyncDialog.SetCancelable(true);

            fullSyncDialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

            Activity.RunOnUiThread(() =>
            {
                fullSyncDialog.Show();
            });

            Button syncButton = fullSyncDialog.FindViewById<Button>(Resource.Id.download_sync);

            syncButton.Click += async (object o, EventArgs e) =>
            {
                fullSyncDialog.Dismiss();

                DisplayProgressDialog(Resource.String.data_sync_progress_title, Resource.String.data_sync_progress_message);

                SyncLog syncLog = await ParentViewModel.SyncData();

                OnSyncComplete(syncLog);
            };

            Button cancelButton = fullSyncDialog.FindViewById<Button>(Resource.Id.syncBackButton);

            cancelButton.Click += delegate
            {
                fullSyncDialog.Dismiss();
            };
        }

        /// <summary>
        /// Differs from InitiateSyncProcess in its checks: it skips the in-progress-call check and
        /// adds a user-switch check that shows the require-full-sync dialog instead. After the
        /// upgrade check it requires both drafts and a connection. When both are missing, the
        /// no-drafts message wins: 0 drafts while offline shows no_drafts_to_upload.
        /// </summary>
        private async void InitiateUploadOnlyProcess()
        {
            Dialog uploadDialogWithCancel;

            if (ParentViewModel.NeedFusionReauthentication())
            {
                ParentViewModel.ShowReauthenticationViewModel();
                return;
            }

            if (ParentViewModel.IsUserSwitch()) {
                ParentViewModel.ShowRequireFullSyncUserSwitchDialog();
                return;
            }

            DisplayProgressDialog(Resource.String.validation_loading_message, Resource.String.syncing_callsheets);

            SyncCode syncCode = await IsUpgradeAvailable();
            HideProgressDialog();

            if (syncCode.Equals(SyncCode.ServerCouldNotAuthenticateUser) || syncCode.Equals(SyncCode.AuthenticationTokenExpired))
            {
                ParentViewModel.ShowReauthenticationViewModel();
                return;
            }

            bool hasDraftCallsToUpload = ParentViewModel.CallsToUploadCount() > 0;

            bool hasInternetConnection = ParentViewModel.HasInternetConnection;

            if (!hasDraftCallsToUpload || !hasInternetConnection)
            {
                ShowErrorDialog(Resource.String.sync_error_title, !hasDraftCallsToUpload ? Resource.String.no_drafts_to_upload : Resource.String.no_internet_connection);
                return;
            }

            // The count is read again for the dialog text, for example "<upload_only_text> 2
            // <drafts>".
            int draftsCount = ParentViewModel.CallsToUploadCount();
            uploadDialogWithCancel = new Dialog(Activity);
            uploadDialogWithCancel.SetContentView(Resource.Layout.data_upload_only);
            uploadDialogWithCancel.SetCancelable(false);

            TextView drafts = uploadDialogWithCancel.FindViewById<TextView>(Resource.Id.drafts);
            drafts.Text = GetString(Resource.String.upload_only_text) + " "+ draftsCount.ToString() +" " + GetString(Resource.String.drafts);

            uploadDialogWithCancel.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

            Activity.RunOnUiThread(() =>
            {
                uploadDialogWithCancel.Show();
            });

            Button uploadButton = uploadDialogWithCancel.FindViewById<Button>(Resource.Id.upload_only);

            uploadButton.Click += async (object o, EventArgs e) =>
            {    
                uploadDialogWithCancel.Dismiss();
                DisplayProgressDialog(Resource.String.data_sync_progress_title, Resource.String.data_sync_progress_message);
                SyncLog syncLog = await ParentViewModel.UploadOnly(false);
                OnSyncComplete(syncLog);
            };

            Button cancelButton = uploadDialogWithCancel.FindViewById<Button>(Resource.Id.syncBackButton);

            cancelButton.Click += delegate
            {
                uploadDialogWithCancel.Dismiss();
            };
        }

        // Called once sync process is complete both for full sync and upload only
        // Success -> display status with a button to manage FV sync
        // Failure -> display status with ok
        // Upload Failure -> Show upload failure dialog with ok and retry button 
        public void OnSyncComplete(SyncLog syncLog)
        {
            // The progress dialog is hidden, the list reloaded and, on tablets, the first call
            // shown for every outcome, including failures, before a result dialog is chosen.
            HideProgressDialog();

            ParentViewModel.LoadCallList();

            if (DeviceHelper.IsTabletIdiom)
            {
                ParentViewModel.ShowFirstCall();
            }

            if (syncLog.SyncSuccess)
            {
                OnSyncSuccess(syncLog);
                return;
            }

            // Only AuthenticationTokenExpired leads to reauthentication at this point;
            // ServerCouldNotAuthenticateUser is not matched here and ends in OnSyncFail.
            if (syncLog.SyncCode.Equals(SyncCode.AuthenticationTokenExpired))
            {
                ParentViewModel.ShowReauthenticationViewModel();
                return;
            }

            // These four codes get the retry dialog; any other failure code gets the single-button
            // dialog.
            if (syncLog.SyncCode.Equals(SyncCode.UploadMedia) || 
                syncLog.SyncCode.Equals(SyncCode.UploadData) ||
                syncLog.SyncCode.Equals(SyncCode.CallAlreadyClosed) ||
                syncLog.SyncCode.Equals(SyncCode.UploadSignature))
            {
                OnUploadFail(syncLog);
                return;
            }

            OnSyncFail(syncLog);
        }

        /// <summary>
        /// Builds two count lines using singular or plural resources, where 0 counts as plural. For
        /// example, 1 upload and 4 downloads give "1 &lt;successful_call_upload&gt;\n4
        /// &lt;new_calls_sync&gt;". When a field view sync is required, a blank line and that
        /// notice are appended. The title is a fixed literal rather than a resource.
        /// </summary>
        private void OnSyncSuccess(SyncLog syncLog)
        {

            // Read once here to build the message text; SyncFieldView asks again when OK is
            // tapped.
            var requireFvSync = _externalAppInteractorService.RequireFieldViewSync(ParentViewModel);

            Dialog dialog = new Dialog(Activity);

            string title = "Sync Complete";
            int uploadedCount = syncLog.CallUploadCount;
            int downloadCount = syncLog.CallDownloadCount;

            string message;
            string calls;

            if (uploadedCount == 1)
                message = uploadedCount.ToString() + " " + Resources.GetString(Resource.String.successful_call_upload);
            else
                message = uploadedCount.ToString() + " " + Resources.GetString(Resource.String.successful_callsheets_uploads);

            if (downloadCount == 1)
                calls = downloadCount.ToString() + " " + Resources.GetString(Resource.String.new_call_sync);
            else
                calls = downloadCount.ToString() + " " + Resources.GetString(Resource.String.new_calls_sync);

            if (requireFvSync)
            {
                var fvMessage = Resources.GetString(Resource.String.require_view_sync_title);
                message = message + "\n" + calls + "\n\n" + fvMessage;
            }
            else
            {
                message = message + "\n" + calls;
            }
            
            dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

            dialog.SetContentView(Resource.Layout.prompt_ok);

            dialog.FindViewById<TextView>(Resource.Id.titleText).Text = title;
            dialog.FindViewById<TextView>(Resource.Id.messageText).Text = message;

            Button ok = dialog.FindViewById<Button>(Resource.Id.okbtn);

            dialog.FindViewById<ImageView>(Resource.Id.syncImageView).SetImageResource(Resource.Drawable.sync_complete);

            ok.Click += (object b, EventArgs e) =>
            {
                dialog.Dismiss();

                // Runs only after the dialog closes, so any field view sync starts from a
                // dismissed dialog.
                SyncFieldView();
            };

            Activity.RunOnUiThread(() =>
            {
                dialog.Show();
            });

            // Refreshes the filter container and icon after LoadCallList has reloaded the list.
            SetFilterState();
        }

        /// <summary>
        /// Shows the title and message carried by the SyncLog itself, with OK only closing the
        /// dialog.
        /// </summary>
        private void OnSyncFail(SyncLog syncLog)
        {
            Dialog dialog = new Dialog(Activity);

            string title = syncLog.OnSyncResultTitle;
            string message = syncLog.OnSyncResultMessage;

            dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

            dialog.SetContentView(Resource.Layout.prompt_ok);

            dialog.FindViewById<TextView>(Resource.Id.titleText).Text = title;
            dialog.FindViewById<TextView>(Resource.Id.messageText).Text = message;

            Button ok = dialog.FindViewById<Button>(Resource.Id.okbtn);

            ok.Click += (object b, EventArgs e) =>
            {
                dialog.Dismiss();
            };

            Activity.RunOnUiThread(() =>
            {
                dialog.Show();
            });
        }

        private void OnUploadFail(SyncLog syncLog)
        {
            Dialog dialog = new Dialog(Activity);

            string title = syncLog.OnSyncResultTitle;
            string message = syncLog.OnSyncResultMessage;

            dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

            // Reuses okbtn from the ok/cancel layout as the retry button.
            dialog.SetContentView(Resource.Layout.prompt_ok_cancel);

            dialog.FindViewById<TextView>(Resource.Id.titleText).Text = title;
            dialog.FindViewById<TextView>(Resource.Id.messageText).Text = message;

            Button retry = dialog.FindViewById<Button>(Resource.Id.okbtn);
            retry.Click += (object b, EventArgs e) =>
            {
                dialog.Dismiss();

                // Each retry goes back through OnSyncComplete, so another upload failure code
                // shows this dialog again, as many times as the user keeps retrying.
                RetryUpload();
            };

            Button cancel = dialog.FindViewById<Button>(Resource.Id.cancelbtn);
            cancel.Click += (object b, EventArgs e) =>
            {
                dialog.Dismiss();
            };

            Activity.RunOnUiThread(() =>
            {
                dialog.Show();
            });
        }

        /// <summary>
        /// The progress dialog shown here is hidden by OnSyncComplete, which also decides the next
        /// dialog from the new log.
        /// </summary>
        private async void RetryUpload()
        {
            DisplayProgressDialog(Resource.String.data_sync_progress_title, Resource.String.data_sync_progress_message);
            SyncLog syncLog = await ParentViewModel.UploadOnly(true);
            OnSyncComplete(syncLog);
        }

        /// <summary>
        /// Takes string resource ids rather than text, and resolves both before building the
        /// single-button dialog.
        /// </summary>
        private void ShowErrorDialog(int titleId, int messageId)
        {
            Dialog dialog = new Dialog(Activity);

            string title = Resources.GetString(titleId);
            string message = Resources.GetString(messageId);

            dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

            dialog.SetContentView(Resource.Layout.prompt_ok);

            dialog.FindViewById<TextView>(Resource.Id.titleText).Text = title;
            dialog.FindViewById<TextView>(Resource.Id.messageText).Text = message;

            Button ok = dialog.FindViewById<Button>(Resource.Id.okbtn);

            ok.Click += (object b, EventArgs e) =>
            {
                dialog.Dismiss();
            };

            Activity.RunOnUiThread(() =>
            {
                dialog.Show();
            });
        }

        /// <summary>
        /// Creates a new dialog on every call, overwriting _progressDialog. It is not cancelable,
        /// so only HideProgressDialog closes it.
        /// </summary>
        private void DisplayProgressDialog(int idTitle, int idMessage)
        {
            _progressDialog = new Dialog(Activity);
            _progressDialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            _progressDialog.SetContentView(Resource.Layout.prompt_progress_bar);

            _progressDialog.FindViewById<TextView>(Resource.Id.titleText).Text = GetString(idTitle);
            _progressDialog.FindViewById<TextView>(Resource.Id.messageText).Text = GetString(idMessage);
            _progressDialog.SetCancelable(false);

            Activity.RunOnUiThread(() =>
            {
                _progressDialog.Show();
            });
        }

        /// <summary>
        /// Hide is queued on the UI thread, while Dismiss runs directly on the calling thread.
        /// Dismiss is the call that removes the dialog's window.
        /// </summary>
        private void HideProgressDialog()
        {
            Activity.RunOnUiThread(() =>
            {
                _progressDialog.Hide();
            });

            _progressDialog.Dismiss();
        }

        /// <summary>
        /// InitialFilterHydration runs before the bound layout is inflated, so the bindings read
        /// the prepared filter values as they are applied. A new dialog is created on each tap. It
        /// can only be closed by OK, which flushes the filter, or by a DismissDialogMessage, which
        /// does not.
        /// </summary>
        private void ShowAttributeFilterDialog()
        {
            ParentViewModel.InitialFilterHydration();

            View inflated = this.BindingInflate(Resource.Layout.dialog_call_header_list_attribute_filter, null);

            _attributeFilterDialog = new Dialog(Activity);
            _attributeFilterDialog.SetContentView(inflated);
            _attributeFilterDialog.SetCancelable(false);

            _attributeFilterDialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

            Activity.RunOnUiThread(() =>
            {
                _attributeFilterDialog.Show();
            });

            Button ok = _attributeFilterDialog.FindViewById<Button>(Resource.Id.okbtn);
            ok.Click += (s, arg) =>
            {
                _attributeFilterDialog.Dismiss();

                // The flush runs after dismissal, so the dialog is already gone while the view
                // model applies the filter.
                ParentViewModel.FlushAttributeFilter();
            };
        }

        /// <summary>
        /// Resets through the view model command with no parameter. On tablets it reselects the
        /// first call, then refreshes the filter icon to reflect the cleared state.
        /// </summary>
        private void ResetFilters()
        {
            ParentViewModel.ResetCallFilterCommand.Execute(null);

            if (DeviceHelper.IsTabletIdiom)
            {
                ParentViewModel.ShowFirstCall();
            }

            SetFilterState();
        }

        /// <summary>
        /// Rechecks the requirement instead of reusing the value read when the success dialog was
        /// built.
        /// </summary>
        private void SyncFieldView()
        {
            if (_externalAppInteractorService.RequireFieldViewSync((ParentViewModel)))
            {
                _externalAppInteractorService.SyncFieldView(Activity, ParentViewModel);
            }
        }

        /// <summary>
        /// Shows the filter container only when IsCall is true, and picks the active icon when
        /// IsFilterSet is true. The try covers calls made after a failed SetUserInterface, where
        /// these fields can still be null.
        /// </summary>
        private void SetFilterState()
        {
            try
            {
                _filterContainer.Visibility = ParentViewModel.IsCall() ? ViewStates.Visible : ViewStates.Gone;

                int activeOrNormalFilter = ParentViewModel.GlobalGroupingProperties().IsFilterSet ? Resource.Drawable.filter_active_icon : Resource.Drawable.filter_enabled_icon;

                _filterButton.SetImageResource(activeOrNormalFilter);
            }
            catch (Exception)
            {
                Debug.WriteLine(@"Failed to display filter state", "Filter state");
            }
        }

        /// <summary>
        /// A static token belongs to whichever instance subscribed last, so unsubscribing it
        /// removes the earlier instance's handler. The new subscription then points at this
        /// instance, and a recreated fragment replaces the previous handlers rather than adding a
        /// second set.
        /// </summary>
        public void ManageSubscriptions()
        {
            var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();

            if (messenger.HasSubscriptionsFor<DismissDialogMessage>())
            {
                messenger.Unsubscribe<DismissDialogMessage>(_dismissDialogMessageToken);
            }

            _dismissDialogMessageToken = messenger.Subscribe<DismissDialogMessage>(DismissAttributeDialog);

            if (messenger.HasSubscriptionsFor<SyncRequestMessage>())
            {
                messenger.Unsubscribe<SyncRequestMessage>(_syncRequestMessageToken);
            }

            _syncRequestMessageToken = messenger.Subscribe<SyncRequestMessage>(SyncRequest);
        }

        /// <summary>
        /// Null messages are ignored. FullSync starts the full sync path, and every other SyncType
        /// value starts the upload-only path.
        /// </summary>
        public void SyncRequest(SyncRequestMessage syncRequestMessage)
        {
            if (syncRequestMessage == null)
            {
                return;
            }

            if (syncRequestMessage.SyncType == SyncType.FullSync)
            {
                InitiateSyncProcess();
            }
            else
            {
                InitiateUploadOnlyProcess();
            }
        }

        /// <summary>
        /// Closes the filter dialog without flushing the attribute filter. On tablets it reselects
        /// the first call, then refreshes the filter state.
        /// </summary>
        public void DismissAttributeDialog(DismissDialogMessage dismissDialogMessage)
        {
            _attributeFilterDialog?.Dismiss();

            if (DeviceHelper.IsTabletIdiom)
            {
                ParentViewModel.ShowFirstCall();
            }

            SetFilterState();
        }

        /// <summary>
        /// Returns the upgrade service's SyncCode rather than a bool. Any exception becomes
        /// SyncCode.None, which neither caller treats as an authentication failure.
        /// </summary>
        private async Task<SyncCode> IsUpgradeAvailable()
        {
            try
            {
                return await _upgradeService.GetUpgradeResponseRequest(ParentViewModel);
            }
            catch (Exception)
            {
                return SyncCode.None;
            }

        }
    }
}
