/*
 * A full-screen activity showing an expanded picture from its layout, where back is routed to the
 * view model's Close instead of the default finish.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance;

using MvvmCross.Platforms.Android.Views;


namespace Zenvinex.Mobile.Fusion.Android.Views.CallInstance
{
  [Activity(ConfigurationChanges =global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize)]
  public class ExpandedPictureView : MvxActivity
  {
    public ExpandedPictureViewModel ParentViewModel => (ExpandedPictureViewModel)ViewModel;

    protected override void OnCreate(global::Android.OS.Bundle bundle)
    {
      base.OnCreate(bundle);

      SetContentView(Resource.Layout.ExpandedPictureView);
    }

    /// <summary>
    /// Base is not called, so closing goes only through the view model.
    /// </summary>
    public override void OnBackPressed()
    {
      ParentViewModel.Close();
    }

    
  }
}
