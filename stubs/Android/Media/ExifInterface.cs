// Stand-in for Android's Android.Media.ExifInterface: reads and writes a JPEG's EXIF tags through ImageSharp, rewriting only the EXIF segment on save.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Metadata.Profiles.Exif;

namespace Android.Media
{
	public partial class ExifInterface
	{
		public const string TagDatetime = "DateTime";
		public const string TagDatetimeOriginal = "DateTimeOriginal";
		public const string TagExposureTime = "ExposureTime";
		public const string TagFlash = "Flash";
		public const string TagMake = "Make";
		public const string TagModel = "Model";
		public const string TagOrientation = "Orientation";
		public const string TagImageWidth = "ImageWidth";
		public const string TagImageLength = "ImageLength";
		public const string TagImageDescription = "ImageDescription";
		public const string TagUserComment = "UserComment";
		public const string TagGpsLatitude = "GPSLatitude";
		public const string TagGpsLatitudeRef = "GPSLatitudeRef";
		public const string TagGpsLongitude = "GPSLongitude";
		public const string TagGpsLongitudeRef = "GPSLongitudeRef";

		private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
		private readonly string _path;
		private readonly ExifProfile _profile;
		private readonly int _pixelWidth;
		private readonly int _pixelHeight;

		public ExifInterface(string filename)
		{
			_path = filename;
			// A file that is not an image throws IOException here, unlike Android, which logs the
			// format as unsupported and leaves every tag empty.
			var info = SixLabors.ImageSharp.Image.Identify(filename) ?? throw new IOException("Not an image: " + filename);
			_profile = info.Metadata.ExifProfile?.DeepClone() ?? new ExifProfile();
			_pixelWidth = info.Width;
			_pixelHeight = info.Height;
		}

		/// <summary>The tag as Android writes it out (rationals as "n/d,n/d"), or null when absent. Missing sizes come from the picture.</summary>
		public string GetAttribute(string tag)
		{
			switch (tag)
			{
				case TagDatetime: return Get(ExifTag.DateTime);
				case TagDatetimeOriginal: return Get(ExifTag.DateTimeOriginal);
				case TagMake: return Get(ExifTag.Make);
				case TagModel: return Get(ExifTag.Model);
				case TagImageDescription: return Get(ExifTag.ImageDescription);
				case TagGpsLatitudeRef: return Get(ExifTag.GPSLatitudeRef);
				case TagGpsLongitudeRef: return Get(ExifTag.GPSLongitudeRef);
				case TagFlash: return _profile.GetValue(ExifTag.Flash)?.Value.ToString(Inv);
				case TagOrientation: return _profile.GetValue(ExifTag.Orientation)?.Value.ToString(Inv);
				case TagExposureTime:
					var exposure = _profile.GetValue(ExifTag.ExposureTime);
					return exposure == null ? null : exposure.Value.ToDouble().ToString(Inv);
				case TagImageWidth:
					return ((uint?)_profile.GetValue(ExifTag.ImageWidth)?.Value ?? (uint)_pixelWidth).ToString(Inv);
				case TagImageLength:
					return ((uint?)_profile.GetValue(ExifTag.ImageLength)?.Value ?? (uint)_pixelHeight).ToString(Inv);
				case TagUserComment:
					var comment = _profile.GetValue(ExifTag.UserComment);
					return comment == null ? null : comment.Value.Text;
				case TagGpsLatitude: return Rationals(_profile.GetValue(ExifTag.GPSLatitude)?.Value);
				case TagGpsLongitude: return Rationals(_profile.GetValue(ExifTag.GPSLongitude)?.Value);
				// A tag name outside this list throws NotSupportedException in this stub, unlike
				// Android, which gives null for a tag it does not hold.
				default: throw new NotSupportedException("EXIF tag " + tag);
			}
		}

