namespace Zenvinex.Mobile.Fusion.Core.Utils
{
    public static partial class Constants
    {
        // The call-feature drawer's titles: ActiveCallFeatureList's keys, matched by the screens.
        public const string DRIVE_FEATURE = "Google Drive";
        public const string ONEDRIVE_FEATURE = "OneDrive";
        public const string EMAIL_FEATURE = "Email";
        public const string FILES_FEATURE = "Files";
        public const string PROMPT_FEATURE = "Prompts";
        public const string RELATED_RECORD_FEATURE_NOTE = "Notes";
        public const string RELATED_RECORD_FEATURE_OBJECTIVE = "Objectives";
        public const string RELATED_RECORD_FEATURE_CONTACTS = "Contacts";
        public const string FIELDVIEW_FEATURE = "FieldView";
        public const string USER_TARGET_REPORTS = "Target Reports";
        public const string CALL_SUMMARY = "Call Summary";
        public const string CALL_FOCUS = "Focus Plan";
        /// <summary>The FileProvider authority the manifest declares, through which other apps read the app's files.</summary>
        public const string FILE_PROVIDER = "com.zenvinex.mobile.fusion.fileprovider";
    }
}
