// Stand-in for Plugin.CurrentActivity: the current activity is the Android host's top activity.
using Android.App;
using Android.Host;

namespace Plugin.CurrentActivity
{
	public static partial class CrossCurrentActivity
	{
		public static CurrentActivityImplementation Current { get; } = new CurrentActivityImplementation();
	}

	public partial class CurrentActivityImplementation
	{
		public Activity Activity => AndroidHost.Current?.TopActivity;
	}
}
