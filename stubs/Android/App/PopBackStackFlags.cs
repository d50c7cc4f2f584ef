// Stand-in for Android's PopBackStackFlags: Inclusive pops the named entry too.
namespace Android.App
{
    public enum PopBackStackFlags
    {
        Inclusive = 1
    }
}
