using System;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Common;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Sync;
using Zenvinex.Mobile.Fusion.Core.Services.Authentication;
using Zenvinex.Mobile.Fusion.Core.Services.DialogService;
using Zenvinex.Mobile.Fusion.Core.Services.FusionWebApi;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels
{
    /// <summary>
    /// Base of the screens that sync with the web API: the upgrade and licence check, the data sync
    /// and upload, reauthentication when the web API refuses the session, and the FieldView companion's sync.
    /// </summary>
    public abstract class DataSyncViewModel : MvxViewModel
    {
        private bool _isBusy;
        private string _syncStatusMessage;

        protected DataSyncViewModel(LocalStore store, FusionWebApiClient webApi, IMvxNavigationService navigation, IDialogService dialogService)
        {
            Store = store;
            WebApi = webApi;
            Navigation = navigation;
            DialogService = dialogService;
        }

        protected LocalStore Store { get; }
        protected FusionWebApiClient WebApi { get; }
        protected IMvxNavigationService Navigation { get; }
        protected IDialogService DialogService { get; }

        public bool HasInternetConnection => CrossConnectivity.Current.IsConnected;

        /// <summary>A call started on the device and not yet expired holds up a full sync.</summary>
        public bool NonExpiredCallsInProgress() => LocalCalls.NonExpiredInProgress(Store, DateTime.Today);

        public int CallsToUploadCount() => LocalCalls.ToUploadCount(Store);

        /// <summary>Whether the signed-in user is not the one the data set was synced for.</summary>
        public bool IsUserSwitch()
        {
            var syncedFor = Store.ReadDataSet().UserName;
            var user = Store.Read<UserSession>(LocalStore.SessionFile)?.UserName;
            return !string.IsNullOrEmpty(syncedFor) && !string.Equals(syncedFor, user, StringComparison.OrdinalIgnoreCase);
        }

        public void ShowRequireFullSyncUserSwitchDialog()
        {
            _ = DialogService.ShowAlertAsync("The data on this device was synced for another user. Please run a full sync before uploading.",
                "Full sync required", "OK", null, false);
        }

        /// <summary>True while a sync or an upload runs.</summary>
        public bool IsBusy
        {
            get => _isBusy;
            protected set => SetProperty(ref _isBusy, value);
        }

        /// <summary>The step the running sync is at, for the progress dialog.</summary>
        public string SyncStatusMessage
        {
            get => _syncStatusMessage;
            protected set => SetProperty(ref _syncStatusMessage, value);
        }

        /// <summary>
        /// Asks the web API whether this app version, session and device may sync (blocking; callers
        /// run it off the UI thread). The check is the same for a new install. A refused token marks
        /// the session as needing reauthentication.
        /// </summary>
        public virtual SyncCode UpgradeResponseRequest(bool isNewApplicationInstall)
        {
            var session = Store.Read<UserSession>(LocalStore.SessionFile);
            if (string.IsNullOrEmpty(session?.Token))
                return SyncCode.UNAUTHORISED;
            var device = Store.Read<ApplicationInfo>(LocalStore.DeviceFile);
            var code = WebApi.UpgradeCheck(session.Token, device?.VersionNumber, device?.DeviceIdentifier).GetAwaiter().GetResult();
            MarkIfRefused(code);
            // The first sync knows only upgrade and unauthorised: a refused licence or token sends
            // a new install to sign in again.
            if (isNewApplicationInstall && (code == SyncCode.ExpiredLicense || code == SyncCode.RefreshTokenNotFound))
                return SyncCode.UNAUTHORISED;
            return code;
        }

        /// <summary>Whether the web API refused the stored session, so the user must sign in again before syncing.</summary>
        public bool NeedFusionReauthentication()
        {
            return Store.Read<UserSession>(LocalStore.SessionFile)?.NeedsReauthentication == true;
        }

        /// <summary>Shows the reauthentication dialog (the screen's IFragmentHost gets the request).</summary>
        public void ShowReauthenticationViewModel()
        {
            _ = Navigation.Navigate<ReauthenticateViewModel>();
        }

        /// <summary>
        /// Uploads the closed calls, then downloads the user's data set and keeps it exactly as served.
        /// Never throws: a failure comes back as a SyncLog with SyncSuccess false.
        /// </summary>
        public virtual async Task<SyncLog> SyncData()
        {
            IsBusy = true;
            SyncStatusMessage = "Connecting to Fusion...";
            try
            {
                var token = Store.Read<UserSession>(LocalStore.SessionFile)?.Token;
                if (string.IsNullOrEmpty(token))
                    return SyncLog.Failed(SyncCode.UNAUTHORISED);

                var upload = await UploadClosedCalls(token);
                if (!upload.SyncSuccess)
                    return upload;

                SyncStatusMessage = "Downloading your data...";
                var (code, served) = await WebApi.DownloadDataSet(token);
                if (code != SyncCode.Success)
                    return Refused(code);
                var dataSet = JsonConvert.DeserializeObject<DataSet>(served);
                if (dataSet == null)
                    return SyncLog.Failed(SyncCode.UNKNOWN);

                var previousCallIds = Store.Read<DataSet>(LocalStore.DataSetFile)?.Calls.Select(c => c.Id).ToList();
                var newCalls = dataSet.Calls.Count(c => previousCallIds?.Contains(c.Id) != true);
                // The app's folder keeps the text as served; writing it also makes FieldView due for a sync.
                Store.WriteText(LocalStore.DataSetFile, served);
                return SyncLog.Succeeded(upload.CallUploadCount, newCalls);
            }
            catch (Exception e) when (e is JsonException || e is System.IO.IOException || e is UnauthorizedAccessException)
            {
                return SyncLog.Failed(SyncCode.UNKNOWN);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Sends the closed calls the app holds, without downloading. A retry (isRetry) sends the
        /// same calls again, as they are kept until the web API has received them. Never throws.
        /// </summary>
        public virtual async Task<SyncLog> UploadOnly(bool isRetry)
        {
            IsBusy = true;
            try
            {
                var token = Store.Read<UserSession>(LocalStore.SessionFile)?.Token;
                if (string.IsNullOrEmpty(token))
                    return SyncLog.Failed(SyncCode.UNAUTHORISED);
                return await UploadClosedCalls(token);
            }
            catch (Exception e) when (e is JsonException || e is System.IO.IOException || e is UnauthorizedAccessException)
            {
                return SyncLog.Failed(SyncCode.UploadFail);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>After the first data sync, FieldView syncs when the user's data set uses it.</summary>
        public bool RequireFieldViewAppFirstTimeSync()
        {
            return Store.Read<DataSet>(LocalStore.DataSetFile)?.FieldViewSync == true;
        }

        /// <summary>FieldView needs a sync when the data set uses it and was synced after FieldView was last launched.</summary>
        public bool RequireFieldViewAppSync()
        {
            if (!RequireFieldViewAppFirstTimeSync())
                return false;
            var status = Store.Read<FieldViewSyncStatus>(LocalStore.FieldViewFile);
            return status == null || status.LastLaunchedUtc < Store.LastWriteTimeUtc(LocalStore.DataSetFile);
        }

        /// <summary>Records that FieldView was launched to sync.</summary>
        public void UpdateFieldViewSyncRequirementStatus()
        {
            Store.Write(LocalStore.FieldViewFile, new FieldViewSyncStatus { LastLaunchedUtc = DateTime.UtcNow });
        }

        /// <summary>Sends the closed calls and, once the web API has them, drops them from the app's folder.</summary>
        private async Task<SyncLog> UploadClosedCalls(string token)
        {
            var calls = Store.Read<JArray>(LocalStore.ClosedCallsFile);
            if (calls == null || calls.Count == 0)
                return SyncLog.Succeeded(0, 0, "There are no closed calls to upload.");

            SyncStatusMessage = $"Uploading {calls.Count} closed calls...";
            var (code, received) = await WebApi.UploadCalls(token, calls);
            if (code != SyncCode.Success)
                return code == SyncCode.ConnectionError || code == SyncCode.UNKNOWN ? SyncLog.Failed(SyncCode.UploadFail) : Refused(code);
            Store.Delete(LocalStore.ClosedCallsFile);
            return SyncLog.Succeeded(received, 0);
        }

        private SyncLog Refused(SyncCode code)
        {
            MarkIfRefused(code);
            return SyncLog.Failed(code);
        }

        /// <summary>A token the web API refuses marks the stored session for reauthentication.</summary>
        private void MarkIfRefused(SyncCode code)
        {
            if (code != SyncCode.UNAUTHORISED && code != SyncCode.RefreshTokenNotFound)
                return;
            var session = Store.Read<UserSession>(LocalStore.SessionFile);
            if (session == null || session.NeedsReauthentication)
                return;
            session.NeedsReauthentication = true;
            Store.Write(LocalStore.SessionFile, session);
        }
    }
}
