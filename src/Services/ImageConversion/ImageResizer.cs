/*
 * Shrinks photos so the longer side becomes 1152 pixels, then JPEG-encodes them. The quality is
 * found by stepping down from 100 until the encoding falls below a size limit. For camera photos
 * that quality is computed once, stored in the repository's photo settings and reused later.
 * Gallery photos have it computed on every call. Results come back as `PhotoData` holding the
 * encoded stream and the final dimensions.
 */
using System;
using System.Drawing;
using System.IO;
using Android.Content.Res;
using Android.Graphics;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Content;
using Zenvinex.Mobile.Fusion.Core.DataStore.Interfaces;
using Zenvinex.Mobile.Fusion.Core.Services.Image;
using Java.IO;
using MvvmCross;

namespace Zenvinex.Mobile.Fusion.Android.Services.ImageConversion
{
	public class ImageResizer : IImageResizer
	{
		private const int ToKilobyte = 1024; // KB
		
		public bool CheckFileExists(string filePath)
		{
			return new Java.IO.File(filePath).Exists();
		}

		public bool ImageResizeRequired(string filePath, int maxFileSize)
		{
			// Integer division floors the size: 2047 bytes counts as 1 KB. A resize is required
			// only when the size is strictly greater than `maxFileSize`.
			return (int)(GetFile(filePath).Length() / ToKilobyte) > maxFileSize;
		}

		public Size GetSize(string filePath)
		{
			var newFile = GetFile(filePath);
			// The whole image is decoded just to read its width and height.
			var bm = GetPhotoBitmap(newFile.AbsolutePath);

			return new Size(bm.Width, bm.Height);
		}

		public PhotoData ResizeImage(PictureSource pictureSource, string filePath)
		{

			var file = GetFile(filePath);
			var repository = Mvx.IoCProvider.Resolve<IRepository>();
			var photoSettings = repository.GetPhotoSettings();

			if (pictureSource == PictureSource.Camera)
			{
				// Once the flag is saved as true, later camera photos skip measurement and reuse
				// the stored quality.
				if (!photoSettings.CompressionCalulated)
				{

					var orginalbitmap = GetPhotoBitmap(file.AbsolutePath);

					// The quality is measured on the rescaled bitmap, because that is what
					// CompressAndRescaleImage encodes.
					var rescaledBitmap = RescaleImage(orginalbitmap, GetOrientation(orginalbitmap.Width, orginalbitmap.Height));
					photoSettings.CompressionQualityAndroid = CalculateCompression(rescaledBitmap, photoSettings);

					rescaledBitmap.Recycle();
					orginalbitmap.Recycle();

					photoSettings.CompressionCalulated = true;
					repository.UpdatePhotoSettings(photoSettings);
				}

				var bitmap = GetPhotoBitmap(file.AbsolutePath);

				return CompressAndRescaleImage(bitmap, photoSettings.CompressionQualityAndroid);
			}
			else
			{
				var bitmap = GetPhotoBitmap(file.AbsolutePath);
				var rescaledBitmap = RescaleImage(bitmap, GetOrientation(bitmap.Width, bitmap.Height));
				var compressionAmount = CalculateCompression(rescaledBitmap, photoSettings);
				// A bitmap already at the target size can come back as the same object.
				if (rescaledBitmap != bitmap)
					rescaledBitmap.Recycle();

				return CompressAndRescaleImage(bitmap, compressionAmount);
			}
		}

		public Bitmap GetPhotoBitmap(string imagePath)
		{
			var options = new BitmapFactory.Options
							  {
								  InScaled = false,
								  InPreferredConfig = Bitmap.Config.Argb8888
							  };
			return BitmapFactory.DecodeFile(imagePath, options);
		}

		/// <summary>
		/// `newFileSize` starts at the limit, so the loop runs at least once. The quality drops by
		/// 5 after every attempt, so the returned value is 5 below the last one tried. For example,
		/// with a limit of 500 KB, quality 100 gives 600 KB and 95 gives 400 KB, so 90 is returned.
		/// If the size never falls below the limit, the last attempt is at 50 and 45 is returned.
		/// </summary>
		public int CalculateCompression(Bitmap bitmap, PhotoSettings photoSettings)
		{
			var maxImageFileSize = photoSettings.MaxImageFileSize;
			var newFileSize = photoSettings.MaxImageFileSize;
			var compressionAmount = 100;
			var memoryStream = new MemoryStream();

			while (newFileSize >= maxImageFileSize && compressionAmount >= 50)
			{
				memoryStream.SetLength(0);
				bitmap.Compress(Bitmap.CompressFormat.Jpeg, compressionAmount, memoryStream);
				// The cast applies to `Length` before the division, so the size is truncated to
				// whole kilobytes.
				newFileSize = (int)memoryStream.Length / ToKilobyte;
				compressionAmount -= 5;
			}
			return compressionAmount;
		}

