/*
 * Shows the coaching topic picker from its layout, locked to portrait on phones and to landscape
 * elsewhere. NoHistory drops the activity from the back stack once the user leaves it, so back
 * does not return to it.
 */
using Android.App;
using Android.Content.PM;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Coaching.CoachingInstance;

namespace Zenvinex.Mobile.Fusion.Android.Views.Coaching
{
  [Activity(NoHistory = true, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
  public class CoachingTopicPickerView : BaseActivity
  {
    public CoachingTopicPickerViewModel ParentViewModel => (CoachingTopicPickerViewModel)ViewModel;

    protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);

      RequestedOrientation = DeviceHelper.IsPhoneIdiom ? ScreenOrientation.Portrait : ScreenOrientation.Landscape;

      SetContentView(Resource.Layout.CoachingTopicPickerView);
    }
  }
}
