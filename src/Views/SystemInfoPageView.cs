/*
 * Runs the system information screen. On creation it pushes device and app details into the view
 * model. Exported click handlers let layout buttons start a remote diagnostic session, clear photo
 * settings or delete a stored call. Session start and call deletion each walk a chain of dialogs,
 * where each OK handler opens the next stage. Results appear as toasts or as a popup built from a
 * pair of strings.
 */
using System;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using Zenvinex.Mobile.Fusion.Core.ViewModels;
using Java.Interop;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Binding.BindingContext;
using Environment = System.Environment;
using Zenvinex.Mobile.Fusion.Android.Utilities;
using Zenvinex.Mobile.Fusion.Core.Diagnostics;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger;
using Zenvinex.Mobile.Fusion.Core.Utils;

namespace Zenvinex.Mobile.Fusion.Android.Views
{
    [Activity]
    public class SystemInfoPageView : MvxActivity<SystemInfoViewModel>
    {
        public new SystemInfoViewModel ViewModel
        {
            get => base.ViewModel;
            set => base.ViewModel = value;
        }

        /// <summary>
        /// Created in OnCreate and read by every handler afterwards, so the handlers rely on
        /// OnCreate having run.
        /// </summary>
        private AppInfo _appInfo;

        protected override void OnCreate(Bundle bundle)
        {
            //Set device orientation
            RequestedOrientation = DeviceHelper.IsPhoneIdiom ? ScreenOrientation.Portrait : ScreenOrientation.Landscape;
            
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.page_system_info);
            _appInfo = new AppInfo();
            // Runs only after _appInfo exists, because SetDeviceInfo reads every value from it.
            SetDeviceInfo();
        }

        private void SetDeviceInfo()
        {
            var deviceId = _appInfo.GetAppId();
            var deviceModel = _appInfo.GetModel();
            var appBuild = _appInfo.GetVersionNumber(this);
            var androidVersion = $@"{Resources.GetString(Resource.String.android_version_prefix)} {_appInfo.GetAndroidVersion()}";

            ViewModel.SetSytemInfo(deviceId, androidVersion, deviceModel,appBuild, _appInfo.GetApplicationName(this));
        }

        /// <summary>
        /// Export exposes the method to Java by name, so the layout can bind a button click to it;
        /// the View parameter is part of that click signature.
        /// </summary>
        [Export]
        public void InitialiseDiagnosticSession(View v)
        {
            // Device details are read from _appInfo again here rather than reused from
            // SetDeviceInfo. A SessionExists code moves on to support code entry, and any other
            // code is turned into a message pair and shown in a popup.
            var initialiseResult = ViewModel.GetRemoteDiagnosticSession(_appInfo.GetVersionNumber(this), _appInfo.GetAppId(), _appInfo.GetAndroidVersion(), _appInfo.GetModel(), _appInfo.GetApplicationName(this));

            if (initialiseResult.Result == MessageString.DiagnosticResultCode.SessionExists)
            {
                ShowSupportCodeEnterAlert();
            }
            else
            {
                ShowAlert(MessageString.DiagnosticResult.GetDiagnosticResultMessage(initialiseResult.Result));
            }
        }

        [Export]
        public void ClearPhotoSettings(View v)
        {
            ViewModel.ClearPhotoSettings();
            Toaster.LongToast(this, Resource.String.photo_settings_cleared);
        }

        #region call delete
        [Export]
        public void DeleteCall(View v)
        {
            // First stage of call deletion. A non-cancelable dialog asks for the call id; OK goes
            // to CallDeleteInputDialog and Cancel goes to DismissDialog.
            var dialogView = LayoutInflater.Inflate(Resource.Layout.dialog_call_delete, null);
            var alert = new AlertDialog.Builder(this);
            alert.SetView(dialogView);
            alert.SetPositiveButton(Resource.String.shared_ok, CallDeleteInputDialog);
            alert.SetNegativeButton(Resource.String.shared_cancel, DismissDialog);
            alert.SetCancelable(false);
            var dialog = alert.Create();
            dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            RunOnUiThread(dialog.Show);
        }
        
        private void CallDeleteInputDialog(object sender, DialogClickEventArgs e)
        {
            var dialog = (Dialog)sender;
            dialog.Dismiss();
            var callIdText = ((EditText)dialog.FindViewById(Resource.Id.edit_call_delete_id)).Text;
            // Empty or whitespace-only input such as "  " stops here with a toast. Text that is
            // not an int, such as "12a" or a value past int.MaxValue, stops at the parse check
            // below.
            if (string.IsNullOrWhiteSpace(callIdText))
            {
                Toaster.ShortToast(this, Resource.String.call_delete_invalid_input);
                return;
            }

            var validCallId = int.TryParse(callIdText, out var callId);
            if (!validCallId)
            {
                Toaster.ShortToastString(this, "Invalid Call Id format");
                return;
            }

            // Which warning is shown depends on whether answers exist for the call, so a call with
            // answers gets its own warning text.
            var hasAnswers = ViewModel.IsAnswersForCall(callId);
            var warningMessage = hasAnswers ? GetString(Resource.String.call_delete_has_answers_warning_message) : 
                GetString(Resource.String.call_delete_warning_message);
            ShowDeleteCallPrompt(warningMessage, callId);
        }

