using MvvmCross.Navigation;
using Zenvinex.Mobile.Fusion.Core.Services.Assessments;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.Initialization
{
    /// <summary>Sets up the chosen assessment's activity, then moves on to its master screen.</summary>
    public class AssessmentActivityInitializationViewModel : ActivityInitializationViewModel<AssessmentActivityMasterViewModel>
    {
        public AssessmentActivityInitializationViewModel(AssessmentWork work, IMvxNavigationService navigation) : base(work.StartActivity, navigation)
        {
        }
    }
}
