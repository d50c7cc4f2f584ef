// Stand-in for Android's soft keyboard service: InputMethodManager from Context.GetSystemService, with the focus and window token it takes; no keyboard is shown, so hiding it does nothing.
using Android.Views.InputMethods;

namespace Android.Views.InputMethods
{
    public partial class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => false;
    }

    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2
    }
}

namespace Android.OS
{
    public partial interface IBinder
    {
    }
}

namespace Android.Content
{
    public partial class Context
    {
        public const string InputMethodService = "input_method";

        public virtual object GetSystemService(string name) => name == InputMethodService ? new InputMethodManager() : null;
    }
}

namespace Android.App
{
    public partial class Activity
    {
        // Focus is not tracked (the host types into views directly), so no view has it.
        public Android.Views.View CurrentFocus => null;
    }
}

namespace Android.Views
{
    public partial class View
    {
        public Android.OS.IBinder WindowToken => null;
    }
}
