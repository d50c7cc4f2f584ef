// Stand-in for Android's Android.Views enums the head names: gravity and the soft input modes of activities.
using System;

namespace Android.Views
{
    [Flags]
    public enum GravityFlags
    {
        Center = 0x11
    }

    [Flags]
    public enum SoftInput
    {
        StateHidden = 0x2,
        StateAlwaysHidden = 0x3,
        AdjustResize = 0x10,
        AdjustPan = 0x20,
        AdjustNothing = 0x30
    }
}
