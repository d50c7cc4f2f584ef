namespace Zenvinex.Mobile.Fusion.Core.DataCapture.Common
{
    /// <summary>Whether a processing step succeeded, and if not, the message telling the user why.</summary>
    public class ProcessResult
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
    }
}
