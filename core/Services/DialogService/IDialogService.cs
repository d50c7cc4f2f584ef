using System.Threading.Tasks;

namespace Zenvinex.Mobile.Fusion.Core.Services.DialogService
{
	/// <summary>Alerts, progress and toasts shown by the platform head.</summary>
	public interface IDialogService
	{
		void ShowProgressDialog(string message);
		void DismissProgressDialog();
		/// <summary>True for OK, false for Cancel; never null.</summary>
		Task<bool?> ShowAlertAsync(string message, string title, string OKButtonContent, string CancelButtonContent, bool requiresNegativeOption);
		void ShowShortToast(string message);
		void ShowLongToast(string message);
	}
}
