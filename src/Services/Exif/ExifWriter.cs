/*
 * Reads, enriches and writes image EXIF metadata through Android's `ExifInterface`. `GpsConverter`
 * converts between decimal degrees and the EXIF rational text form `deg/1,min/1,sec/1000,`.
 * `CopyExifData` reads a file's tags into an `ExifData`. `WriteLocationExifData` can add the
 * device location for camera pictures. `WriteExifDataToImage` writes the values back and saves
 * them. The GPS rational strings and their reference letters are written together whenever
 * `LocationDataExists` is set, so any code that sets that flag must also fill all four fields.
 */
using System;
using System.Text;
using Android.Media;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Content;
using Zenvinex.Mobile.Fusion.Core.Services.Exif;
using Location = Microsoft.Maui.Devices.Sensors.Location;

namespace Zenvinex.Mobile.Fusion.Android.Services.Exif
{
	public class ExifWriter : IExifWriter
	{
		/// <summary>
		/// Gallery pictures keep whatever location `CopyExifData` found. For camera pictures, a
		/// null location only records a failure marker in the user comment. Otherwise the signed
		/// decimal strings, the N/S and E/W references and the unsigned rational forms are all
		/// filled in.
		/// </summary>
		public ExifData WriteLocationExifData(string filepath, Location location, ExifData exifData)
		{
			if (exifData.PictureSource == PictureSource.Gallery)
			{
				return exifData;
			}

			if (location == null)
			{
				exifData.TagUserComment = "GEOTAGGING_FAILED";
				return exifData;
			}

			exifData.TagUserComment = "GEOTAGGING_SUCCESSFUL";
			// The decimal strings keep the sign, while the rational form drops it and the
			// reference letter carries it. For example, -33.5 becomes "-33.5", "S" and
			// "33/1,30/0,0/1000," with minute 30.
			exifData.GPSLatitude = location.Latitude.ToString();
			exifData.GPSLongitude = location.Longitude.ToString();
			exifData.GPSLatitudeRef = GpsConverter.LatitudeRef(location.Latitude);
			exifData.GPSLongitudeRef = GpsConverter.LongitudeRef(location.Longitude);
			exifData.RationalLatitude = GpsConverter.ConvertLatLongToRational(location.Latitude);
			exifData.RationalLongitude = GpsConverter.ConvertLatLongToRational(location.Longitude);
			exifData.ActiveGeoCodingStatus = true;
			exifData.LocationDataExists = true;

			return exifData;
		}

		/// <summary>
		/// `int.Parse` throws when the width or length tag is missing or not numeric, so this
		/// method fails for files without those dimension tags.
		/// </summary>
		public ExifData CopyExifData(string filePath, PictureSource pictureSource)
		{

			var exifInterface = new ExifInterface(filePath);
			
			var exifData = new ExifData
			               {
				               TimeTaken = exifInterface.GetAttribute(ExifInterface.TagDatetimeOriginal), //DateTimeOriginal
				               ExposureTime = exifInterface.GetAttribute(ExifInterface.TagExposureTime), // ExposureTime
				               Flash = exifInterface.GetAttribute(ExifInterface.TagFlash), //Flash
				               Make = exifInterface.GetAttribute(ExifInterface.TagMake), // Make
				               Model = exifInterface.GetAttribute(ExifInterface.TagModel), // Model
				               Orientation = exifInterface.GetAttribute(ExifInterface.TagOrientation), // Orientation
				               Width = int.Parse(exifInterface.GetAttribute(ExifInterface.TagImageWidth)), // ImageWidth
				               Height = int.Parse(exifInterface.GetAttribute(ExifInterface.TagImageLength)), // ImageLength
				               PictureSource = pictureSource
			               };

			// Location is copied only when all four GPS tags are present and neither coordinate is
			// the all-zero rational. A parse failure inside the try leaves the location fields
			// unset, because the catch ignores it.
			if (IsOriginalLoctionData(exifInterface))
			{
				try
				{
					var latitude =
						exifInterface.GetAttribute(ExifInterface.TagGpsLatitude);
					var latitudeRef =
						exifInterface.GetAttribute(ExifInterface.TagGpsLatitudeRef);

					var longitude =
						exifInterface.GetAttribute(ExifInterface.TagGpsLongitude);
					var longitudeRef =
						exifInterface.GetAttribute(ExifInterface.TagGpsLongitudeRef);

					var latLng = GpsConverter.ProcessRationalLatLonToFloat(latitude,
						latitudeRef,
						longitude,
						longitudeRef);

					// `ProcessRationalLatLonToFloat` returns null when an input is missing or a
					// value cannot be parsed. In that case no location is recorded.
					if (latLng != null && latLng.Length > 1)
					{
						exifData.LocationDataExists = true;
						// The original rational strings are kept as they are, so writing them back
						// reproduces the source tags exactly.
						exifData.RationalLatitude = latitude;
						exifData.RationalLongitude = longitude;
						exifData.GPSLatitude = latLng[0].ToString();
						exifData.GPSLatitudeRef = latitudeRef;
						exifData.GPSLongitude = latLng[1].ToString();
						exifData.GPSLongitudeRef = longitudeRef;
					}
				}
				catch (System.Exception ex)
				{
				}
			}

			var dateTime = exifInterface.GetAttribute(ExifInterface.TagDatetime);

			if (string.IsNullOrEmpty(exifData.TimeTaken)) // when photo is taken from camera, the TagDatetimeOriginal is null, but the TagDatetime is set
			{
				exifData.TimeTaken = dateTime;
			}

			return exifData;
		}

