namespace Zenvinex.Mobile.Fusion.Core.DataCapture.Assessments
{
    /// <summary>Where a person stands in an assessment; written by name in the data set.</summary>
    public class AssessmentStatus
    {
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public enum PersonalAssessmentStatus
        {
            InProgress,
            /// <summary>The last activity's outcome asks for a re-assessment: a new activity cannot set an outcome.</summary>
            ReAssessmentRequired,
            Competent,
            Abandoned
        }
    }
}
