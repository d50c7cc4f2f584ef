/*
 * Declares an empty abstract MvvmCross activity base that implements the permission-result
 * callback interface and leaves all members to subclasses.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Zenvinex.Mobile.Fusion.Android.Services.Permissions;
using MvvmCross.Platforms.Android.Views;

namespace Zenvinex.Mobile.Fusion.Android.Views
{
    public abstract class BaseCallInstanceActivity : MvxActivity, ActivityCompat.IOnRequestPermissionsResultCallback
    {
    }
}
