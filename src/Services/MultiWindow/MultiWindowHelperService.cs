/*
 * Reports whether the top activity, resolved through MvvmCross, is in multi-window mode, and
 * answers false when there is none.
 */
using Android.OS;
using Zenvinex.Mobile.Fusion.Core.Services.MultiWindow;
using MvvmCross;
using MvvmCross.Platforms.Android;

namespace Zenvinex.Mobile.Fusion.Android.Services.MultiWindow
{
    public class MultiWindowHelperService : IMultiWindowHelperService
    {
        public bool IsInMultiWindowMode()
        {
            var activity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            // IsInMultiWindowMode exists from API 24 (N), so older versions answer false.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
            {
                if (activity == null)
                    return false;

                return activity.IsInMultiWindowMode;
            }
            return false;
        }
    }
}
