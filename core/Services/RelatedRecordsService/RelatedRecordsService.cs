namespace Zenvinex.Mobile.Fusion.Core.Services.RelatedRecordsService
{
    /// <summary>The related-record types: the titles of the holder's type menu and the template types.</summary>
    public class RelatedRecordsService
    {
        public const string NOTE = "Notes";
        public const string OBJECTIVE = "Objectives";
        public const string CONTACT = "Contacts";

        /// <summary>The state of the target's objectives when a call is saved.</summary>
        public enum RelatedRecordUpdateState
        {
            /// <summary>The call changed an overdue objective but left it open.</summary>
            StatusUpdateNeeded,
            /// <summary>An objective is overdue and still open, and the call did not touch it.</summary>
            NoDataUpdated,
            DataUpdated
        }

        /// <summary>The template and stored type of a menu title.</summary>
        public static string TypeOf(string title) => title == NOTE ? "Note" : title == OBJECTIVE ? "Objective" : "Contact";
    }
}