        private void ShowDeleteCallPrompt(string warningMessage, int callId)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(this);
            builder.SetTitle(Resource.String.dialog_delete_call_title);
            builder.SetMessage(warningMessage);
            builder.SetCancelable(false);
            // The lambda captures callId, because the dialog click handler signature has no slot
            // for it.
            builder.SetPositiveButton(Resource.String.shared_ok, (sender, e) => CallDeletionClicked(sender, e, callId));
            builder.SetNegativeButton(Resource.String.shared_cancel_upper, DismissDialog);
            var dialog = builder.Create();
            dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            dialog.Show();
        }

        private void CallDeletionClicked(object sender, DialogClickEventArgs e, int callId)
        {
            Toaster.LongToast(this, ViewModel.DeleteCall(callId) ? Resource.String.call_delete_successful : Resource.String.call_delete_failed);
        }
        #endregion

        /// <summary>
        /// Shared Cancel handler for the dialogs here. It casts sender to AlertDialog, which holds
        /// because every dialog comes from AlertDialog.Builder.
        /// </summary>
        private void DismissDialog(object sender, DialogClickEventArgs e)
        {
            var dialog = (AlertDialog)sender;
            dialog.Dismiss();
        }

        #region diagnostic session remote

        /// <summary>
        /// Second stage of session start. The non-cancelable dialog's description ends with the
        /// current session's display code, and its OK button submits the entered support code.
        /// </summary>
        private void ShowSupportCodeEnterAlert()
        {
            var dialogView = LayoutInflater.Inflate(Resource.Layout.dialog_session_exists, null);
            var alert = new AlertDialog.Builder(this);

            var sessionInfo = ViewModel.GetCurrentDiagnosticSessionInfo();
            var descriptionText = dialogView.FindViewById<TextView>(Resource.Id.secondary_text_support_code_dialog);
            descriptionText.SetText(GetString(Resource.String.dialog_session_exists_description) + " " + 
                                    GetString(Resource.String.dialog_current_session_id_label) + " " + sessionInfo.DisplayCode, TextView.BufferType.Normal);
            descriptionText.SetPadding(5,5,5,5);
            alert.SetView(dialogView);
            alert.SetPositiveButton(Resource.String.shared_ok, (SubmitSupportCode));
            alert.SetNegativeButton(Resource.String.shared_cancel, (DismissDialog));
            alert.SetCancelable(false);
            var dialog = alert.Create();
            dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            RunOnUiThread(dialog.Show);
        }
        
        private void SubmitSupportCode(object sender, DialogClickEventArgs e)
        {
            var dialog = (Dialog)sender;
            dialog.Dismiss();
            var supportCode = ((EditText)dialog.FindViewById(Resource.Id.edit_support_code_entry)).Text;

            // Whitespace is removed everywhere in the code, not just at the ends, so "AB 12\n34"
            // becomes "AB1234". Null text shows the description toast instead.
            if (supportCode != null)
            {
                // remove whitespaces from support code - user may have had accidental whitespaces while copying/pasting
                supportCode = Regex.Replace(supportCode, @"\s+", ""); 
            }
            else
            {
                Toaster.LongToast(this, Resource.String.support_code_description);
                return;
            }
            
            // Input made only of whitespace is empty after the replace and ends with the
            // validation toast. Only a SessionValid result starts the data transfer; any other
            // result is shown as a popup.
            if (!string.IsNullOrEmpty(supportCode)) 
            {
                var validateResult = ViewModel.ValidateSupportCode(supportCode);

                if (validateResult.Result == MessageString.DiagnosticResultCode.SessionValid)
                {
                    InitialiseDiagnosticDataTransfer();
                }
                else
                {
                    ShowAlert(MessageString.DiagnosticResult.GetDiagnosticResultMessage(validateResult.Result));
                }
            }
            else
            {
                Toaster.LongToast(this, Resource.String.support_code_validation);
            }
        }

        /// <summary>
        /// Runs as async void, so SubmitSupportCode returns before the transfer finishes. The view
        /// model receives the app's documents folder as the internal directory and the external
        /// storage root path as the external one.
        /// </summary>
        private async void InitialiseDiagnosticDataTransfer()
        {
            var internalDir = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            var externalDir = global::Android.OS.Environment.ExternalStorageDirectory.Path;
            var transferResult = await ViewModel.InitialiseDiagnosticDataTransfer(internalDir, externalDir);

            // The result popup goes through RunOnUiThread, so it is shown on the UI thread
            // wherever the await resumes.
            RunOnUiThread(() =>
            {
                ShowAlert(MessageString.DiagnosticResult.GetDiagnosticResultMessage(transferResult));
            });
        }
#endregion
        /// <summary>
        /// Item1 and Item2 are passed in that order to PopUpDialog, which is shown through the
        /// support fragment manager with no tag.
        /// </summary>
        private void ShowAlert(Tuple<string,string> errorMessage)
        {
            var popupDialog = new Views.Dialogs.DialogFragments.PopUpDialog(this, errorMessage.Item1, errorMessage.Item2);
            popupDialog.Show(SupportFragmentManager,null);
        }

        /// <summary>
        /// The base method is not called, so back does not finish the activity; the view model
        /// navigates to the content dashboard instead.
        /// </summary>
        public override void OnBackPressed()
        {
            ViewModel.ShowContentDashboard();
        }
    }
}
