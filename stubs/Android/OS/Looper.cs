// Stand-in for Android's Android.OS.Looper: only named as a type (location updates on the caller's looper).
namespace Android.OS
{
    public partial class Looper : Java.Lang.Object
    {
    }
}
