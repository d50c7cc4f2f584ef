/*
 * Shows the file list screen for its view model, with a footer back button that closes it. While
 * the activity is in the foreground it listens on the MvvmCross messenger for link messages and
 * opens each link with a view intent, or shows a toast when that fails. The token is static and so
 * is shared by every instance of this activity. OnResume subscribes and OnStop unsubscribes.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Widget;

using AndroidX.AppCompat.Widget;

using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;

using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message;

using Zenvinex.Mobile.Fusion.Android;

namespace Zenvinex.Mobile.Fusion.Android.Views.CallInstance
{
	/// <summary>
	/// Rotation and screen-size changes do not recreate the activity, so OnCreate does not run
	/// again for them.
	/// </summary>
	[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class FileListView : MvxActivity<FileListViewModel>
	{
		private AndroidX.AppCompat.Widget.Toolbar _toolbarFooter;
		private RelativeLayout _backBtn;

		/// <summary>
		/// Holds the current link subscription; null while stopped.
		/// </summary>
		private static MvxSubscriptionToken _linkMessageToken;
		private static IMvxMessenger _messenger;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.FileListView);
			SetUserInterface();
		}

		public void SetUserInterface() {

			_toolbarFooter = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbarFooter);
			_backBtn = _toolbarFooter.FindViewById<RelativeLayout>(Resource.Id.BacklayoutBtn);
			_backBtn.Visibility = global::Android.Views.ViewStates.Visible;
			_backBtn.Click += delegate {
				Finish();
				OnBackPressed();
			};
		}

		public void ManageSubscriptions()
		{
			_messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();

			// Drops the earlier subscription so repeated resumes don't stack handlers.
			if (_messenger.HasSubscriptionsFor<OpenLinkMessage>() && _linkMessageToken != null)
			{
				_messenger.Unsubscribe<OpenLinkMessage>(_linkMessageToken);
			}
			_linkMessageToken = _messenger.Subscribe<OpenLinkMessage>(OnOpenLink);
		}

		public void OnOpenLink(OpenLinkMessage openLinkMessage)
		{
			if (openLinkMessage.LinkResolvedSuccessfully)
			{
				try
				{
					// An unresolved link skips this and only shows a toast.
					var linkUri = global::Android.Net.Uri.Parse(openLinkMessage.Link);
					var viewIntent = new Intent(Intent.ActionView, linkUri);
					StartActivity(viewIntent);
				}
				catch(ActivityNotFoundException)
				{
					// Reached when no installed app handles the URI.
					var message = "Error could not open the given URL : (" + openLinkMessage.Link+")";
					Toast.MakeText(this, message, ToastLength.Long).Show();
				}
			}
			else
			{
				Toast.MakeText(this, $"Error unable to resolve URL - {openLinkMessage.Link}", ToastLength.Long).Show();
			}
		}

		protected override void OnStop()
		{
			base.OnStop();
			_messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();

			if (_messenger.HasSubscriptionsFor<OpenLinkMessage>() && _linkMessageToken != null)
			{
				_messenger.Unsubscribe<OpenLinkMessage>(_linkMessageToken);
			}
			// Cleared so the next ManageSubscriptions skips unsubscribing.
			_linkMessageToken = null;
		}

		protected override void OnResume()
		{
			base.OnResume();

			ManageSubscriptions();
		}
	}
}
