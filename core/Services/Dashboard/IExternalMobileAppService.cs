namespace Zenvinex.Mobile.Fusion.Core.Services.Dashboard
{
	/// <summary>Checks for and launches other apps installed on the device.</summary>
	public interface IExternalMobileAppService
	{
		bool IsAppAvailable(string packageName);
		void OpenApp(string packageName);
	}
}
