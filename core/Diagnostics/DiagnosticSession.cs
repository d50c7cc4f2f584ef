namespace Zenvinex.Mobile.Fusion.Core.Diagnostics
{
    /// <summary>A remote diagnostic session the web API holds for the device.</summary>
    public class DiagnosticSession
    {
        public string SessionId { get; set; }
        /// <summary>The short form of the session id the user reads out to support.</summary>
        public string DisplayCode { get; set; }
    }

    /// <summary>The outcome of a diagnostic step, for the screen to show.</summary>
    public class DiagnosticResponse
    {
        public DiagnosticResponse(MessageString.DiagnosticResultCode result)
        {
            Result = result;
        }

        public MessageString.DiagnosticResultCode Result { get; }
    }

    /// <summary>A file sent to support: its name and text.</summary>
    public class DiagnosticFile
    {
        public string Name { get; set; }
        public string Content { get; set; }
    }
}
