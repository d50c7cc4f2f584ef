/*
 * Hosts the basic audit progress screen as an MvvmCross activity. It reads the inherited view
 * model as BasicAuditProgressViewModel, locks orientation to portrait on phones and to landscape
 * otherwise, and inflates the BasicAuditProgressTablet layout.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Zenvinex.Mobile.Fusion.Android.Views;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordAudit;
using MvvmCross;
using MvvmCross.DroidX.RecyclerView;

namespace Zenvinex.Mobile.Fusion.Android.Resources.layout_large
{
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class BasicAuditProgressView : BaseActivity
    {
        public new BasicAuditProgressViewModel ParentViewModel => (BasicAuditProgressViewModel)this.ViewModel;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this.RequestedOrientation = DeviceHelper.IsPhoneIdiom ? ScreenOrientation.Portrait : ScreenOrientation.Landscape;
            this.SetContentView(Resource.Layout.BasicAuditProgressTablet);
        }

        /// <summary>
        /// Overrides the view-model hook with an empty body, so nothing extra runs when the view
        /// model is attached.
        /// </summary>
        protected override async void OnViewModelSet() { }
    }
}
