// Stand-in for Android's Android.Graphics.BitmapFactory: decodes image files and bytes with ImageSharp (null when undecodable, as on Android).
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Android.Graphics
{
	public partial class BitmapFactory
	{
		public partial class Options
		{
			public bool InScaled { get; set; } = true;
			public Bitmap.Config InPreferredConfig { get; set; } = Bitmap.Config.Argb8888;
		}

		public static Bitmap DecodeFile(string pathName) => DecodeFile(pathName, null);

		public static Bitmap DecodeFile(string pathName, Options opts)
		{
			if (!File.Exists(pathName))
				return null;
			using (var stream = File.OpenRead(pathName))
			{
				var bitmap = DecodeStream(stream);
				if (bitmap != null)
					bitmap.SourceFile = pathName;
				return bitmap;
			}
		}

		public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
		{
			using (var stream = new MemoryStream(data, offset, length))
				return DecodeStream(stream);
		}

		/// <summary>Decodes from the stream's current position. Like Android, the bitmap keeps no EXIF or other metadata.</summary>
		public static Bitmap DecodeStream(Stream stream)
		{
			try
			{
				var image = SixLabors.ImageSharp.Image.Load<Rgba32>(stream);
				image.Metadata.ExifProfile = null;
				image.Metadata.IccProfile = null;
				image.Metadata.IptcProfile = null;
				image.Metadata.XmpProfile = null;
				return new Bitmap(image);
			}
			catch (UnknownImageFormatException)
			{
				return null;
			}
			catch (InvalidImageContentException)
			{
				return null;
			}
		}
	}
}
