using Android.App;
using Android.Content;
using Android.OS;
using Android.Webkit;
using AndroidX.Core.Content;
using Zenvinex.Mobile.Fusion.Core.Services.NativeFileReader;
using Zenvinex.Mobile.Fusion.Android.Utilities;
using Java.IO;
using Plugin.CurrentActivity;
using FileProvider = AndroidX.Core.Content.FileProvider;
using Uri = Android.Net.Uri;

namespace Zenvinex.Mobile.Fusion.Android.Services.FileReader
{
	public class NativeFileReaderService : INativeFileReaderService
	{
		public void OpenPDFFile(string filePath, string fileProvider)
		{
			var context = CrossCurrentActivity.Current.Activity;

			if (Build.VERSION.SdkInt < BuildVersionCodes.N)
			{
				var uri = Uri.Parse("file:///" + filePath);
			
				var mime = "application/pdf";
				var intentOpenFile = new Intent(Intent.ActionView);
				intentOpenFile.SetDataAndType(uri, mime);
				intentOpenFile.SetFlags(ActivityFlags.NewTask);

				if (intentOpenFile.ResolveActivity(context.PackageManager) != null)
				{
					// Starting from the application context rather than an activity requires the
					// `NewTask` flag set above.
					Application.Context.StartActivity(intentOpenFile);
				}
				else
				{
					Toaster.LongToastString(context, "Unable to open the report , is a PDF viewer app installed on this device?");
				}
			
				return;
			}

			var file = new File(filePath);

			// `fileProvider` must match a provider authority declared in the app manifest.
			// `GetUriForFile` throws when the file lies outside that provider's configured paths.
			var uriFile = FileProvider.GetUriForFile(context, fileProvider, file);

			const string type = "application/pdf";

			var intentOpenPdf = new Intent();

			// AddFlags keeps NewTask beside GrantReadUriPermission.
			intentOpenPdf.SetFlags(ActivityFlags.NewTask);
			intentOpenPdf.AddFlags(ActivityFlags.GrantReadUriPermission);

			// ReSharper disable once PossibleNullReferenceException
			intentOpenPdf.SetAction(Intent.ActionView);
			intentOpenPdf.SetDataAndType(uriFile, type);

			if (intentOpenPdf.ResolveActivity(context.PackageManager) != null)
			{
				context.StartActivity(intentOpenPdf);
			}
			else
			{
				Toaster.LongToastString(context,  "Unable to open the report , is a PDF viewer app installed on this device?");
			}
		}
	}
}
