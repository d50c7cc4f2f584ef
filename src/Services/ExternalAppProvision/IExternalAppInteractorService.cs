using Android.Content;
using Zenvinex.Mobile.Fusion.Core.ViewModels;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance;

namespace Zenvinex.Mobile.Fusion.Android.Services.ExternalAppProvision
{
	/// <summary>Launches the FieldView companion app: its sync after a data sync, and a store's dashboard from a call.</summary>
	public interface IExternalAppInteractorService
	{
		bool RequireFirstTimeFieldViewSync(DataSyncViewModel viewModel);
		bool RequireFieldViewSync(DataSyncViewModel viewModel);
		void SyncFieldView(Context context, DataSyncViewModel viewModel);
		void OpenFieldviewStoreDashboard(Context context, BaseCallInstanceViewModel parentViewModel, int targetId);
	}
}
