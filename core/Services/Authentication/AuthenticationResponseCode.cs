namespace Zenvinex.Mobile.Fusion.Core.Services.Authentication
{
    /// <summary>Outcome of a sign-in; the web API names its refusals with these names.</summary>
    public enum AuthenticationResponseCode
    {
        SUCCESS,
        MISSING_CREDENTIALS,
        INVALID_CREDENTIALS,
        CONNECTION_ERROR,
        SERVER_ERROR
    }
}
