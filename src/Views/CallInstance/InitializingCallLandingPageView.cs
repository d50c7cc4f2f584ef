/*
 * Entry screen that processes a call once its view model is set and reports failures in a modal
 * dialog. OnCreate fixes the orientation, loads the layout, resolves the external-app service and
 * wires the button that hands the view model's TargetId to that service. A saved-state bundle
 * marks a rebuilt activity, and OnViewModelSet then skips processing. The activity can be left
 * through the failure dialog's Close button, or through Back once the view model reports it is
 * initialized; both paths close the view model and finish the activity.
 */
using System;
using System.Threading.Tasks;
using Android.OS;
using Android.Widget;
using MvvmCross.Platforms.Android.Views;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.App;
using Zenvinex.Mobile.Fusion.Android.Services.ExternalAppProvision;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance;
using MvvmCross;
using view = Android.Views.View;
using Google.Android.Material.Button;
using Zenvinex.Mobile.Fusion.Core.ViewModels;

namespace Zenvinex.Mobile.Fusion.Android.Views.CallInstance
{
    [global::Android.App.Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, WindowSoftInputMode = SoftInput.StateHidden)]
    public class InitializingCallLandingPageView : MvxActivity<InitializingCallLandingPageViewModel>

    {
        /// <summary>
        /// Set when OnCreate receives a saved-state bundle, which means the activity is being
        /// rebuilt; OnViewModelSet then does not process the call again.
        /// </summary>
        public bool ActivityWasDestroyed { get; set; }
        private IExternalAppInteractorService _externalAppInteractorService;

        protected override void OnCreate(Bundle bundle)
        {
            if (bundle != null)
            {
                ActivityWasDestroyed = true;
            }

            RequestedOrientation = DeviceHelper.IsPhoneIdiom ? ScreenOrientation.Portrait : ScreenOrientation.Landscape;
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_initializing_call);
            _externalAppInteractorService = Mvx.IoCProvider.Resolve<IExternalAppInteractorService>();

            SetUserInterface();

        }

        protected override async void OnViewModelSet()
        {
            
            if (ActivityWasDestroyed)
            {
                return;
            }

            try
            {
                // Waits 100 ms before ProcessCall; an exception from either step goes to the
                // failure dialog instead of escaping this async void method, where no caller could
                // catch it.
                await Task.Delay(100);
                await ViewModel.ProcessCall();
                
            }
            catch (Exception e)
            {
                InitializationFailedNotification(e.Message);
            }
        }

        private void InitializationFailedNotification(string errorMessage)
        {
            var dialog = new Dialog(this);

            var dialogTitle = Resources.GetString(Resource.String.failed_to_initialize_social_call_title);
            var dialogDescription = GetString(Resource.String.failed_to_initialize_social_call_description) +
                                    "\n \n The error message is - " + errorMessage;

            dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            dialog.SetContentView(Resource.Layout.popup_with_title_description_and_close);

            var txtView_InitFailedTitle = (TextView)dialog.FindViewById(Resource.Id.txtView_Title);
            // Not cancelable, so the dialog is left only through Close, which dismisses it, closes
            // the view model and finishes the activity.
            dialog.SetCancelable(false);

            txtView_InitFailedTitle.Text = dialogTitle;

            var txtView_InitFailedDescription = (TextView)dialog.FindViewById(Resource.Id.txtView_Description);
            txtView_InitFailedDescription.Text = dialogDescription;
            var buttonClose = (Button)dialog.FindViewById(Resource.Id.btn_Close);

            buttonClose.Click += delegate
            {
                dialog.Dismiss();
                ViewModel.Close();
                Finish();
            };

            RunOnUiThread(() => dialog.Show());
        }

        private void SetUserInterface()
        {
            var materialButton = FindViewById<MaterialButton>(Resource.Id.btn_openSpectrumFieldviewApp);
            // Passes the activity, its view model and the view model's TargetId to the
            // external-app service.
            materialButton.Click += delegate
            {
                _externalAppInteractorService.OpenFieldviewStoreDashboard(this, ViewModel, ViewModel.TargetId);
            };
        }
        
        public override void OnBackPressed()
        {
            // Back does nothing until the view model reports it is initialized; after that it
            // closes the view model and finishes, like the dialog's Close button.
            if (!ViewModel.IsInitialized)
            {
                return;
            }

            ViewModel.Close();
            Finish();
        }
    }
}
