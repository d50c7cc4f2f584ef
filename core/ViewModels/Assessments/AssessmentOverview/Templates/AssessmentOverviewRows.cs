using System.Windows.Input;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentOverview.Templates
{
    /// <summary>A row of an overview list: its text, the value beside it (a score or a roll-up) and, for control rows, the command its button runs.</summary>
    public class AssessmentOverviewRow
    {
        public string Title { get; set; }
        public string Value { get; set; }
        public ICommand Command { get; set; }
    }

    public class AssessmentOverviewTitleViewModel : AssessmentOverviewRow { }
    public class AssessmentOverviewPreviousOutcomeViewModel : AssessmentOverviewRow { }
    public class AssessmentOverviewSectionHeadingViewModel : AssessmentOverviewRow { }
    public class AssessmentOverviewSubHeadingViewModel : AssessmentOverviewRow { }
    public class AssessmentOverviewPracticalRollUpViewModel : AssessmentOverviewRow { }
    public class AssessmentPlannedObjectiveViewModel : AssessmentOverviewRow { }
    public class AssessmentOverviewControlViewModel : AssessmentOverviewRow { }
    public class AssessmentOverviewBehaviourRollUpViewModel : AssessmentOverviewRow { }
    public class AssessmentOverviewOverallAverageRollUpViewModel : AssessmentOverviewRow { }
}
