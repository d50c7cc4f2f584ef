using Zenvinex.Mobile.Fusion.Core.DataCapture.Content;
using Location = Microsoft.Maui.Devices.Sensors.Location;

namespace Zenvinex.Mobile.Fusion.Core.Services.Exif
{
	public interface IExifWriter
	{
		ExifData CopyExifData(string filePath, PictureSource pictureSource);
		/// <summary>A null location records a geotagging failure; gallery pictures are left unchanged.</summary>
		ExifData WriteLocationExifData(string filepath, Location location, ExifData exifData);
		void WriteExifDataToImage(string filepath, ExifData exifData, bool usesGeoTagging);
	}
}
