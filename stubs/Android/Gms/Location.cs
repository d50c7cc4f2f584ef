// Stand-in for Google Play services' Android.Gms.Location fused location client: fixes come from the host's `location LAT LON` answer.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Host;
using Android.OS;

namespace Android.Gms.Location
{
	public static partial class LocationServices
	{
		public static FusedLocationProviderClient GetFusedLocationProviderClient(Context context)
		{
			return new FusedLocationProviderClient();
		}
	}

	public partial class FusedLocationProviderClient
	{
		private readonly Dictionary<LocationCallback, Timer> _updates = new Dictionary<LocationCallback, Timer>();

		/// <summary>The device's current fix, or null when it has none.</summary>
		public Task<Locations.Location> GetLastLocationAsync()
		{
			return Task.FromResult(AndroidHost.Current.CurrentLocationFix());
		}

		/// <summary>
		/// Hands the callback a fix on the UI thread at the request's interval (at least 100 ms) while the device has a location,
		/// until the updates are removed.
		/// </summary>
		public Task RequestLocationUpdatesAsync(LocationRequest request, LocationCallback callback, Looper looper)
		{
			var host = AndroidHost.Current;
			var period = TimeSpan.FromMilliseconds(Math.Max(100, request.Interval));
			lock (_updates)
			{
				if (_updates.ContainsKey(callback))
					return Task.CompletedTask;
				_updates[callback] = new Timer(_ =>
				{
					var fix = host.CurrentLocationFix();
					if (fix != null)
						host.Post(() => { if (IsRequested(callback)) callback.OnLocationResult(new LocationResult(fix)); });
				}, null, TimeSpan.Zero, period);
			}
			return Task.CompletedTask;
		}

		public Task RemoveLocationUpdatesAsync(LocationCallback callback)
		{
			lock (_updates)
			{
				if (_updates.Remove(callback, out var timer))
					timer.Dispose();
			}
			return Task.CompletedTask;
		}

		private bool IsRequested(LocationCallback callback)
		{
			lock (_updates)
				return _updates.ContainsKey(callback);
		}
	}

	public partial class LocationRequest
	{
		public int Priority { get; private set; } = 102;
		public long Interval { get; private set; } = 3600000;
		public long FastestInterval { get; private set; } = 600000;

		public LocationRequest SetPriority(int priority) { Priority = priority; return this; }
		public LocationRequest SetInterval(long millis) { Interval = millis; return this; }
		public LocationRequest SetFastestInterval(long millis) { FastestInterval = millis; return this; }
	}

	public partial class LocationCallback
	{
		public virtual void OnLocationResult(LocationResult result)
		{
		}
	}

	public partial class LocationResult
	{
		public LocationResult(params Locations.Location[] locations)
		{
			Locations = locations;
		}

		public IList<Locations.Location> Locations { get; }
	}
}
