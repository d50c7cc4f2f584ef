namespace Zenvinex.Mobile.Fusion.Core.DataCapture.Content.Prompts
{
    /// <summary>Where prompts are shown: for the call's target.</summary>
    public enum PromptLevel
    {
        Call
    }
}
