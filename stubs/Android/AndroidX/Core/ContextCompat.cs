// Stand-in for AndroidX.Core's ContextCompat and ActivityCompat: permission checks and requests answered by the AndroidHost.
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Host;

namespace AndroidX.Core.Content
{
    public static partial class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission) => AndroidHost.Current.CheckPermission(permission);

        // Pixels are not drawn: any drawable resource is a plain drawable.
        public static Drawable GetDrawable(Context context, int id) => new Drawable();
    }
}

namespace AndroidX.Core.App
{
    public static partial class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            AndroidHost.Current.RequestPermissions(activity, permissions, requestCode);
        }

        // True once the user has denied the permissions, so the app explains before asking again.
        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission)
        {
            return AndroidHost.Current.PermissionAnswer == false;
        }

        public partial interface IOnRequestPermissionsResultCallback
        {
            void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults);
        }
    }
}
