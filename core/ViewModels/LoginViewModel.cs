/*
 * Holds the typed credentials for the sign-in screen and passes them, with the local store and web
 * API client, to SessionSignIn. It then chooses the next screen from what the store holds.
 * IsUserSession and ShowNextScreen only read the store. SetDeviceInfo writes the device
 * description under the store's DeviceFile.
 */
using System.Threading.Tasks;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Common;
using Zenvinex.Mobile.Fusion.Core.Services.Authentication;
using Zenvinex.Mobile.Fusion.Core.Services.Config;
using Zenvinex.Mobile.Fusion.Core.Services.FusionWebApi;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;
using Zenvinex.Mobile.Fusion.Core.ViewModels.DashboardContainer;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels
{
    /// <summary>Signs the user in with the web API and keeps the session in the app's folder.</summary>
    public class LoginViewModel : MvxViewModel
    {
        private readonly LocalStore _store;
        private readonly FusionWebApiClient _webApi;
        private readonly IMvxNavigationService _navigation;
        private string _userName;
        private string _password;

        public LoginViewModel(LocalStore store, FusionWebApiClient webApi, IMvxNavigationService navigation)
        {
            _store = store;
            _webApi = webApi;
            _navigation = navigation;
        }

        /// <summary>
        /// The key is read from AppSettings on each access; this class does not keep it.
        /// </summary>
        public string AppCenterKey => AppSettings.AppCenterKey;

        public string UserName
        {
            get => _userName;
            set => SetProperty(ref _userName, value);
        }

        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }

        public void SetDeviceInfo(ApplicationInfo applicationInfo)
        {
            _store.Write(LocalStore.DeviceFile, applicationInfo);
        }

        /// <summary>Whether a signed-in session is kept in the app's folder.</summary>
        public bool IsUserSession()
        {
            // A missing session file, a null session and an empty or null token all count as no
            // session.
            return !string.IsNullOrEmpty(_store.Read<UserSession>(LocalStore.SessionFile)?.Token);
        }

        public async Task<AuthenticationResponseCode> DoAuthenticateUser()
        {
            // Whatever values UserName and Password hold at this moment are sent.
            var code = await SessionSignIn.SignIn(_store, _webApi, UserName, Password);
            // Password is cleared only on SUCCESS. Any other code leaves both fields as typed and
            // is returned to the caller unchanged.
            if (code == AuthenticationResponseCode.SUCCESS)
                Password = null;
            return code;
        }

        /// <summary>The dashboard when a synced data set is in the app's folder, else the first sync.</summary>
        public void ShowNextScreen()
        {
            // Only the data set file's presence decides the next screen; its content is not read.
            if (_store.Exists(LocalStore.DataSetFile))
                _navigation.Navigate<DashboardContentHolderViewModel>();
            else
                _navigation.Navigate<FirstTimeLoginViewModel>();
        }
    }
}
