using System.Threading.Tasks;
using Microsoft.Maui.Devices.Sensors;

namespace Zenvinex.Mobile.Fusion.Core.Services.NativeLocation
{
	public interface ILocationService
	{
		/// <summary>A recent, accurate fix; on timeout an empty Location (0, 0), never null.</summary>
		Task<Location> FetchLocation();
	}
}
