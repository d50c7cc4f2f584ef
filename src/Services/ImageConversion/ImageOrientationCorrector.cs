/*
 * Decodes image bytes into a bitmap, rotates it according to an EXIF orientation value, and
 * re-encodes it as a JPEG at quality 100 in a new `MemoryStream`. Only the three rotate values and
 * unknown values apply a rotation. The flip, transpose and transverse values return the image
 * re-encoded without rotation.
 */
using System.IO;
using Android.Graphics;
using Android.Media;
using Zenvinex.Mobile.Fusion.Core.Services.Image;

namespace Zenvinex.Mobile.Fusion.Android.Services.ImageConversion
{
	// Orientation is rotated 90 degree clockwise in relation to the expected outcome.
	// Uses rotation matrix based on photo orientation (rotation metadata tag).

	public class ImageOrientationCorrector : IImageOrientationCorrector
	{
		/// <summary>
		/// `orientation` must be an integer string, because `int.Parse` throws otherwise. Any
		/// integer that is not a named value falls to the default case and is rotated 90 degrees.
		/// </summary>
		public MemoryStream CorrectRotation(string orientation, MemoryStream memoryStream)
		{

			var mtx =
				new Matrix();
			var source = GetPhotoBitmap(memoryStream);


			switch ((Orientation)int.Parse(orientation))
			{
				case (Orientation.Undefined):
				{
					// An identity matrix copies the pixels unchanged.
					return BitmapToMemoryStream(Bitmap.CreateBitmap(source, 0, 0, source.Width, source.Height, mtx, false));
				}

				case (Orientation.Normal):
				{
					return BitmapToMemoryStream(Bitmap.CreateBitmap(source, 0, 0, source.Width, source.Height, mtx, false));
				}

				case (Orientation.FlipHorizontal):
				{
					return BitmapToMemoryStream(Bitmap.CreateBitmap(source, 0, 0, source.Width, source.Height, mtx, false));
				}

				case (Orientation.Rotate180):
				{
					mtx.PreRotate(180);

					return BitmapToMemoryStream(Bitmap.CreateBitmap(source, 0, 0, source.Width, source.Height, mtx, false));
				}

				case (Orientation.FlipVertical):
				{
					return BitmapToMemoryStream(Bitmap.CreateBitmap(source, 0, 0, source.Width, source.Height, mtx, false));
				}

				case (Orientation.Transpose):
				{
					return BitmapToMemoryStream(Bitmap.CreateBitmap(source, 0, 0, source.Width, source.Height, mtx, false));
				}

				case (Orientation.Rotate90):
				{
					mtx.PreRotate(90);

					return BitmapToMemoryStream(Bitmap.CreateBitmap(source, 0, 0, source.Width, source.Height, mtx, false));
				}

				case (Orientation.Transverse):
				{
					return BitmapToMemoryStream(Bitmap.CreateBitmap(source, 0, 0, source.Width, source.Height, mtx, false));
				}

				case (Orientation.Rotate270):
				{
					mtx.PreRotate(270);

					return BitmapToMemoryStream(Bitmap.CreateBitmap(source, 0, 0, source.Width, source.Height, mtx, false));
				}

				default:
				{
					mtx.PreRotate(90);

					return BitmapToMemoryStream(Bitmap.CreateBitmap(source, 0, 0, source.Width, source.Height, mtx, false));
				}
			}
		}

		/// <summary>
		/// Quality 100 is the highest JPEG quality. `Recycle` frees the bitmap's pixel memory once
		/// it is encoded. The stream's position is left at its end after writing, so a reader must
		/// rewind it first.
		/// </summary>
		private MemoryStream BitmapToMemoryStream(Bitmap bitmap)
		{
				var stream = new MemoryStream();
			bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
			bitmap.Recycle();
			return stream;
		}

		public Bitmap GetPhotoBitmap(string imagePath)
		{
			// `InScaled` false stops density-based scaling during decode, and ARGB_8888 stores
			// each pixel in 4 bytes.
			var options = new BitmapFactory.Options
							  {
								  InScaled = false,
								  InPreferredConfig = Bitmap.Config.Argb8888
							  };
			return BitmapFactory.DecodeFile(imagePath, options);
		}

		public Bitmap GetPhotoBitmap(MemoryStream memoryStream)
		{
			var options = new BitmapFactory.Options
							  {
								  InScaled = false,
								  InPreferredConfig = Bitmap.Config.Argb8888
							  };
			// `ToArray` copies the stream's whole contents regardless of its current position.
			var byteArray = memoryStream.ToArray();
			return BitmapFactory.DecodeByteArray(byteArray, 0, byteArray.Length, options);
		}
	}
}
