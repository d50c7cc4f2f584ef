/*
 * Android side of the dialog service: shows and dismisses a progress overlay, shows custom alert
 * dialogs, and shows toasts. Every method works on the activity that `Platform.CurrentActivity`
 * returns at the moment of the call. `ShowProgressDialog` and `DismissProgressDialog` are meant as
 * a pair on the shared `AndHUD` instance. `ShowAlertAsync` hands its answer back through a
 * `TaskCompletionSource` that the button handlers complete.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using AndroidHUD;
using Zenvinex.Mobile.Fusion.Android.Utilities;
using Zenvinex.Mobile.Fusion.Core.Services.DialogService;
using Microsoft.Maui.ApplicationModel;
using Color = Android.Graphics.Color;
using Orientation = Android.Content.Res.Orientation;

namespace Zenvinex.Mobile.Fusion.Android.Services.DialogService
{
	public class DialogService : IDialogService
	{
		public void ShowProgressDialog(string message)
		{
			var activity = Platform.CurrentActivity;

			// `MaskType.Black` puts a dark mask behind the message while the overlay is shown.
			AndHUD.Shared.Show(activity,
				message,
				-1,
				MaskType.Black);
		}

		public void DismissProgressDialog()
		{
			var activity = Platform.CurrentActivity;
			AndHUD.Shared.Dismiss(activity);
		}

		/// <summary>
		/// The returned task completes only when a button is tapped: true for OK, false for Cancel.
		/// The code never sets null. Nothing here blocks, so the caller must await the task to
		/// learn the answer.
		/// </summary>
		public Task<bool?> ShowAlertAsync(string message, string title, string OKButtonContent, string CancelButtonContent, bool requiresNegativeOption)
		{
			var tcs = new TaskCompletionSource<bool?>();

			var context = Platform.CurrentActivity;

			if (requiresNegativeOption)
			{
				var dialog = new Dialog(context);

				// A transparent window background leaves only the inflated layout's own drawing
				// visible around the dialog content.
				dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
				dialog.SetContentView(Resource.Layout.two_button_dialog_view);

				var textTitle = (TextView)dialog.FindViewById(Resource.Id.textTitle);
				textTitle.Text = title;

				// A non-cancelable dialog ignores the back button and taps outside it, so a button
				// tap is the only way the task completes.
				dialog.SetCancelable(false);
				var dialogBodyContent = (TextView)dialog.FindViewById(Resource.Id.dialogBodyContent);
				dialogBodyContent.Text = message;

				var okButton = (Button)dialog.FindViewById(Resource.Id.okButton);
				okButton.Click += (b, e) =>
				{
					// TrySetResult ignores a second tap that lands before the dismiss takes effect.
					tcs.TrySetResult(true);
					dialog.Dismiss();
				};

				var cancelButton = (Button)dialog.FindViewById(Resource.Id.cancelButton);
				cancelButton.Click += (b, e) =>
				{
					tcs.TrySetResult(false);
					dialog.Dismiss();
				};

				dialog.Show();

				return tcs.Task;
			}
			else
			{
				// The single-button layout has no cancel button, so this branch can only complete
				// the task with true.
				var dialog = new Dialog(context);

				dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
				dialog.SetContentView(Resource.Layout.single_button_dialog_view);

				var textTitle = (TextView)dialog.FindViewById(Resource.Id.textTitle);
				textTitle.Text = title;

				dialog.SetCancelable(false);
				var dialogBodyContent = (TextView)dialog.FindViewById(Resource.Id.dialogBodyContent);
				dialogBodyContent.Text = message;

				var okButton = (Button)dialog.FindViewById(Resource.Id.okButton);
				okButton.Click += (b, e) =>
				{
					tcs.TrySetResult(true);
					dialog.Dismiss();
				};

				dialog.Show();
			}

			return tcs.Task;
		}

		public void ShowShortToast(string message)
		{
			var activity = Platform.CurrentActivity;
			Toaster.ShortToastString(activity, message);
		}

		public void ShowLongToast(string message)
		{
			var activity = Platform.CurrentActivity;
			Toaster.LongToastString(activity, message);
		}	
	}
}
