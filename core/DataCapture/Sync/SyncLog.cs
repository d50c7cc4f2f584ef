namespace Zenvinex.Mobile.Fusion.Core.DataCapture.Sync
{
    /// <summary>The outcome of a sync or an upload, as the screens report it.</summary>
    public class SyncLog
    {
        public bool SyncSuccess { get; set; }
        public SyncCode SyncCode { get; set; }
        /// <summary>Closed calls the web API received.</summary>
        public int CallUploadCount { get; set; }
        /// <summary>Calls in the downloaded data set that the previous one did not hold.</summary>
        public int CallDownloadCount { get; set; }
        public string OnSyncResultTitle { get; set; }
        public string OnSyncResultMessage { get; set; }

        /// <summary>A successful sync; the message tells the counts unless one is given.</summary>
        public static SyncLog Succeeded(int callUploadCount, int callDownloadCount, string message = null)
        {
            return new SyncLog
            {
                SyncSuccess = true,
                SyncCode = SyncCode.Success,
                CallUploadCount = callUploadCount,
                CallDownloadCount = callDownloadCount,
                OnSyncResultTitle = "Sync complete",
                OnSyncResultMessage = message ?? $"{Calls(callUploadCount, "call")} uploaded, {Calls(callDownloadCount, "new call")} downloaded."
            };
        }

        /// <summary>A failed sync with the title and message telling the user why.</summary>
        public static SyncLog Failed(SyncCode code)
        {
            var log = new SyncLog { SyncCode = code, OnSyncResultTitle = "Sync failed" };
            switch (code)
            {
                case SyncCode.ConnectionError:
                    log.OnSyncResultTitle = "No connection";
                    log.OnSyncResultMessage = "The Fusion server could not be reached. Check the network connection and try again.";
                    break;
                case SyncCode.UNAUTHORISED:
                case SyncCode.RefreshTokenNotFound:
                    log.OnSyncResultTitle = "Sign-in needed";
                    log.OnSyncResultMessage = "The Fusion server no longer accepts your session. Please sign in again.";
                    break;
                case SyncCode.ExpiredLicense:
                    log.OnSyncResultTitle = "Licence expired";
                    log.OnSyncResultMessage = "The Fusion licence has expired, so your data cannot be synced. Please contact your administrator.";
                    break;
                case SyncCode.UploadFail:
                    log.OnSyncResultTitle = "Upload failed";
                    log.OnSyncResultMessage = "Your closed calls could not be uploaded. Please try again.";
                    break;
                default:
                    log.OnSyncResultMessage = "Your data could not be synced. Please try again later.";
                    break;
            }
            return log;
        }

        private static string Calls(int count, string noun) => count + " " + noun + (count == 1 ? "" : "s");
    }
}
