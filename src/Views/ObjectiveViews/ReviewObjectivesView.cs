/*
 * Shows an objectives review screen as an MvvmCross activity. It inflates a layout that holds a
 * RecyclerView and adds a divider between its rows. It then locks orientation to landscape on
 * tablets and portrait on phones. Back presses are swallowed, so the screen stays open until the
 * view model navigates away.
 */
using MvvmCross.Platforms.Android.Views;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Content.Res;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordsObjectives;
using Zenvinex.Mobile.Fusion.Core.Utils;
using MvvmCross.ViewModels;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using AndroidX.Core.Content;

namespace Zenvinex.Mobile.Fusion.Android.Views.ObjectiveViews
{
    [Activity(ConfigurationChanges = global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.Orientation, WindowSoftInputMode = SoftInput.AdjustPan)]
    public class ReviewObjectivesView : MvxActivity
    {
        /// <summary>
        /// The cast runs on every read, so it throws InvalidCastException if a view model of
        /// another type is bound to this activity.
        /// </summary>
        public new ReviewObjectivesViewModel ParentViewModel { get => (ReviewObjectivesViewModel)ViewModel; }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.page_callchecklist_activity_review);
            
            var rv = FindViewById<RecyclerView>(Resource.Id.top_report_recycler_view);
            var dividerItemDecoration = new DividerItemDecoration(this, LinearLayoutManager.Vertical);
            dividerItemDecoration.Drawable = ContextCompat.GetDrawable(this, Resource.Drawable.divider_vertical_line_for_rcv);
            // The null-conditional call skips the divider, instead of throwing, when the layout
            // has no view with this id.
            rv?.AddItemDecoration(dividerItemDecoration);
            
            // Orientation is requested after the layout is set, so the first layout pass may still
            // use the current orientation.
            SetDeviceRotation();
        }

        private void SetDeviceRotation()
        {
            RequestedOrientation = DeviceHelper.IsTabletIdiom ? ScreenOrientation.Landscape : ScreenOrientation.Portrait;
        }

        public bool Show(MvxViewModelRequest request)
        {
            return false;
        }

        
        public override void OnBackPressed()
        {
            //DON'T REMOVE THIS METHOD. USER NAVIGATES AWAY FROM VIEW IF WE DON'T CATCH BACK ACTION.
        }
    }
}
