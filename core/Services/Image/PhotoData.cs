using System.IO;

namespace Zenvinex.Mobile.Fusion.Core.Services.Image
{
	/// <summary>An encoded JPEG and its size in pixels.</summary>
	public class PhotoData
	{
		public MemoryStream Data { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
	}
}
