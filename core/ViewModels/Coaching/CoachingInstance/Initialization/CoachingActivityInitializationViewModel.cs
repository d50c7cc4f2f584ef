using MvvmCross.Navigation;
using Zenvinex.Mobile.Fusion.Core.Services.Assessments;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.Initialization;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.Coaching.CoachingInstance.Initialization
{
    /// <summary>Sets up the chosen coaching item's activity, then moves on to its master screen.</summary>
    public class CoachingActivityInitializationViewModel : ActivityInitializationViewModel<CoachingActivityMasterViewModel>
    {
        public CoachingActivityInitializationViewModel(CoachingWork work, IMvxNavigationService navigation) : base(work.StartActivity, navigation)
        {
        }
    }
}
