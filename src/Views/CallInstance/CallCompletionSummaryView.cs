/*
 * Shows the summary screen at the end of a call as a bound list. Each row gets a layout chosen by
 * its row view model's type, and a progress dialog is shown while the view model reports busy.
 * OnCreate fixes the orientation, sets the layout, binds the dialog and then attaches the adapter.
 * The back button is ignored, so the screen can only be left through whatever the view model
 * offers.
 */
using System;
using System.Net.Http;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Runtime;

using Zenvinex.Mobile.Fusion.Android.Adapters;
using Zenvinex.Mobile.Fusion.Android.Views.Dialogs;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallSummary.Templates;

using MvvmCross.Binding.BindingContext;

using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.ViewModels;


namespace Zenvinex.Mobile.Fusion.Android.Views.CallInstance
{
  [Activity(ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize)]
  public class CallCompletionSummaryView : BaseActivity
  {
    CallSummaryProgressDialog _callSummaryProgressDialog;

    protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);

      // Phones are locked to portrait and other devices to landscape. The ConfigurationChanges
      // attribute keeps rotation and size changes from recreating the activity.
      RequestedOrientation = DeviceHelper.IsPhoneIdiom ? ScreenOrientation.Portrait : ScreenOrientation.Landscape;

      SetContentView(Resource.Layout.CallCompletionSummaryView);

      BindProgressDialog();

      var list = FindViewById<MvxListView>(Resource.Id.summary_list_view);
      // The adapter is attached only when the layout holds the list. Each key maps a row view
      // model type to the item layout used for that row.
      if (list != null)
        list.Adapter = CallSummaryAdapter.Create(this, (IMvxAndroidBindingContext)BindingContext,
          new System.Collections.Generic.Dictionary<Type, int>
          {
            {typeof(CallSummarySectionHeadingViewModel), Resource.Layout.CallSummarySectionHeadingListItemView},
            {typeof(CallSummaryTargetViewModel), Resource.Layout.CallSummaryTargetListItemView},
            {typeof(CallSummaryResultViewModel), Resource.Layout.CallSummaryResultListItemView},
            {typeof(CallSummaryAttributeResultViewModel), Resource.Layout.CallSummaryAttributeResultListItemView},
            {typeof(AttributeResultLegendViewModel), Resource.Layout.CallSummaryLegendListItemView},
          });
    }

    private void BindProgressDialog()
    {
      _callSummaryProgressDialog = new CallSummaryProgressDialog(this, "Loading call summary", "one moment...");

      var set = this.CreateBindingSet<CallCompletionSummaryView, CallCompletionSummaryViewModel>();
      // The dialog's Visible follows IsBusy, so it opens and closes as the view model starts and
      // finishes loading.
      set.Bind(_callSummaryProgressDialog).For(d => d.Visible).To(vm => vm.IsBusy);

      set.Apply();
    }

    public override void OnBackPressed()
    {
      //prevent back button from working.
      return;
    }

  }
}
