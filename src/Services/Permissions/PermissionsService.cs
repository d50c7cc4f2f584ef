/*
 * Asks for ACCESS_MEDIA_LOCATION on Android Q and later when the top activity does not hold it
 * yet, without waiting for the user's answer.
 */
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Android.Content.PM;
using Android.OS;
using Zenvinex.Mobile.Fusion.Core.Services.Permissions;
using MvvmCross;
using MvvmCross.Platforms.Android;
using System.Collections.Generic;


namespace Zenvinex.Mobile.Fusion.Android.Services.Permissions
{
    public class PermissionsService : IPermissionsService
    {
        #region Check For Required Permissions
        public void EnsureAccessMediaLocationPermission()
        {
            // The permission was added in API 29 (Q), so older versions skip the check.
            if (Build.VERSION.SdkInt < BuildVersionCodes.Q) return;

            var topActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();

            if (ContextCompat.CheckSelfPermission(topActivity.Activity, "android.permission.ACCESS_MEDIA_LOCATION") != Permission.Granted)
            {
                var permissions = new List<string> { "android.permission.ACCESS_MEDIA_LOCATION" };
                // Request code 1 is what the activity receives back together with the result.
                topActivity.Activity.RequestPermissions(permissions.ToArray(), 1);
            }
        }
        #endregion

    }
}
