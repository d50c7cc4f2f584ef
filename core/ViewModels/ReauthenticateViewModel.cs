using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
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
            AuthenticationResponseCode code;
            IsBusy = true;
            try
            {
                code = await SessionSignIn.SignIn(_store, _webApi, UserName, Password);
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
            Password = null;
            DialogVisible = false;
            _messenger.Publish(new OnReauthenticatedMessage(this));
        }
    }
}
