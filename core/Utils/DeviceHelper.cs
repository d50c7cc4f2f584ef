using Xamarin.Essentials;

namespace Zenvinex.Mobile.Fusion.Core.Utils
{
    /// <summary>The device's idiom, as the platform reports it; readable before any sign-in.</summary>
    public static class DeviceHelper
    {
        public static bool IsPhoneIdiom => DeviceInfo.Idiom == DeviceIdiom.Phone;

        public static bool IsTabletIdiom => DeviceInfo.Idiom == DeviceIdiom.Tablet;
    }
}
