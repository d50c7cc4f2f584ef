/*
 * Shows a waiting screen while the initialization view model works. The layout is inflated, the
 * orientation is fixed by device size, and a progress dialog is shown or hidden through a binding
 * from its Visible property to the view model's IsBusy.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Zenvinex.Mobile.Fusion.Android.Views.Dialogs;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.Initialization;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;

namespace Zenvinex.Mobile.Fusion.Android.Views.Assessments.Instance
{
    /// <summary>
    /// NoHistory keeps this activity off the back stack once the user leaves it, and rotation or
    /// size changes are handled in place instead of recreating it.
    /// </summary>
    [Activity(NoHistory = true, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class AssessmentActivityInitializationView : BaseActivity
    {
        private GenericProgressDialog _assessmentProgressDialog;

        public AssessmentActivityInitializationViewModel ParentViewModel
        {
            get => (AssessmentActivityInitializationViewModel)ViewModel;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            RequestedOrientation = DeviceHelper.IsPhoneIdiom ? ScreenOrientation.Portrait : ScreenOrientation.Landscape;

            SetContentView(Resource.Layout.view_assessment_viewpager);

            BindProgressDialog();
        }

        private void BindProgressDialog()
        {
            _assessmentProgressDialog = new GenericProgressDialog(this, "Setting things up , one moment...");

            var set = this.CreateBindingSet<AssessmentActivityInitializationView, AssessmentActivityInitializationViewModel> ();
            // Every later IsBusy change toggles the dialog, but only after Apply runs.
            set.Bind(_assessmentProgressDialog)
                .For(d => d.Visible)
                .To(vm => vm.IsBusy);
            set.Apply();
        }

    }
}
