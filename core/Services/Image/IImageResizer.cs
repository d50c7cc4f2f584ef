using System.Drawing;
using System.IO;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Content;

namespace Zenvinex.Mobile.Fusion.Core.Services.Image
{
	/// <summary>Scales photos to 1152 px on the longer side and compresses them to JPEG.</summary>
	public interface IImageResizer
	{
		bool CheckFileExists(string filePath);
		bool ImageResizeRequired(string filePath, int maxFileSize);
		Size GetSize(string filePath);
		PhotoData ResizeImage(PictureSource pictureSource, string filePath);
		PhotoData CompressImage(MemoryStream memoryStream, int compression);
		PhotoData CompressImage(string path, int compression);
		PhotoData MemoryStreamToPhotoDataModel(MemoryStream memoryStream);
	}
}
