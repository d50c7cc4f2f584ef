using System.Threading.Tasks;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Sync;

namespace Zenvinex.Mobile.Fusion.Core.Services.Upgrade
{
	public interface IUpgradeService
	{
		/// <summary>The server's answer to the upgrade, licence and token check; activeViewModel must be a DataSyncViewModel.</summary>
		Task<SyncCode> GetUpgradeResponseRequest(MvxViewModel activeViewModel);
	}
}