		/// <summary>
		/// Every `SetAttribute` call changes only the in-memory tag set. Nothing reaches the file
		/// until `SaveAttributes` runs at the end.
		/// </summary>
		public void WriteExifDataToImage(string filepath, ExifData exifData, bool usesGeoTagging)
		{
			var exifInterface = new ExifInterface(filepath);
			
			exifInterface.SetAttribute(ExifInterface.TagDatetimeOriginal, exifData.TimeTaken);
			exifInterface.SetAttribute(ExifInterface.TagExposureTime, exifData.ExposureTime);
			exifInterface.SetAttribute(ExifInterface.TagFlash, exifData.Flash);
			exifInterface.SetAttribute(ExifInterface.TagMake, exifData.Make);
			exifInterface.SetAttribute(ExifInterface.TagModel, exifData.Model);

			if (exifData.LocationDataExists)
			{
				exifInterface.SetAttribute(ExifInterface.TagGpsLongitude, exifData.RationalLongitude);
				exifInterface.SetAttribute(ExifInterface.TagGpsLatitude, exifData.RationalLatitude);
				exifInterface.SetAttribute(ExifInterface.TagGpsLatitudeRef, exifData.GPSLatitudeRef);
				exifInterface.SetAttribute(ExifInterface.TagGpsLongitudeRef, exifData.GPSLongitudeRef);

			}

			// Camera pictures with geotagging off get the "GEOTAGGING_OFF" marker. Camera pictures
			// with geotagging on get the stored comment, if it is not blank. Gallery pictures get
			// no user comment from this method.
			if (exifData.PictureSource == PictureSource.Camera && !usesGeoTagging)
			{
				exifInterface.SetAttribute(ExifInterface.TagUserComment, "GEOTAGGING_OFF");
			}
			else if (exifData.PictureSource == PictureSource.Camera && usesGeoTagging && !string.IsNullOrWhiteSpace(exifData.TagUserComment))
			{
				exifInterface.SetAttribute(ExifInterface.TagUserComment, exifData.TagUserComment);
			}
			
			exifInterface.SetAttribute(ExifInterface.TagImageWidth, exifData.Width.ToString());
			exifInterface.SetAttribute(ExifInterface.TagImageLength, exifData.Height.ToString());

			// Any source other than Camera is labelled GALLERY.
			var pictureSoureDescription = exifData.PictureSource == PictureSource.Camera ? "CAMERA" : "GALLERY";
			exifInterface.SetAttribute(ExifInterface.TagImageDescription, pictureSoureDescription);

			exifInterface.SaveAttributes();
		}

		/// <summary>
		/// Returns true only when all four GPS tags are non-blank and neither coordinate equals
		/// "0/1,0/1,0/1".
		/// </summary>
		private static bool IsOriginalLoctionData(ExifInterface exifInterface)
		{
			var latitudeTag =
				exifInterface.GetAttribute(ExifInterface.TagGpsLatitude);
			var latitudeRef =
				exifInterface.GetAttribute(ExifInterface.TagGpsLatitudeRef);

			var longitudeTag =
				exifInterface.GetAttribute(ExifInterface.TagGpsLongitude);
			var longitudeRef =
				exifInterface.GetAttribute(ExifInterface.TagGpsLongitudeRef);

			if (string.IsNullOrWhiteSpace(latitudeTag) ||
			    string.IsNullOrWhiteSpace(longitudeTag) ||
			    string.IsNullOrWhiteSpace(latitudeRef) ||
			    string.IsNullOrWhiteSpace(longitudeRef))
			{
				return false;
			}

			if (latitudeTag == null ||
			    latitudeTag.Equals("0/1,0/1,0/1") ||
			    longitudeTag == null ||
			    longitudeTag.Equals("0/1,0/1,0/1"))
			{
				return false;
			}

			return true;
		}
	}

