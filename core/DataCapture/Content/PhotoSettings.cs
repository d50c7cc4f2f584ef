namespace Zenvinex.Mobile.Fusion.Core.DataCapture.Content
{
	/// <summary>JPEG settings worked out from the first camera photo and kept across sessions.</summary>
	public class PhotoSettings
	{
		public bool CompressionCalulated { get; set; }
		public int CompressionQualityAndroid { get; set; } = 85;
		/// <summary>Upper bound of a stored photo, in KB.</summary>
		public int MaxImageFileSize { get; set; } = 500;
	}
}
