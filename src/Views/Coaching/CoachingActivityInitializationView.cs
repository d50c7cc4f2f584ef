/*
 * Shows the coaching activity's initialization screen and keeps a progress dialog up while the
 * view model reports that it is busy. OnCreate fixes the orientation by device type, inflates the
 * layout, and then builds the dialog and binds it.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Zenvinex.Mobile.Fusion.Android.Views.Dialogs;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Coaching.CoachingInstance.Initialization;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;

namespace Zenvinex.Mobile.Fusion.Android.Views.Coaching
{
    /// <summary>
    /// NoHistory keeps the activity out of the back stack once the user leaves it. Because it
    /// handles screen size and orientation changes itself, a rotation does not recreate it, so the
    /// dialog and its binding survive.
    /// </summary>
    [Activity(NoHistory = true,  ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class CoachingActivityInitializationView :
        BaseActivity
    {
        private GenericProgressDialog _assessmentProgressDialog;

        /// <summary>
        /// Throws InvalidCastException if the activity was given a view model of another type.
        /// </summary>
        public CoachingActivityInitializationViewModel ParentViewModel
        {
            get
            {
                return (CoachingActivityInitializationViewModel)ViewModel;
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Phones are held in portrait and every other device in landscape.
            RequestedOrientation = DeviceHelper.IsPhoneIdiom ? ScreenOrientation.Portrait : ScreenOrientation.Landscape;

            SetContentView(Resource.Layout.activity_coaching_activity_initialization);

            BindProgressDialog();
        }

        private void BindProgressDialog()
        {
            _assessmentProgressDialog = new GenericProgressDialog(this, "Setting things up , one moment...");

            var bindingSet = this.CreateBindingSet<CoachingActivityInitializationView, CoachingActivityInitializationViewModel>();

            // The dialog's Visible follows IsBusy, so the dialog appears and disappears as the
            // busy state changes.
            bindingSet.Bind(_assessmentProgressDialog).For(d => d.Visible).To(vm => vm.IsBusy);

            // None of the bindings in the set take effect until Apply runs.
            bindingSet.Apply();
        }
    }
}
