namespace Zenvinex.Mobile.Fusion.Core.Services.Permissions
{
	/// <summary>Asks for device permissions; the answer arrives in the activity, not here.</summary>
	public interface IPermissionsService
	{
		void EnsureAccessMediaLocationPermission();
	}
}
