using Android.Content;
using Android.Content.PM;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Content.ResourceLinks;

namespace Zenvinex.Mobile.Fusion.Android.Adapters
{
    /// <summary>How the app launcher starts a linked app.</summary>
    public static class AppLauncherManager
    {
        /// <summary>The launch intent of the link's app, or null when the link names no package or the app is not installed.</summary>
        public static Intent BuildIntent(ResourceLink link, PackageManager packageManager)
        {
            return string.IsNullOrEmpty(link?.PackageName) ? null : packageManager.GetLaunchIntentForPackage(link.PackageName);
        }
    }
}
