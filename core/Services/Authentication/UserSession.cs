namespace Zenvinex.Mobile.Fusion.Core.Services.Authentication
{
    /// <summary>The session the web API issues at sign-in, kept in the app's folder.</summary>
    public class UserSession
    {
        public string UserName { get; set; }
        public string Token { get; set; }
        public string RefreshToken { get; set; }
        /// <summary>Set on the device when the web API refuses the token; a reauthentication replaces the session.</summary>
        public bool NeedsReauthentication { get; set; }
    }
}