		private PhotoData CompressAndRescaleImage(Bitmap bitmap, int compressionAmount)
		{
			// Rescaling creates a new bitmap. Both it and the original are recycled below.
			var originalBitmap = bitmap;
			bitmap = RescaleImage(bitmap, GetOrientation(bitmap.Width, bitmap.Height));

			var photoData = new PhotoData
			{
				Height = bitmap.Height,
				Width = bitmap.Width
			};

			
			var memoryStream = new MemoryStream();
			bitmap.Compress(Bitmap.CompressFormat.Jpeg, compressionAmount, memoryStream);
			bitmap.Recycle();
			originalBitmap.Recycle();
			photoData.Data = memoryStream;

			return photoData;
		}

		public Java.IO.File GetFile(string filePath)
		{
			return new Java.IO.File(filePath);
		}

		/// <summary>
		/// A square image counts as Portrait.
		/// </summary>
		public Orientation GetOrientation(int width, int height)
		{
			if (width > height)
			{
				return Orientation.Landscape;
			}
			return Orientation.Portrait;
		}

		/// <summary>
		/// Each axis is scaled to its target separately. For example, 4000x3000 becomes 1152x864,
		/// with both factors 0.288. Images smaller than the target are enlarged. The final true
		/// argument turns on filtering while scaling.
		/// </summary>
		public Bitmap RescaleImage(Bitmap photoBitmap, Orientation orientation)
		{
			var newDimensions = GetRequiredXyDimensions(photoBitmap.Width, photoBitmap.Height);

			int maxNewHeight;
			int maxNewWidth;

			if(orientation.Equals(Orientation.Portrait))
			{
				maxNewWidth = newDimensions.Item1;
				maxNewHeight = newDimensions.Item2;
			}
			else
			{
				maxNewWidth = newDimensions.Item1;
				maxNewHeight = newDimensions.Item2;
			}

			var originalWidth = photoBitmap.Width;
			var originalHeight = photoBitmap.Height;
			
			var resizeWidth = (float)maxNewWidth  / originalWidth;
			var resizeHeight = (float)maxNewHeight / originalHeight;

			var  matrix = new Matrix();
			matrix.PostScale(resizeWidth, resizeHeight);

			return Bitmap.CreateBitmap(photoBitmap, 0, 0, originalWidth, originalHeight, matrix, true);
		}
		
		/// <summary>
		/// The longer side becomes 1152 and the shorter keeps the aspect ratio, using integer
		/// division. For example, 3000x4000 gives 864x1152, and 2000x2000 gives 1152x1152.
		/// </summary>
		public Tuple<int, int> GetRequiredXyDimensions(int originalWidth, int originalHeight)
		{

			var width = originalWidth >= originalHeight
				? 1152
				: (1152 * originalWidth) / originalHeight;
			
			var height = originalWidth < originalHeight
				? 1152
				: (1152 * originalHeight) / originalWidth;

			return new Tuple<int, int>(width, height);
		}

		public PhotoData CompressImage(MemoryStream memoryStream, int compression)
		{
			var bitmap = BitmapFactory.DecodeStream(memoryStream);
			// The decode reads from the stream's current position. The stream is then emptied, so
			// the new JPEG replaces the bytes that were just read.
			memoryStream.SetLength(0);
			bitmap.Compress(Bitmap.CompressFormat.Jpeg, compression, memoryStream);
			bitmap.Recycle();
			return MakePhotoDataModel(memoryStream, bitmap.Width, bitmap.Height);
		}

		public PhotoData CompressImage(string path, int compression)
		{
			var file = GetFile(path);
			var bitmap = GetPhotoBitmap(file.AbsolutePath);
			var memoryStream = new MemoryStream();
			bitmap.Compress(Bitmap.CompressFormat.Jpeg, compression, memoryStream);
			bitmap.Recycle();
			return MakePhotoDataModel(memoryStream, bitmap.Width, bitmap.Height);
		}

		public PhotoData MemoryStreamToPhotoDataModel(MemoryStream memoryStream)
		{
			// The bitmap is decoded only to read its dimensions. The returned `PhotoData` wraps
			// this same stream instance.
			var bitmap = BitmapFactory.DecodeStream(memoryStream);
			bitmap.Recycle();
			return MakePhotoDataModel(memoryStream, bitmap.Width, bitmap.Height);
		}

		public PhotoData MakePhotoDataModel(MemoryStream memoryStream, int imageWidth, int imageHeight)
		{
			// The stream is stored by reference, so the caller and the `PhotoData` share one
			// stream.
			return new PhotoData()
			{
				Data = memoryStream,
				Width = imageWidth,
				Height = imageHeight
			};
		}
	}
}
