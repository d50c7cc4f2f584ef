// Stand-in for Activity.OnSaveInstanceState: an activity that stops without finishing saves its state first, as it may be killed.
using Android.OS;

namespace Android.App
{
    public partial class Activity
    {
        protected virtual void OnSaveInstanceState(Bundle outState)
        {
        }
    }
}
