/*
 * Where a photo came from: the camera or the gallery.
 */
namespace Zenvinex.Mobile.Fusion.Core.DataCapture.Content
{
	public enum PictureSource
	{
		Camera,
		Gallery
	}
}
