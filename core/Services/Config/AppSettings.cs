using System;

namespace Zenvinex.Mobile.Fusion.Core.Services.Config
{
    /// <summary>The app's settings.</summary>
    public static class AppSettings
    {
        public const string DefaultApiUrl = "http://127.0.0.1:5080";

        /// <summary>The AppCenter app secret; empty, so this build reports to no AppCenter app.</summary>
        public const string AppCenterKey = "";

        /// <summary>Base URL of the Fusion web API; the environment variable FUSION_API_URL overrides the default.</summary>
        public static string ApiUrl
        {
            get
            {
                var url = Environment.GetEnvironmentVariable("FUSION_API_URL");
                return string.IsNullOrWhiteSpace(url) ? DefaultApiUrl : url.Trim();
            }
        }
    }
}
