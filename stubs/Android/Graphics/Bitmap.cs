// Stand-in for Android's Android.Graphics.Bitmap: the pixels live in an ImageSharp image, so photos are really scaled, rotated and encoded.
using System;
using System.IO;
using System.Numerics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using SixLabors.ImageSharp.Processing.Processors.Transforms;

namespace Android.Graphics
{
	public partial class Bitmap
	{
		public enum CompressFormat { Jpeg, Png }

		public enum Config { Argb8888 }

		// Null once recycled; Width and Height stay readable, as on Android.
		internal Image<Rgba32> Image { get; private set; }

		internal Bitmap(Image<Rgba32> image)
		{
			Image = image;
			Width = image.Width;
			Height = image.Height;
		}

		public int Width { get; }
		public int Height { get; }

		// The file it was decoded from, if any.
		internal string SourceFile { get; set; }

		public static Bitmap CreateBitmap(int width, int height, Config config)
		{
			return new Bitmap(new Image<Rgba32>(width, height));
		}

		/// <summary>
		/// Copies the (x, y, width, height) part of source through the matrix; the result is as large as
		/// the transformed part. filter chooses bilinear over nearest-neighbour sampling.
		/// </summary>
		public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
		{
			var part = source.Alive.Clone(c => c.Crop(new Rectangle(x, y, width, height)));
			var t = m?.Value ?? Matrix3x2.Identity;
			if (t.IsIdentity)
				return new Bitmap(part);

			var bounds = TransformedBounds(width, height, t);
			var size = new Size(Math.Max(1, (int)Math.Round(bounds.Width)), Math.Max(1, (int)Math.Round(bounds.Height)));
			IResampler sampler = filter ? KnownResamplers.Triangle : KnownResamplers.NearestNeighbor;

			var rotate = RightAngleRotation(t);
			if (rotate.HasValue)
			{
				// Right angles (with or without scaling) rotate exactly, then resize.
				part.Mutate(c =>
				{
					c.Rotate(rotate.Value);
					if (c.GetCurrentSize() != size)
						c.Resize(size.Width, size.Height, sampler);
				});
				return new Bitmap(part);
			}

			var moved = t * Matrix3x2.CreateTranslation(-bounds.X, -bounds.Y);
			part.Mutate(c => c.Transform(new Rectangle(0, 0, width, height), moved, size, sampler));
			return new Bitmap(part);
		}

		private static RectangleF TransformedBounds(int width, int height, Matrix3x2 t)
		{
			var corners = new[] { new Vector2(0, 0), new Vector2(width, 0), new Vector2(0, height), new Vector2(width, height) };
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
			foreach (var corner in corners)
			{
				var p = Vector2.Transform(corner, t);
				minX = Math.Min(minX, p.X); minY = Math.Min(minY, p.Y);
				maxX = Math.Max(maxX, p.X); maxY = Math.Max(maxY, p.Y);
			}
			return new RectangleF(minX, minY, maxX - minX, maxY - minY);
		}

		// The right-angle rotation of a matrix that only rotates by a multiple of 90 degrees and scales positively.
		private static RotateMode? RightAngleRotation(Matrix3x2 t)
		{
			const float e = 1e-6f;
			if (Math.Abs(t.M12) < e && Math.Abs(t.M21) < e)
			{
				if (t.M11 > 0 && t.M22 > 0) return RotateMode.None;
				if (t.M11 < 0 && t.M22 < 0) return RotateMode.Rotate180;
			}
			if (Math.Abs(t.M11) < e && Math.Abs(t.M22) < e)
			{
				if (t.M12 > 0 && t.M21 < 0) return RotateMode.Rotate90;
				if (t.M12 < 0 && t.M21 > 0) return RotateMode.Rotate270;
			}
			return null;
		}

		/// <summary>Encodes the pixels into the stream at its position. Quality applies to JPEG only.</summary>
		public bool Compress(CompressFormat format, int quality, Stream stream)
		{
			if (format == CompressFormat.Png)
				Alive.SaveAsPng(stream, new PngEncoder());
			else
				Alive.SaveAsJpeg(stream, new JpegEncoder { Quality = Math.Clamp(quality, 1, 100) });
			return true;
		}

		public void SetPixel(int x, int y, Color color)
		{
			var argb = (uint)color.ToArgb();
			Alive[x, y] = new Rgba32((byte)(argb >> 16), (byte)(argb >> 8), (byte)argb, (byte)(argb >> 24));
		}

		public void Recycle()
		{
			Image?.Dispose();
			Image = null;
		}

		private Image<Rgba32> Alive => Image ?? throw new InvalidOperationException("Can't use a recycled bitmap");
	}
}