	/// <summary>
	/// Static helpers for GPS values. Parsing goes from EXIF rational text to signed floats, and
	/// formatting goes from signed doubles to rational text plus a reference letter.
	/// </summary>
	public class GpsConverter
	{
		/// <summary>
		/// Returns [latitude, longitude] as signed floats, or null when any argument is null or
		/// either value fails to parse.
		/// </summary>
		public static float[] ProcessRationalLatLonToFloat(string latValue,
			string latRef, string lngValue, string lngRef)
		{
			var latLng = new float[2];

			if (latValue != null && latRef != null && lngValue != null
			    && lngRef != null)
			{
				try
				{
					latLng[0] = ConvertRationalLatLonToFloat(latValue, latRef);
					latLng[1] = ConvertRationalLatLonToFloat(lngValue, lngRef);

					return latLng;
				}
				catch (System.Exception exception)
				{
					return null;
				}
			}

			return null;
		}

		/// <summary>
		/// Parses three "numerator/denominator" pairs as degrees, minutes and seconds. For example,
		/// "121/1,25/1,30659/1000" with "W" gives 121 + 25/60 + 30.659/3600 ≈ 121.42518, which is
		/// returned as -121.42518. Exceptions are rethrown to the caller.
		/// </summary>
		private static float ConvertRationalLatLonToFloat(
			string rationalString, string reference)
		{
			try
			{
				var parts = rationalString.Split(",");

				/// Degrees
				var pair = parts[0].Split("/");
				var degrees = double.Parse(pair[0].Trim()) / double.Parse(pair[1].Trim());

				/// Minutes
				pair = parts[1].Split("/");
				var minutes = double.Parse(pair[0].Trim()) / double.Parse(pair[1].Trim());

				/// Seconds
				pair = parts[2].Split("/");
				var seconds = double.Parse(pair[0].Trim()) / double.Parse(pair[1].Trim());

				var result = degrees + (minutes / 60d) + (seconds / 3600d);

				// Only "S" and "W" make the result negative. Any other reference letter leaves it
				// positive.
				if ((reference.Equals("S") || reference.Equals("W")))
				{
					return (float)-result;
				}

				return (float)result;
			}
			catch (System.Exception exception)
			{
				throw exception;
			}
		}

		/// <summary>
		/// Zero maps to "N" here and to "E" in `LongitudeRef`.
		/// </summary>
		public static string LatitudeRef(double latitude)
		{
			return latitude < 0.0d ? "S" : "N";
		}

		public static string LongitudeRef(double longitude)
		{
			return longitude < 0.0d ? "W" : "E";
		}

		/// <summary>
		/// This builder is shared static state, so ConvertLatLongToRational locks it while it
		/// builds a value.
		/// </summary>
		private static StringBuilder sb =
			new StringBuilder(20);

		/**
	 * returns Latitude or Longitude in EXIF Format from a decimal Latitude o Longitude
	 * Long dˇ 121.42921
	 * ExifTag.GPS_LONGITUDE = "121/1,25/1,30659/1000,
	 * @param value
	 * @return
	 */
		public static string ConvertLatLongToRational(double value)
		{
			// The sign is dropped, so the caller must supply the reference letter separately. Each
			// step peels off the whole part and carries the remainder times 60. For example, 10.5
			// gives degree 10; then 630 - 600 = 30 gives minute 30; then 1800 - 1800 = 0 gives
			// second 0. The result is "10/1,30/1,0/1000,", including the trailing comma. Seconds
			// are truncated after being scaled by 1000.
			value = System.Math.Abs(value);

			var degree = (int)value;
			value *= 60;
			value -= degree * 60.0d;
			var minute = (int)value;
			value *= 60;
			value -= minute * 60.0d;
			var second = (int)(value * 1000.0d);

			// The lock keeps concurrent callers from interleaving their appends in the shared
			// builder. Resetting `Length` clears any earlier value before the new one is built.
			lock (sb)
			{
				sb.Length = 0;
				sb.Append(degree);
				sb.Append("/1,");
				sb.Append(minute);
				sb.Append("/1,");
				sb.Append(second);
				sb.Append("/1000,");
				return sb.ToString();
			}
		}
	}
}
