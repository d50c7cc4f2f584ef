namespace Zenvinex.Mobile.Fusion.Core.Services.NativeFileReader
{
	public interface INativeFileReaderService
	{
		/// <summary>fileProvider is a FileProvider authority declared in the app manifest.</summary>
		void OpenPDFFile(string filePath, string fileProvider);
	}
}
