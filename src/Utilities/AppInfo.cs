/*
 * Reads device and package details. The device id, model and OS version come from the DeviceInfo
 * plugin, the version name and label come from the PackageManager, and tablet detection comes from
 * display metrics.
 */
using Android.Content;
using Plugin.DeviceInfo;
using Plugin.DeviceInfo.Abstractions;
using System;

namespace Zenvinex.Mobile.Fusion.Android.Utilities
{
    public class AppInfo
    {
        readonly IDeviceInfo _deviceInfo = new DeviceInfoImplementation();
        public string GenerateAppId()
        {
            return _deviceInfo.GenerateAppId(true, null, null);
        }

        public string GetAppId()
        {
            return _deviceInfo.Id;
        }

        public string GetModel()
        {
            return _deviceInfo.Model;
        }

        public string GetAndroidVersion()
        {
            return _deviceInfo.Version;
        }

        public string GetVersionNumber(Context context)
        {
            // Flags 0 requests no extra package data; only VersionName is read.
            return context.PackageManager
                .GetPackageInfo(context.PackageName, 0).VersionName;
        }

        public string GetApplicationName(Context context)
        {
            return context.PackageManager
                .GetPackageInfo(context.PackageName, 0).ApplicationInfo.LoadLabel(context.PackageManager);

        }

        public bool IsTabletDevice(Context context)
        {
            // Works out the screen diagonal in inches from pixels over dpi on each axis. 1200x1920
            // at 320 dpi gives 3.75 and 6, about 7.08, so false; 1600x2560 at 320 dpi gives 5 and
            // 8, about 9.43, so true.
            var metrics = context.Resources.DisplayMetrics;
            var heightInch = metrics.HeightPixels / metrics.Ydpi;
            var widthInch = metrics.WidthPixels / metrics.Xdpi;
            var diagonalInch = Math.Sqrt(widthInch * widthInch + heightInch * heightInch);

            return diagonalInch >= 8;
        }
    }
}
