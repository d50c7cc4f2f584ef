namespace Zenvinex.Mobile.Fusion.Core.Services.RelatedRecordsService
{
    /// <summary>The related-record types: the titles of the holder's type menu and the template types.</summary>
    public class RelatedRecordsService
    {
        public const string NOTE = "Notes";
        public const string OBJECTIVE = "Objectives";
        public const string CONTACT = "Contacts";

        /// <summary>The template and stored type of a menu title.</summary>
        public static string TypeOf(string title) => title == NOTE ? "Note" : title == OBJECTIVE ? "Objective" : "Contact";
    }
}
