/*
 * Runs the first sync after a sign-in and checks its result before the dashboard opens. The
 * upgrade check, sync and reauthentication come from DataSyncViewModel. Once a sync has written
 * the data set, ProcessDashboard validates it. A failed result carries a user-facing message that
 * ShowDashboardError can display, and a successful one leaves OpenNextScreen to navigate to the
 * dashboard holder. ProcessDashboard does no asynchronous work and wraps each result in an already
 * completed task.
 */
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using Newtonsoft.Json;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Common;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Dashboard;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Sync;
using Zenvinex.Mobile.Fusion.Core.Services.DialogService;
using Zenvinex.Mobile.Fusion.Core.Services.FusionWebApi;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;
using Zenvinex.Mobile.Fusion.Core.ViewModels.DashboardContainer;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels
{
    /// <summary>The first sync after a sign-in on a device that holds no data set, then on to the dashboard.</summary>
    public class FirstTimeLoginViewModel : DataSyncViewModel
    {
        public FirstTimeLoginViewModel(LocalStore store, FusionWebApiClient webApi, IMvxNavigationService navigation, IDialogService dialogService)
            : base(store, webApi, navigation, dialogService)
        {
            CancelCommand = new MvxAsyncCommand(SignOut);
            ReauthenticateCommand = new MvxCommand(ShowReauthenticationViewModel);
        }

        /// <summary>Signs out and goes back to the sign-in screen.</summary>
        public IMvxCommand CancelCommand { get; }

        /// <summary>Shows the reauthentication dialog again.</summary>
        public IMvxCommand ReauthenticateCommand { get; }

        /// <summary>The recent audit answers belong to the previous sign-in; a new one starts without them.</summary>
        public void ClearRecentAuditData()
        {
            Store.Delete(LocalStore.RecentAuditFile);
        }

        /// <summary>Checks that the synced data set gives the dashboard its menu, with the Home entry it opens on.</summary>
        public Task<ProcessResult> ProcessDashboard()
        {
            SyncStatusMessage = "Preparing your dashboard...";
            DataSet dataSet;
            try
            {
                // Only unreadable JSON is turned into a failure message; any other exception from
                // the read leaves the method unhandled.
                dataSet = Store.Read<DataSet>(LocalStore.DataSetFile);
            }
            catch (JsonException)
            {
                return Task.FromResult(Failure("Your synced data could not be read. Please sync again."));
            }
            if (dataSet == null)
                return Task.FromResult(Failure("No data has been synced yet. Please sync again."));
            // A null menu list is caught here, before the Any and Select calls below would throw
            // on it.
            if (dataSet.MenuItems == null || dataSet.MenuItems.Count == 0)
                return Task.FromResult(Failure("Your dashboard has no menu. Please ask your administrator to set it up."));
            if (!dataSet.MenuItems.Any(m => m.MenuItemType == MenuItemType.HomeScreen))
                return Task.FromResult(Failure("Your dashboard menu has no Home page. Please ask your administrator to set it up."));
            // Duplicate ids are found by comparing the count of distinct ids with the entry count:
            // ids 1, 2, 2 give 2 against 3, so the check fails. The checks run in order, so the
            // first failing one picks the message.
            if (dataSet.MenuItems.Select(m => m.Id).Distinct().Count() != dataSet.MenuItems.Count)
                return Task.FromResult(Failure("Your dashboard menu lists a page twice. Please ask your administrator to correct it."));
            return Task.FromResult(new ProcessResult { IsSuccess = true });
        }

        public Task<bool?> ShowDashboardError(string message)
        {
            return DialogService.ShowAlertAsync(message, "Dashboard", "OK", null, false);
        }

        public void OpenNextScreen()
        {
            _ = Navigation.Navigate<DashboardContentHolderViewModel>();
        }

        private static ProcessResult Failure(string message) => new ProcessResult { IsSuccess = false, Message = message };

        private async Task SignOut()
        {
            // Only the session is deleted, so the sign-in screen starts with no stored token while
            // the synced data set stays on the device.
            Store.Delete(LocalStore.SessionFile);
            await Navigation.Close(this);
            await Navigation.Navigate<LoginViewModel>();
        }
    }
}
