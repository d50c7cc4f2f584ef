namespace Zenvinex.Mobile.Fusion.Core.Services.PlatformPath
{
	/// <summary>The app's folder on the device's external storage.</summary>
	public interface IPlatformPathService
	{
		string GetPlatformExternalPath();
	}
}
