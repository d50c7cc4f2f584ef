/*
 * Runs the active view model's upgrade check on a worker thread and flags a new install only when
 * that view model's type is exactly FirstTimeLoginViewModel.
 */
using Zenvinex.Mobile.Fusion.Core.DataCapture.Sync;
using Zenvinex.Mobile.Fusion.Core.Services.Upgrade;
using Zenvinex.Mobile.Fusion.Core.ViewModels;
using MvvmCross.ViewModels;
using System;
using System.Threading.Tasks;

namespace Zenvinex.Mobile.Fusion.Android.Services.Upgrade
{
    public class UpgradeService : IUpgradeService
    {
        public async Task<SyncCode> GetUpgradeResponseRequest(MvxViewModel activeViewModel)
        {
            var isNewApplicationInstall = activeViewModel.GetType() == typeof(FirstTimeLoginViewModel);
            // A view model that is not a DataSyncViewModel gives null here. The call inside
            // Task.Run then throws NullReferenceException, which surfaces at the await.
            var parentViewModel = activeViewModel as DataSyncViewModel;

            return await Task.Run(() => { return parentViewModel.UpgradeResponseRequest(isNewApplicationInstall); });
        }

        public string UpgradeRequest(string versionNumber, Guid sessionId, string appIdentifier)
        {
            throw new NotSupportedException();
        }
    }
}
