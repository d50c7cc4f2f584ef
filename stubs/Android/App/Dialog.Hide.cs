// Stand-in for Android's Dialog.Hide: the window leaves the screen without being dismissed; Show brings it back.
using Android.Host;

namespace Android.App
{
    public partial class Dialog
    {
        public void Hide()
        {
            if (!IsShowing)
                return;
            IsShowing = false;
            AndroidHost.Current.DismissDialog(this);
        }
    }
}
