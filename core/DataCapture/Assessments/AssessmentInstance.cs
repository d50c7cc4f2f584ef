using System.Collections.Generic;

namespace Zenvinex.Mobile.Fusion.Core.DataCapture.Assessments
{
    /// <summary>An assessment activity the user works through; kept in the app's folder until it is uploaded.</summary>
    public class AssessmentInstance
    {
        public int AssessmentId { get; set; }
        public string PersonName { get; set; }
        public string Title { get; set; }
        public bool IsAssessorAssessmentActivity { get; set; }
        public AssessmentStatus.PersonalAssessmentStatus AssessmentStatus { get; set; }
        public List<AssessmentActivityHeader> Objectives { get; set; } = new List<AssessmentActivityHeader>();
        public List<AssessmentCheckpoint> Checkpoints { get; set; } = new List<AssessmentCheckpoint>();
        public string Outcome { get; set; }
        public string WrapUpComment { get; set; }
        public string AbandonComment { get; set; }
    }

    /// <summary>An objective as observed in the activity.</summary>
    public class AssessmentActivityHeader
    {
        public string Title { get; set; }
        public string Category { get; set; }
        public bool IsRestricted { get; set; }
        public string Observation { get; set; }
        public string Comment { get; set; }
        /// <summary>The growth-map score picked, 1 to 4.</summary>
        public int? Score { get; set; }
    }

    public class AssessmentCheckpoint
    {
        public string Title { get; set; }
        public string Detail { get; set; }
        /// <summary>How it was made: Manual, Option or QR; an Option checkpoint is edited by picking another option.</summary>
        public string Source { get; set; }
        public bool IsChecked { get; set; }
    }
}
