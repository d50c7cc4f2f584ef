// Stand-in for Android's Android.Content.PM basics: the package manager object, permission results and the activity attribute enums.
using System;

namespace Android.Content.PM
{
    public partial class PackageManager : Java.Lang.Object
    {
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1
    }
}
