// Stand-in for Android's Android.App.Activity: the permission request and window mode the services use.
using Android.Host;

namespace Android.App
{
	public partial class Activity
	{
		/// <summary>The host shows one full-screen window per activity.</summary>
		public bool IsInMultiWindowMode => false;

		/// <summary>Answered through OnRequestPermissionsResult, as ActivityCompat.RequestPermissions is.</summary>
		public void RequestPermissions(string[] permissions, int requestCode)
		{
			AndroidHost.Current.RequestPermissions(this, permissions, requestCode);
		}
	}
}
