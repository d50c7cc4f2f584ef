/*
 * Produces one device location as a MAUI Location. FetchLocation first takes the fused provider's
 * cached fix if it is accurate to 150 m and no more than 30 s old. Otherwise it starts location
 * updates and waits on a TaskCompletionSource. FusedLocationProviderCallback completes that source
 * with the first fix passing the same test, or with null after 10 s. ProcessLocation converts
 * either result and turns null into an empty Location.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Gms.Location;
using Android.OS;
using Zenvinex.Mobile.Fusion.Core.Services.NativeLocation;
using Microsoft.Maui.ApplicationModel;
using Plugin.CurrentActivity;

namespace Zenvinex.Mobile.Fusion.Android.Services.NativeLocation
{
    public class LocationService : ILocationService
    {
        public async Task<Microsoft.Maui.Devices.Sensors.Location> FetchLocation()
        {
            float minnimumRequiredDistanceAccuracy = 150; // In metres
            int minnimumTimeCapturedThreshold = 30; // In seconds

            var lastKnownLocation = await GetLastKnownLocationAsync(minnimumRequiredDistanceAccuracy, minnimumTimeCapturedThreshold);
            if (lastKnownLocation != null)
                return ProcessLocation(lastKnownLocation);

            var locationClientTask = MainThread.InvokeOnMainThreadAsync(() =>
                LocationServices.GetFusedLocationProviderClient(CrossCurrentActivity.Current.Activity));

            var tcs = new TaskCompletionSource<global::Android.Locations.Location>(locationClientTask);

            // An interval of 1 ms asks for fixes as often as the provider will give them, and only
            // the first passing fix is used.
            var request = new LocationRequest()
                .SetPriority(102) /* LocationRequest.PRIORITY_BALANCED_POWER_ACCURACY */
                .SetInterval(1)
                .SetFastestInterval(1);

            // The callback starts its 10 s timeout in its constructor, so the wait counts from
            // here, before updates are requested.
            var locationCallback = new FusedLocationProviderCallback(minnimumRequiredDistanceAccuracy, minnimumTimeCapturedThreshold);

            // Both the accepted fix and the timeout's null come through here. Updates are removed
            // once, and TrySetResult ignores any later call. The handler is attached before the
            // updates start, so a fix delivered at once is not lost.
            locationCallback.LocationHandler += trackedLocation =>
            {
                locationClientTask.Result.RemoveLocationUpdatesAsync(locationCallback);
                tcs.TrySetResult(trackedLocation);
            };

            await locationClientTask.Result.RequestLocationUpdatesAsync(request, locationCallback, (Looper)null);

            var trackedResult = await tcs.Task;
            return ProcessLocation(trackedResult);
        }

        /// <summary>
        /// Keeps the cached fix only if it has an accuracy within the limit and was captured within
        /// the age threshold. For example, 120 m taken 20 s ago passes, while 120 m taken 45 s ago
        /// fails.
        /// </summary>
        private async Task<global::Android.Locations.Location> GetLastKnownLocationAsync(float minnimumRequiredDistanceAccuracy, float minnimumTimeCapturedThreshold)
        {
            var locationClient = LocationServices.GetFusedLocationProviderClient(CrossCurrentActivity.Current.Activity);
            var lastKnownLocation = await locationClient.GetLastLocationAsync();

            if (lastKnownLocation == null) return null;

            // Time is milliseconds since the Unix epoch in UTC. timeDate has Kind Unspecified, but
            // DateTime comparison ignores Kind, so it is checked against UtcNow as a UTC value.
            var timeInMillis = TimeSpan.FromMilliseconds(lastKnownLocation.Time);
            var timeDate = new DateTime(1970, 1, 1) + timeInMillis;

            if (lastKnownLocation.HasAccuracy && lastKnownLocation.Accuracy <= minnimumRequiredDistanceAccuracy && (timeDate.AddSeconds(minnimumTimeCapturedThreshold)) >= DateTime.UtcNow)
            {
                return lastKnownLocation;
            }

            return null;
        }

        /// <summary>
        /// A null input yields a new Location with default coordinates instead of null, so
        /// FetchLocation returns an object on both of its paths.
        /// </summary>
        protected Microsoft.Maui.Devices.Sensors.Location ProcessLocation(global::Android.Locations.Location nativeLocation)
        {
            var location = new Microsoft.Maui.Devices.Sensors.Location();

            //if cache location is null
            if (nativeLocation == null) return location;

            location.Latitude = nativeLocation.Latitude;
            location.Longitude = nativeLocation.Longitude;
            location.Accuracy = nativeLocation.Accuracy;
            

            // Converts epoch milliseconds to a UTC DateTime; for example, a Time of 90000 is 90 s
            // after the epoch.
            var timeInMillis = TimeSpan.FromMilliseconds(nativeLocation.Time);
            var currentLocationTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc) + timeInMillis;
            // The DateTime has Kind Utc, so DateTimeOffset keeps it at offset zero.
            location.Timestamp = new DateTimeOffset(currentLocationTime);

            return location;
        }
    }

    /// <summary>
    /// Receives fused location results and reports through LocationHandler either the first fix
    /// passing the accuracy and age test or, once the timer elapses, null. _stopLocationUpdates
    /// lets whichever comes first end the handling of later results.
    /// </summary>
    public class FusedLocationProviderCallback : LocationCallback
    {
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the timeout path calls
        /// LocationHandler off the main thread.
        /// </summary>
        readonly System.Timers.Timer _locationUpdateTimeout;
        private bool _stopLocationUpdates;
        private readonly float _minnimumRequiredDistanceAccuracy;
        private readonly float _minnimumTimeCapturedThreshold;
        private readonly double _timerInterval = 10000;

        public FusedLocationProviderCallback(float minnimumRequiredDistanceAccuracy, float minnimumTimeCapturedThreshold)
        {
            _minnimumRequiredDistanceAccuracy = minnimumRequiredDistanceAccuracy;
            _minnimumTimeCapturedThreshold = minnimumTimeCapturedThreshold;
            _locationUpdateTimeout = new System.Timers.Timer()
            {
                Interval = _timerInterval,
                Enabled = true
            };

            _locationUpdateTimeout.Elapsed += _locationUpdateTimeout_Elapsed;
            _locationUpdateTimeout.Start();
        }

        #region Timeout
        /// <summary>
        /// Setting the flag first makes results arriving later be ignored. Stop is needed because
        /// the timer repeats by default.
        /// </summary>
        private void _locationUpdateTimeout_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            _stopLocationUpdates = true;
            _locationUpdateTimeout.Stop();

            LocationHandler?.Invoke(null);
        }
        #endregion

        /// <summary>
        /// Assigned by LocationService.FetchLocation; a null argument means no fix was accepted in
        /// time.
        /// </summary>
        internal Action<global::Android.Locations.Location> LocationHandler { get; set; }

        private global::Android.Locations.Location BestFallBackLocation { get; set; }

        /// <summary>
        /// The stop flag is checked only on entry, so when one batch holds two passing fixes the
        /// handler is invoked for both.
        /// </summary>
        public override void OnLocationResult(LocationResult result)
        {
            if (_stopLocationUpdates) return;

            if (result?.Locations != null && result.Locations.Any())
            {
                foreach (var location in result.Locations)
                {
                    if (location == null)
                        continue;

                    var timeInMillis = TimeSpan.FromMilliseconds(location.Time);
                    var locationTime = new DateTime(1970, 1, 1) + timeInMillis;
                    // For example, a fix taken at 12:00:00 UTC with a threshold of 30 stays
                    // acceptable until UtcNow passes 12:00:30.
                    locationTime = locationTime.AddSeconds(_minnimumTimeCapturedThreshold);

                    if (location.HasAccuracy && location.Accuracy <= _minnimumRequiredDistanceAccuracy && locationTime >= DateTime.UtcNow)
                    {
                        _stopLocationUpdates = true;
                        _locationUpdateTimeout.Stop();
                        LocationHandler?.Invoke(location);
                    }
                }
            }
        }
    }
}