		/// <summary>Sets or (with null) removes a tag; nothing reaches the file before SaveAttributes.</summary>
		public void SetAttribute(string tag, string value)
		{
			switch (tag)
			{
				case TagDatetime: Set(ExifTag.DateTime, value); break;
				case TagDatetimeOriginal: Set(ExifTag.DateTimeOriginal, value); break;
				case TagMake: Set(ExifTag.Make, value); break;
				case TagModel: Set(ExifTag.Model, value); break;
				case TagImageDescription: Set(ExifTag.ImageDescription, value); break;
				case TagGpsLatitudeRef: Set(ExifTag.GPSLatitudeRef, value); break;
				case TagGpsLongitudeRef: Set(ExifTag.GPSLongitudeRef, value); break;
				case TagFlash: Set(ExifTag.Flash, value, v => ushort.Parse(v, Inv)); break;
				case TagOrientation: Set(ExifTag.Orientation, value, v => ushort.Parse(v, Inv)); break;
				case TagExposureTime: Set(ExifTag.ExposureTime, value, v => ParseRational(v)); break;
				case TagImageWidth: Set(ExifTag.ImageWidth, value, v => new Number(uint.Parse(v, Inv))); break;
				case TagImageLength: Set(ExifTag.ImageLength, value, v => new Number(uint.Parse(v, Inv))); break;
				case TagUserComment: Set(ExifTag.UserComment, value, v => new EncodedString(EncodedString.CharacterCode.ASCII, v)); break;
				case TagGpsLatitude: Set(ExifTag.GPSLatitude, value, ParseRationals); break;
				case TagGpsLongitude: Set(ExifTag.GPSLongitude, value, ParseRationals); break;
				// A tag name outside this list throws NotSupportedException in this stub, unlike
				// Android, which leaves the tags unchanged.
				default: throw new NotSupportedException("EXIF tag " + tag);
			}
		}

		/// <summary>Writes the tags into the file. A JPEG keeps its compressed picture: only its EXIF segment is replaced.</summary>
		public void SaveAttributes()
		{
			var bytes = File.ReadAllBytes(_path);
			if (bytes.Length > 3 && bytes[0] == 0xFF && bytes[1] == 0xD8)
			{
				File.WriteAllBytes(_path, ReplaceJpegExif(bytes, _profile.ToByteArray()));
				return;
			}
			using (var image = SixLabors.ImageSharp.Image.Load(bytes, out var format))
			{
				image.Metadata.ExifProfile = _profile;
				image.Save(_path, SixLabors.ImageSharp.Configuration.Default.ImageFormatsManager.FindEncoder(format));
			}
		}

		private static byte[] ReplaceJpegExif(byte[] jpeg, byte[] tiff)
		{
			var output = new List<byte> { 0xFF, 0xD8 };
			var header = new byte[] { 0x45, 0x78, 0x69, 0x66, 0, 0 }; // "Exif\0\0"
			var segment = new List<byte> { 0xFF, 0xE1 };
			var length = 2 + header.Length + tiff.Length;
			segment.Add((byte)(length >> 8));
			segment.Add((byte)length);
			segment.AddRange(header);
			segment.AddRange(tiff);

			var pos = 2;
			var written = false;
			// Walk the marker segments before the image data; drop old EXIF, put the new one after APP0.
			while (pos + 4 <= jpeg.Length && jpeg[pos] == 0xFF)
			{
				var marker = jpeg[pos + 1];
				if (marker == 0xDA || marker == 0xD9)
					break;
				var size = (jpeg[pos + 2] << 8) | jpeg[pos + 3];
				var isExif = marker == 0xE1 && pos + 10 <= jpeg.Length && jpeg.Skip(pos + 4).Take(6).SequenceEqual(header);
				if (!written && marker != 0xE0)
				{
					output.AddRange(segment);
					written = true;
				}
				if (!isExif)
					output.AddRange(jpeg.Skip(pos).Take(size + 2));
				pos += size + 2;
			}
			if (!written)
				output.AddRange(segment);
			output.AddRange(jpeg.Skip(pos));
			return output.ToArray();
		}

		private string Get(ExifTag<string> tag) => _profile.GetValue(tag)?.Value;

		private void Set(ExifTag<string> tag, string value) => Set(tag, value, v => v);

		private void Set<T>(ExifTag<T> tag, string value, Func<string, T> parse)
		{
			if (value == null)
				_profile.RemoveValue(tag);
			else
				_profile.SetValue(tag, parse(value));
		}

		private static string Rationals(Rational[] values)
		{
			return values == null ? null : string.Join(",", values.Select(r => r.Numerator.ToString(Inv) + "/" + r.Denominator.ToString(Inv)));
		}

		// "121/1,25/1,45156/1000" (a trailing comma is ignored).
		private static Rational[] ParseRationals(string value)
		{
			return value.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Select(ParseRational).ToArray();
		}

		private static Rational ParseRational(string value)
		{
			var parts = value.Split('/');
			if (parts.Length == 2)
				return new Rational(uint.Parse(parts[0].Trim(), Inv), uint.Parse(parts[1].Trim(), Inv), false);
			return new Rational(double.Parse(value, Inv), true);
		}
	}
}
