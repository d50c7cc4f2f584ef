/*
 * Reads and writes the device's photo settings; JsonFileRepository keeps them as a JSON file.
 */
using Zenvinex.Mobile.Fusion.Core.DataCapture.Content;

namespace Zenvinex.Mobile.Fusion.Core.DataStore.Interfaces
{
	/// <summary>Settings kept on the device.</summary>
	public interface IRepository
	{
		PhotoSettings GetPhotoSettings();
		void UpdatePhotoSettings(PhotoSettings photoSettings);
	}
}
