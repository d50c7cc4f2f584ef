// Stand-in for Android's Android.OS.Environment: the shared external storage lies under the host's data folder.
using System.IO;
using Android.Host;

namespace Android.OS
{
    public static partial class Environment
    {
        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                var path = Path.Combine(AndroidHost.Current.DataDir, "external");
                Directory.CreateDirectory(path);
                return new Java.IO.File(path);
            }
        }
    }
}
