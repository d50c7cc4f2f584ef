// Stand-in for Xamarin.Essentials' Platform.Init: the Android host needs no set-up, the current activity comes from the host.
using Android.App;
using Android.OS;

namespace Xamarin.Essentials
{
	public static partial class Platform
	{
		public static void Init(Activity activity, Bundle bundle)
		{
		}
	}
}
