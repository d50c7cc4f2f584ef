/*
 * A plain property bag with no logic. It holds the EXIF tag strings for time, exposure, flash,
 * camera and orientation, the pixel Width and Height as numbers, and the PictureSource. It also
 * holds the GPS position in both ref/value and rational string forms, alongside two flags.
 */
using Zenvinex.Mobile.Fusion.Core.DataCapture.Content;

namespace Zenvinex.Mobile.Fusion.Core.Services.Exif
{
	/// <summary>The EXIF tags of a photo kept across resizing, as the tag strings.</summary>
	public class ExifData
	{
		public string TimeTaken { get; set; }
		public string ExposureTime { get; set; }
		public string Flash { get; set; }
		public string Make { get; set; }
		public string Model { get; set; }
		public string Orientation { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
		public PictureSource PictureSource { get; set; }
		public string TagUserComment { get; set; }
		public string GPSLatitude { get; set; }
		public string GPSLongitude { get; set; }
		public string GPSLatitudeRef { get; set; }
		public string GPSLongitudeRef { get; set; }
		public string RationalLatitude { get; set; }
		public string RationalLongitude { get; set; }
		public bool LocationDataExists { get; set; }
		public bool ActiveGeoCodingStatus { get; set; }
	}
}
