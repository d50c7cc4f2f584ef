/*
 * Shows the audit summary screen with the AuditSummaryTablet layout and AuditSummaryViewModel,
 * with orientation set by device type. Pressing back leaves the app rather than going to earlier
 * screens.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using MvvmCross;
using MvvmCross.DroidX.RecyclerView;
using Zenvinex.Mobile.Fusion.Core.Services;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordAudit;

namespace Zenvinex.Mobile.Fusion.Android.Views
{
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class AuditSummaryView : BaseActivity
    {
        public new AuditSummaryViewModel ParentViewModel => (AuditSummaryViewModel)this.ViewModel;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.RequestedOrientation = DeviceHelper.IsPhoneIdiom ? ScreenOrientation.Portrait : ScreenOrientation.Landscape;
            this.SetContentView(Resource.Layout.AuditSummaryTablet);
        }

        /// <summary>
        /// The base method is not called, so back never finishes this activity. A home-category
        /// main intent in a new task sends the app to the background with this screen still on top.
        /// </summary>
        public override void OnBackPressed()
        {
            Intent startMain = new Intent(Intent.ActionMain);
            startMain.AddCategory(Intent.CategoryHome);
            startMain.SetFlags(ActivityFlags.NewTask);
            this.StartActivity(startMain);
            return;
        }
    }
}
