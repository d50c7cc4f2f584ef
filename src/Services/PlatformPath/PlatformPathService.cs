/*
 * Returns the absolute path of the current activity's app-specific external files directory.
 */
using Zenvinex.Mobile.Fusion.Core.Services.PlatformPath;
using Plugin.CurrentActivity;

namespace Zenvinex.Mobile.Fusion.Android.Services.PlatformPath
{
    public class PlatformPathService : IPlatformPathService
    {
        public string GetPlatformExternalPath()
        {
            // Passing null selects the directory's root rather than a typed subfolder.
            return CrossCurrentActivity.Current.Activity.GetExternalFilesDir(null).AbsolutePath;
        }
    }
}
