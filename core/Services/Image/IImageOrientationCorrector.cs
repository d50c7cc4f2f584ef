using System.IO;

namespace Zenvinex.Mobile.Fusion.Core.Services.Image
{
	public interface IImageOrientationCorrector
	{
		/// <summary>exifOrientation is the numeric EXIF orientation; returns a new JPEG stream positioned at its end.</summary>
		MemoryStream CorrectRotation(string exifOrientation, MemoryStream jpeg);
	}
}
