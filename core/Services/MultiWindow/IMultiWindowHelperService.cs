/*
 * Lets shared code ask the platform layer whether the app runs in multi-window mode.
 */
namespace Zenvinex.Mobile.Fusion.Core.Services.MultiWindow
{
	public interface IMultiWindowHelperService
	{
		bool IsInMultiWindowMode();
	}
}
