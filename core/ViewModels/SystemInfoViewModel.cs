using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Content;
using Zenvinex.Mobile.Fusion.Core.DataStore.Interfaces;
using Zenvinex.Mobile.Fusion.Core.Diagnostics;
using Zenvinex.Mobile.Fusion.Core.Services.FusionWebApi;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels
{
    /// <summary>
    /// The system info page: the device's facts, remote diagnostics for support (a session with the web API,
    /// unlocked by the support code support gives the user, then the transfer of the app's data), clearing
    /// the photo settings and deleting a call from the device.
    /// </summary>
    public class SystemInfoViewModel : MvxViewModel
    {
        private readonly LocalStore _store;
        private readonly FusionWebApiClient _webApi;
        private readonly IRepository _repository;
        private readonly IMvxNavigationService _navigation;
        private DiagnosticSession _session;
        private string _supportCode;
        private string _deviceId;
        private string _androidVersion;
        private string _deviceModel;
        private string _appBuild;
        private string _applicationName;

        public SystemInfoViewModel(LocalStore store, FusionWebApiClient webApi, IRepository repository, IMvxNavigationService navigation)
        {
            _store = store;
            _webApi = webApi;
            _repository = repository;
            _navigation = navigation;
        }

        public string DeviceId
        {
            get => _deviceId;
            private set => SetProperty(ref _deviceId, value);
        }

        public string AndroidVersion
        {
            get => _androidVersion;
            private set => SetProperty(ref _androidVersion, value);
        }

        public string DeviceModel
        {
            get => _deviceModel;
            private set => SetProperty(ref _deviceModel, value);
        }

        public string AppBuild
        {
            get => _appBuild;
            private set => SetProperty(ref _appBuild, value);
        }

        public string ApplicationName
        {
            get => _applicationName;
            private set => SetProperty(ref _applicationName, value);
        }

        public void SetSytemInfo(string deviceId, string androidVersion, string deviceModel, string appBuild, string applicationName)
        {
            DeviceId = deviceId;
            AndroidVersion = androidVersion;
            DeviceModel = deviceModel;
            AppBuild = appBuild;
            ApplicationName = applicationName;
        }

        /// <summary>
        /// Asks the web API for the device's diagnostic session: SessionCreated for a new one (support then
        /// has its support code), SessionExists for an open one, which needs the code. Waits for the answer.
        /// </summary>
        public DiagnosticResponse GetRemoteDiagnosticSession(string versionNumber, string appId, string androidVersion, string model, string appName)
        {
            var (code, session) = Task.Run(() => _webApi.StartDiagnosticSession(appId, versionNumber, androidVersion, model, appName)).GetAwaiter().GetResult();
            _session = session;
            _supportCode = null;
            return new DiagnosticResponse(code);
        }

        /// <summary>The session of the last request (DisplayCode is what the user reads out to support).</summary>
        public DiagnosticSession GetCurrentDiagnosticSessionInfo() => _session ?? new DiagnosticSession();

        /// <summary>Checks the support code with the web API (waits for the answer); SessionValid lets the transfer go ahead.</summary>
        public DiagnosticResponse ValidateSupportCode(string supportCode)
        {
            if (_session == null)
                return new DiagnosticResponse(MessageString.DiagnosticResultCode.SessionNotFound);
            var code = Task.Run(() => _webApi.ValidateSupportCode(_session.SessionId, supportCode)).GetAwaiter().GetResult();
            _supportCode = code == MessageString.DiagnosticResultCode.SessionValid ? supportCode : null;
            return new DiagnosticResponse(code);
        }

        /// <summary>
        /// Sends the app's files to support: the JSON files of the internal folder (not the session, which
        /// holds the sign-in tokens) and the log files at the top of the external folder.
        /// </summary>
        public async Task<MessageString.DiagnosticResultCode> InitialiseDiagnosticDataTransfer(string internalDir, string externalDir)
        {
            if (_session == null || _supportCode == null)
                return MessageString.DiagnosticResultCode.SessionNotFound;
            try
            {
                var files = Files(internalDir, "*.json").Where(f => Path.GetFileName(f) != LocalStore.SessionFile)
                    .Concat(Files(externalDir, "*.log"))
                    .Select(f => new DiagnosticFile { Name = Path.GetFileName(f), Content = File.ReadAllText(f) })
                    .ToList();
                var code = await _webApi.TransferDiagnosticData(_session.SessionId, _supportCode, files);
                if (code == MessageString.DiagnosticResultCode.TransferComplete)
                    _session = null;
                return code;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return MessageString.DiagnosticResultCode.TransferFailed;
            }
        }

        public void ClearPhotoSettings()
        {
            _repository.UpdatePhotoSettings(new PhotoSettings());
        }

        public bool IsAnswersForCall(int callId) => LocalCalls.HasAnswers(_store, callId);

        /// <summary>Removes the call from the device; false when the device holds no such call.</summary>
        public bool DeleteCall(int callId) => LocalCalls.Delete(_store, callId);

        /// <summary>Back to the dashboard the page was opened from.</summary>
        public void ShowContentDashboard()
        {
            _ = _navigation.Close(this);
        }

        private static IEnumerable<string> Files(string folder, string pattern)
            => !string.IsNullOrEmpty(folder) && Directory.Exists(folder) ? Directory.GetFiles(folder, pattern) : Enumerable.Empty<string>();
    }
}
