using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentOverview.Templates;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance.AssessmentInstanceReview
{
    public class AssessmentReviewHeadingViewModel : AssessmentOverviewRow { }
    public class AssessmentReviewObjectiveItemViewModel : AssessmentOverviewRow { }
    public class AssessmentReviewWrapUpItemViewModel : AssessmentOverviewRow { }
    /// <summary>The footer: Command uploads the activity, Value tells how the last upload went.</summary>
    public class AssessmentReviewUploadControlViewModel : AssessmentOverviewRow { }
}
