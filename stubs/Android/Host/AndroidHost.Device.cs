// Stand-in for the Android device's state the app reads: network, installed apps, the UI thread test, location fixes and finger strokes on a signature pad.
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Android.Views;

namespace Android.Host
{
	public partial class AndroidHost
	{
		/// <summary>Whether the device is online (`network on|off`); online by default.</summary>
		public bool IsNetworkConnected { get; set; } = true;

		/// <summary>Raised with the new state when the driver turns the network on or off.</summary>
		public static event Action<bool> NetworkChanged;

		/// <summary>Whether the caller runs on the host's UI thread.</summary>
		public bool IsMainThread => IsUiThread;

		/// <summary>A fresh fix at the driver's location (10 m accuracy), or null while none is set.</summary>
		public Locations.Location CurrentLocationFix()
		{
			if (Location == null)
				return null;
			return new Locations.Location("fused")
			{
				Latitude = Location.Value.Latitude,
				Longitude = Location.Value.Longitude,
				Accuracy = 10,
				Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
			};
		}

		/// <summary>
		/// The device commands of this file: `install NAME` / `uninstall NAME` (an app by package name, or a handler
		/// of a URI scheme or MIME type, e.g. `install stayinfronttouch`, `install application/pdf`), `network on|off`,
		/// and `sign [X Y X Y ...]` (draws a stroke, by default a diagonal, on the signature pad of the top window).
		/// Returns null for any other verb.
		/// </summary>
		internal string DeviceCommand(string verb, string argument)
		{
			switch (verb)
			{
				case "install":
					InstalledPackages.Add(argument);
					return "";
				case "uninstall":
					InstalledPackages.Remove(argument);
					return "";
				case "network":
					IsNetworkConnected = argument != "off";
					NetworkChanged?.Invoke(IsNetworkConnected);
					return "";
				case "sign":
					return Sign(argument);
				default:
					return null;
			}
		}
	
		private string Sign(string argument)
		{
			var surface = TopWindowContent == null ? null : FindVisible<ISignatureSurface>(TopWindowContent);
			if (surface == null)
				return "error: no signature pad on screen";
			var numbers = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries)
				.Select(n => float.TryParse(n, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : float.NaN).ToArray();
			if (numbers.Length == 0)
				numbers = new float[] { 20, 20, 180, 80 };
			if (numbers.Length < 4 || numbers.Length % 2 != 0 || numbers.Any(float.IsNaN))
				return "error: sign X Y X Y ...";
			surface.AddStroke(Enumerable.Range(0, numbers.Length / 2).Select(i => new PointF(numbers[2 * i], numbers[2 * i + 1])).ToArray());
			return "";
		}
	}

	/// <summary>A view the user draws on with a finger (the signature pad).</summary>
	public partial interface ISignatureSurface
	{
		void AddStroke(PointF[] points);
	}
}
