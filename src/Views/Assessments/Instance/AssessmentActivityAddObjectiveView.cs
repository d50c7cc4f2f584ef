/*
 * Shows the add-objective screen, in portrait on phones and landscape otherwise, before setting
 * its layout. NoHistory keeps the activity off the back stack once the user leaves it.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Zenvinex.Mobile.Fusion.Android.Adapters;
using Zenvinex.Mobile.Fusion.Android.Utilities;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance;
using MvvmCross.Platforms.Android.Binding.Views;

namespace Zenvinex.Mobile.Fusion.Android.Views.Assessments.Instance
{
    [Activity(NoHistory = true,ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class AssessmentActivityAddObjectiveView : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RequestedOrientation = DeviceHelper.IsPhoneIdiom ? ScreenOrientation.Portrait : ScreenOrientation.Landscape;
            SetContentView(Resource.Layout.v3_assessment_activity_add_objective); 

        }
        /// <summary>
        /// The cast throws if the bound view model is of another type and yields null when there is
        /// none.
        /// </summary>
        public AssessmentActivityAddObjectiveViewModel ParentViewModel => (AssessmentActivityAddObjectiveViewModel)ViewModel;
    }
}
