using System.Collections.Generic;

namespace Zenvinex.Mobile.Fusion.Core.DataCapture.Assessments
{
    /// <summary>A person's assessment in the user's data set, listed on the landing page under its section and group.</summary>
    public class PersonalAssessment
    {
        public int Id { get; set; }
        /// <summary>The landing page's heading and sub-heading the assessment is listed under.</summary>
        public string Section { get; set; }
        public string Group { get; set; }
        public string PersonName { get; set; }
        public string Title { get; set; }
        /// <summary>The user assesses someone else (benchmarks, assessor outcome) rather than themselves (actions).</summary>
        public bool IsAssessorAssessmentActivity { get; set; }
        public AssessmentStatus.PersonalAssessmentStatus AssessmentStatus { get; set; }
        public List<AssessmentObjective> Objectives { get; set; } = new List<AssessmentObjective>();
        /// <summary>Objectives an activity may add.</summary>
        public List<AssessmentObjective> OptionalObjectives { get; set; } = new List<AssessmentObjective>();
        public List<PreviousOutcome> PreviousOutcomes { get; set; } = new List<PreviousOutcome>();
        public List<string> Benchmarks { get; set; } = new List<string>();
        public List<string> Actions { get; set; } = new List<string>();
        /// <summary>The checkpoints offered by the predefined-option creator.</summary>
        public List<string> CheckpointOptions { get; set; } = new List<string>();
    }

    public class AssessmentObjective
    {
        public string Title { get; set; }
        /// <summary>"Practical" or "Behaviour": the roll-up the objective's scores go into.</summary>
        public string Category { get; set; }
        /// <summary>Planned for the next activity.</summary>
        public bool Planned { get; set; }
        /// <summary>Observed by someone else: the activity shows it read-only.</summary>
        public bool IsRestricted { get; set; }
        public List<AssessmentControl> Controls { get; set; } = new List<AssessmentControl>();
    }

    /// <summary>A scored part of an objective, with the last growth-map score (1 to 4), if any.</summary>
    public class AssessmentControl
    {
        public string Title { get; set; }
        public int? Score { get; set; }
    }

    public class PreviousOutcome
    {
        public string Date { get; set; }
        public string Outcome { get; set; }
    }

    /// <summary>A coaching item in the user's data set, listed on the landing page beside the assessments.</summary>
    public class CoachingItem
    {
        public int Id { get; set; }
        public string Section { get; set; }
        public string Group { get; set; }
        public string PersonName { get; set; }
        public string Topic { get; set; }
        /// <summary>The topics the topic picker offers.</summary>
        public List<string> Topics { get; set; } = new List<string>();
        /// <summary>When the coaching session is planned, if it is.</summary>
        public System.DateTime? PlannedSession { get; set; }
    }
}
