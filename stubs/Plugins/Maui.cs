// Stand-in for the Microsoft.Maui.Essentials members the app uses: the current activity and main thread of the Android host, and a location fix.
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Host;

namespace Microsoft.Maui.ApplicationModel
{
	public static partial class Platform
	{
		public static Activity CurrentActivity => AndroidHost.Current?.TopActivity;
	}

	public static partial class MainThread
	{
		public static bool IsMainThread => AndroidHost.Current.IsMainThread;

		/// <summary>Runs at once on the UI thread, else is queued to it.</summary>
		public static void BeginInvokeOnMainThread(Action action)
		{
			if (IsMainThread)
				action();
			else
				AndroidHost.Current.Post(action);
		}

		public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func)
		{
			var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
			BeginInvokeOnMainThread(() =>
			{
				try
				{
					tcs.SetResult(func());
				}
				catch (Exception e)
				{
					tcs.SetException(e);
				}
			});
			return tcs.Task;
		}
	}
}

namespace Microsoft.Maui.Devices.Sensors
{
	public partial class Location
	{
		public double Latitude { get; set; }
		public double Longitude { get; set; }
		/// <summary>In metres.</summary>
		public double? Accuracy { get; set; }
		public DateTimeOffset Timestamp { get; set; }
	}
}
