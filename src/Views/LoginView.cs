/*
 * Launcher activity for sign-in. OnCreate starts Xamarin.Essentials and App Center and passes the
 * device details to the view model. It then shows the permissions dialog, moves straight to the
 * next screen when a user session exists, or shows the login form. The Authenticate button runs
 * sign-in behind a blocking progress dialog, then either moves on or shows a dialog with the title
 * and message for the failure code.
 */
using System;
using System.Security.Cryptography;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Interop;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Common;
using Zenvinex.Mobile.Fusion.Core.Services.Authentication;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels;
using Zenvinex.Mobile.Fusion.Core.ViewModels.DashboardContainer;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using MvvmCross.Platforms.Android.Views;
using Xamarin.Essentials;
using ApplicationInfo = Zenvinex.Mobile.Fusion.Core.DataCapture.Common.ApplicationInfo;
using Platform = Xamarin.Essentials.Platform;

namespace Zenvinex.Mobile.Fusion.Android.Views
{
    [Activity(
        ConfigurationChanges =
            ConfigChanges.ScreenSize |
            ConfigChanges.Orientation,
        MainLauncher = true,
        WindowSoftInputMode = SoftInput.StateHidden
    )]
    public class LoginView : BaseActivity
    {
        /// <summary>
        /// Holds the most recent progress dialog so that HideProgressDialog can dismiss it.
        /// </summary>
        private Dialog _authenticatingDialog;

        public new LoginViewModel ParentViewModel => ((LoginViewModel) base.ViewModel);

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestedOrientation = DeviceHelper.IsPhoneIdiom ? ScreenOrientation.Portrait : ScreenOrientation.Landscape;
            // Xamarin.Essentials must be initialised with this activity before its APIs are used.
            Platform.Init(this, bundle);
            // The App Center key comes from the view model, and Analytics and Crashes are started
            // together.
            AppCenter.Start(ParentViewModel.AppCenterKey, typeof(Analytics), typeof(Crashes));
            SetDeviceInfo();
            if (!PermissionsGranted())
            {
                SetContentView(Resource.Layout.LoginView);
                ShowPermissionsNeededDialog();
            }
            else
            {
                // With a saved session the login layout is never set; the view model moves on to
                // the next screen.
                if (ParentViewModel.IsUserSession())
                {
                    ParentViewModel.ShowNextScreen();
                }
                else
                {
                    SetContentView(Resource.Layout.LoginView);
                }
            }
        }

        /// <summary>
        /// Once the permissions are granted, an existing session goes on as it does at start.
        /// </summary>
        public override void CheckAuthenticated()
        {
            if (ParentViewModel.IsUserSession())
                ParentViewModel.ShowNextScreen();
        }

        private void SetDeviceInfo()
        {
            // The internal location is the app's documents folder, and the external one is the
            // app-specific files folder on external storage.
            var internalLocation = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            var externalLocation = GetExternalFilesDir(null).AbsolutePath;
            var versionNumber = AppInfo().GetVersionNumber(this);
            var isTabletDevice = AppInfo().IsTabletDevice(this);
            var applicationInfo = new ApplicationInfo()
            {
                ApplicationName = AppInfo().GetApplicationName(this),
                NativeExternalDirectory = externalLocation,
                NativeInternalDirectory = internalLocation,
                VersionNumber = versionNumber,
                IsTablet = isTabletDevice,
                DeviceIdentifier = AppInfo().GetAppId(),
                HardwareModel = AppInfo().GetModel(),
                Platform = "Android",
              PlatformVersion = AppInfo().GetAndroidVersion()
            };
            ParentViewModel.SetDeviceInfo(applicationInfo);
        }

        [Export("Authenticate")]
        public void Authenticate(View view)
        {
            OnAuthenticate();
        }

        private async void OnAuthenticate()
        {
            // Permissions are checked again on each tap because they can change after start.
            if (PermissionsGranted())
            {
                DisplayProgressDialog();

                var authenticationResult = await ParentViewModel.DoAuthenticateUser();

                if (authenticationResult.Equals(AuthenticationResponseCode.SUCCESS))
                {
                    // The next screen is requested before the dialog is dismissed.
                    ParentViewModel.ShowNextScreen();
                    HideProgressDialog();
                }
                else
                {
                    HideProgressDialog();

                    // The failure code is mapped to a pair, with Item1 as the title and Item2 as
                    // the message.
                    var titleAndMessage = AuthenticationResult.GetAuthenticationMessage(authenticationResult);

                    var title = titleAndMessage.Item1;

                    var message = titleAndMessage.Item2;

                    FailedAuthentication(title, message);
                }
            }
            else
            {
                // No progress dialog is shown on this path; the null check in HideProgressDialog
                // covers a first tap when none has been created.
                HideProgressDialog();
                ShowPermissionsNeededDialog();
            }
        }

        private void DisplayProgressDialog()
        {
            _authenticatingDialog = new Dialog(this);
            _authenticatingDialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            _authenticatingDialog.SetContentView(Resource.Layout.big_dialog);

            var title = (TextView) _authenticatingDialog.FindViewById(Resource.Id.bigDialogTitle);
            title.Text = "Authenticating";

            var message = (TextView) _authenticatingDialog.FindViewById(Resource.Id.bigDialogMessage);
            message.Text = "One moment...";

            // Not cancelable, so back or a tap outside cannot close it while the request runs.
            _authenticatingDialog.SetCancelable(false);

            RunOnUiThread(delegate { _authenticatingDialog.Show(); });
        }

        private void HideProgressDialog()
        {
            if (_authenticatingDialog != null)
            {
                _authenticatingDialog.Dismiss();
            }
        }

        public void FailedAuthentication(string title, string message)
        {
            var dialog = new Dialog(this);
            dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            // A new dialog is built for every failure, and the default_dialog layout reuses the
            // bigDialog title and message ids.
            dialog.SetContentView(Resource.Layout.default_dialog);

            var titleView = (TextView) dialog.FindViewById(Resource.Id.bigDialogTitle);
            titleView.Text = title;

            var messageView = (TextView) dialog.FindViewById(Resource.Id.bigDialogMessage);
            messageView.Text = message;

            var okButton = (Button) dialog.FindViewById(Resource.Id.defaultDialogOKButton);
            // OK dismisses only this dialog.
            okButton.Click += delegate { dialog.Dismiss(); };

            dialog.Show();
        }

        private void FailedAuthenticationOkClicked(object sender, DialogClickEventArgs e)
        {
            ((AlertDialog) sender).Dismiss();
        }

        public override void OnBackPressed()
        {
            // Instead of finishing, back starts the home screen as a new task, which sends the app
            // to the background and keeps this activity.
            var startMain = new Intent(Intent.ActionMain);
            startMain.AddCategory(Intent.CategoryHome);
            startMain.SetFlags(ActivityFlags.NewTask);
            StartActivity(startMain);
        }
    }
}
