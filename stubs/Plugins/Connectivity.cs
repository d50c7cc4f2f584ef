// Stand-in for Plugin.Connectivity: whether the host device is online (`network on|off`).
using Android.Host;

namespace Plugin.Connectivity
{
	public static partial class CrossConnectivity
	{
		public static ConnectivityImplementation Current { get; } = new ConnectivityImplementation();
	}

	public partial class ConnectivityImplementation
	{
		public bool IsConnected => AndroidHost.Current?.IsNetworkConnected ?? true;
	}
}
