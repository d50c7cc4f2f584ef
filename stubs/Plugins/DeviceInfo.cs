// Stand-in for Plugin.DeviceInfo: the host device's id (kept in its data folder), model and Android version.
using System;
using System.IO;
using Android.Host;
using Plugin.DeviceInfo.Abstractions;

namespace Plugin.DeviceInfo.Abstractions
{
	public partial interface IDeviceInfo
	{
		string Id { get; }
		string Model { get; }
		string Version { get; }
		string GenerateAppId(bool usingPhoneId = false, string prefix = null, string suffix = null);
	}
}

namespace Plugin.DeviceInfo
{
	public partial class DeviceInfoImplementation : IDeviceInfo
	{
		public string Id
		{
			get
			{
				// The id is random, made once and kept in the data folder, where the plugin reads
				// the device's own id.
				var path = Path.Combine(AndroidHost.Current.DataDir, "device_id");
				if (!File.Exists(path))
				{
					Directory.CreateDirectory(AndroidHost.Current.DataDir);
					File.WriteAllText(path, Guid.NewGuid().ToString("N").Substring(0, 16));
				}
				return File.ReadAllText(path).Trim();
			}
		}

		public string Model => AndroidHost.Current.IsTablet ? "Android host tablet" : "Android host phone";

		// API 34.
		public string Version => "14";

		public string GenerateAppId(bool usingPhoneId = false, string prefix = null, string suffix = null)
		{
			return prefix + (usingPhoneId ? Id : Guid.NewGuid().ToString()) + suffix;
		}
	}
}
