// Stand-in for Android's Android.Resource: the framework ids the app's libraries name.
namespace Android
{
    public partial class Resource
    {
        public partial class Id
        {
            // android.R.id.content: the root of an activity's window, which SetContentView fills.
            public const int Content = 0x01020002;
        }
    }
}
