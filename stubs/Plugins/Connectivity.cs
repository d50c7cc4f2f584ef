// Stand-in for Plugin.Connectivity: whether the host device is online (`network on|off`).
using Android.Host;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity
{
	public static partial class CrossConnectivity
	{
		public static ConnectivityImplementation Current { get; } = new ConnectivityImplementation();
	}

	public partial class ConnectivityImplementation
	{
		public ConnectivityImplementation() => AndroidHost.NetworkChanged += connected => ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = connected });

		/// <summary>
		/// With no current host this reports connected, where the plugin reads the device's real
		/// network state.
		/// </summary>
		public bool IsConnected => AndroidHost.Current?.IsNetworkConnected ?? true;

		public event ConnectivityChangedEventHandler ConnectivityChanged;
	}
}

namespace Plugin.Connectivity.Abstractions
{
	public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);

	public class ConnectivityChangedEventArgs : System.EventArgs
	{
		public bool IsConnected { get; set; }
	}
}
