/*
 * Empty subclasses of AssessmentOverviewRow. Each shares the base row's Title, Value and Command,
 * and exists only so the view can choose a template by row type.
 */
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentOverview.Templates;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance.AssessmentInstanceOverview.Templates
{
    public class AssessmentInstanceOverviewPracticalRollUpViewModel : AssessmentOverviewRow { }
    public class AssessmentOverviewInstanceBehaviourRollUpViewModel : AssessmentOverviewRow { }
    public class AssessmentOverviewInstanceOverallAverageRollUpViewModel : AssessmentOverviewRow { }
    /// <summary>The row whose button (Command) asks to abandon the activity.</summary>
    public class AssessmentOverviewAbandonControlViewModel : AssessmentOverviewRow { }
}
