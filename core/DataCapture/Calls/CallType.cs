namespace Zenvinex.Mobile.Fusion.Core.DataCapture.Calls
{
    /// <summary>The kind of a call: a quote call is saved without the objective check.</summary>
    public enum CallType
    {
        Visit,
        Quote
    }
}
