using System.Threading.Tasks;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Common;
using Zenvinex.Mobile.Fusion.Core.Services.FusionWebApi;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;

namespace Zenvinex.Mobile.Fusion.Core.Services.Authentication
{
    public static class SessionSignIn
    {
        /// <summary>
        /// Signs the user in with the web API for this device and, on success, keeps the session it returns in
        /// the app's folder.
        /// </summary>
        public static async Task<AuthenticationResponseCode> SignIn(LocalStore store, FusionWebApiClient webApi, string userName, string password)
        {
            if (string.IsNullOrWhiteSpace(userName) || string.IsNullOrEmpty(password))
                return AuthenticationResponseCode.MISSING_CREDENTIALS;

            var deviceId = store.Read<ApplicationInfo>(LocalStore.DeviceFile)?.DeviceIdentifier;
            var (code, session) = await webApi.Authenticate(userName.Trim(), password, deviceId);
            if (code == AuthenticationResponseCode.SUCCESS)
                store.Write(LocalStore.SessionFile, session);
            return code;
        }
    }
}
