// Stand-in for Android's Android.OS.Build: the host plays an Android 14 (API 34) device.
namespace Android.OS
{
    public enum BuildVersionCodes
    {
        N = 24,
        Q = 29,
        Tiramisu = 33,
        UpsideDownCake = 34
    }

    public static partial class Build
    {
        public static partial class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.UpsideDownCake;
        }
    }
}
