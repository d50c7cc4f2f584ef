// Stand-in for AndroidX's AppCompatActivity and FragmentActivity: activity bases of MvvmCross's MvxActivity, with nothing of their own yet.
using Android.App;

namespace AndroidX.Fragment.App
{
    public partial class FragmentActivity : Activity
    {
    }
}

namespace AndroidX.AppCompat.App
{
    public partial class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
    }
}
