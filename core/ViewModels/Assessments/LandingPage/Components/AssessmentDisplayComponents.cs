using Zenvinex.Mobile.Fusion.Core.DataCapture.Assessments;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.LandingPage.Components
{
    public class AssessmentDisplayComponentHeadingViewModel
    {
        public string Title { get; set; }
    }

    public class AssessmentDisplayComponentSubHeadingViewModel
    {
        public string Title { get; set; }
    }

    /// <summary>An assessment row: the person and the assessment with its status; choosing it opens the person's overview.</summary>
    public class AssessmentDisplayComponentAssessmentItemViewModel
    {
        public PersonalAssessment Assessment { get; set; }
        public string Title => Assessment.PersonName;
        public string Detail => Assessment.Title + " | " + Assessment.AssessmentStatus;
    }

    /// <summary>A coaching ("httc") row: the person and the coaching topic; choosing it sets up the coaching activity.</summary>
    public class AssessmentDisplayComponentCoachingItemViewModel
    {
        public CoachingItem Coaching { get; set; }
        public string Title => Coaching.PersonName;
        public string Detail => "Coaching | " + Coaching.Topic;
    }
}
