using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Common;
using Zenvinex.Mobile.Fusion.Core.Services.Authentication;
using Zenvinex.Mobile.Fusion.Core.Services.FusionWebApi;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message.Assessments;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels
{
    /// <summary>
    /// The dialog that signs the user in again when the web API refused the session; on success the new
    /// session replaces the old one and OnReauthenticatedMessage lets the screen resume.
    /// </summary>
    public class ReauthenticateViewModel : MvxViewModel
    {
        private readonly LocalStore _store;
        private readonly FusionWebApiClient _webApi;
        private readonly IMvxMessenger _messenger;
        private string _userName;
        private string _password;
        private string _errorMessage;
        private bool _dialogVisible = true;
        private bool _isBusy;

        public ReauthenticateViewModel(LocalStore store, FusionWebApiClient webApi, IMvxMessenger messenger)
        {
            _store = store;
            _webApi = webApi;
            _messenger = messenger;
            _userName = store.Read<UserSession>(LocalStore.SessionFile)?.UserName;
            ReauthenticateCommand = new MvxAsyncCommand(Reauthenticate);
            CancelCommand = new MvxCommand(() => DialogVisible = false);
        }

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

        /// <summary>Why the last try failed; null before a try and after success.</summary>
        public string ErrorMessage
        {
            get => _errorMessage;
            private set => SetProperty(ref _errorMessage, value);
        }

        /// <summary>False closes the dialog.</summary>
        public bool DialogVisible
        {
            get => _dialogVisible;
            private set => SetProperty(ref _dialogVisible, value);
        }

        /// <summary>True while the sign-in request runs; the dialog cannot be cancelled meanwhile.</summary>
        public bool IsBusy
        {
            get => _isBusy;
            private set => SetProperty(ref _isBusy, value);
        }

        public IMvxCommand ReauthenticateCommand { get; }

        public IMvxCommand CancelCommand { get; }

        /// <summary>The dialog is gone: the password is not kept.</summary>
        public void Dispose()
        {
            Password = null;
        }

        private async Task Reauthenticate()
        {
            ErrorMessage = null;
            if (string.IsNullOrWhiteSpace(UserName) || string.IsNullOrEmpty(Password))
            {
                ErrorMessage = AuthenticationResult.GetAuthenticationMessage(AuthenticationResponseCode.MISSING_CREDENTIALS).Item2;
                return;
            }

            AuthenticationResponseCode code;
            UserSession session;
            IsBusy = true;
            try
            {
                var deviceId = _store.Read<ApplicationInfo>(LocalStore.DeviceFile)?.DeviceIdentifier;
                (code, session) = await _webApi.Authenticate(UserName.Trim(), Password, deviceId);
            }
            finally
            {
                IsBusy = false;
            }

            if (code != AuthenticationResponseCode.SUCCESS)
            {
                ErrorMessage = AuthenticationResult.GetAuthenticationMessage(code).Item2;
                return;
            }
            _store.Write(LocalStore.SessionFile, session);
            Password = null;
            DialogVisible = false;
            _messenger.Publish(new OnReauthenticatedMessage(this));
        }
    }
}
