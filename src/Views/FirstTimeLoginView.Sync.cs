using Zenvinex.Mobile.Fusion.Core.DataCapture.Sync;

namespace Zenvinex.Mobile.Fusion.Android.Views
{
    /// <summary>The ends of the first sync: on to the dashboard, or the problems-syncing text with Retry and Cancel.</summary>
    public partial class FirstTimeLoginView
    {
        private void CompleteSync()
        {
            HideProgressDialog();
            OpenNextScreen();
        }

        private void OnSyncFail(SyncLog syncLog)
        {
            HideProgressDialog();
            DisplayResyncControls();
        }
    }
}
