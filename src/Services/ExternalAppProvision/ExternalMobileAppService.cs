/*
 * Checks whether another app is installed and launches it by package name. The top activity is
 * resolved from the MvvmCross IoC container on every call.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using AndroidX.Core.Content;
using Zenvinex.Mobile.Fusion.Android.Utilities;
using Zenvinex.Mobile.Fusion.Core.Services.Dashboard;
using MvvmCross;
using MvvmCross.Platforms.Android;
using Plugin.DeviceInfo;
using Uri = Android.Net.Uri;

namespace Zenvinex.Mobile.Fusion.Android.Services.ExternalAppProvision
{
	public class ExternalMobileAppService : IExternalMobileAppService
	{
		public bool IsAppAvailable(string packageName)
		{
			try
			{
				var currentActivity = Mvx.IoCProvider!.Resolve<IMvxAndroidCurrentTopActivity>();
				var context = currentActivity.Activity;

				var packageManager = context?.PackageManager;
				// `GetLaunchIntentForPackage` returns null when the package is not installed or
				// has no launcher entry. The null-conditional chain then makes the method return
				// false.
				var intent = packageManager?.GetLaunchIntentForPackage(packageName);

				return intent?.ResolveActivity(packageManager) != null;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public void OpenApp(string packageName)
		{
			try
			{
				var currentActivity = Mvx.IoCProvider!.Resolve<IMvxAndroidCurrentTopActivity>();
				var context = currentActivity.Activity;

				// When there is no current top activity, `OpenApp` does nothing and shows no
				// message.
				if (context != null)
				{
					var packageManager = context.PackageManager;
					var intent = packageManager?.GetLaunchIntentForPackage(packageName);

					context.StartActivity(intent);
				}
			}
			catch (Exception exception)
			{
				// The toast resolves the top activity again and includes the exception message.
				Toaster.ShortToastString(Mvx.IoCProvider!.Resolve<IMvxAndroidCurrentTopActivity>().Activity, "Error opening app " + exception.Message);
			}
		}	
	}
}
