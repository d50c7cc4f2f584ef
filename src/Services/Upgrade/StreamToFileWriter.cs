/*
 * WriteDataToFile returns false for any input, DeletePreviousFiles does nothing, and FullPathToApk
 * is never assigned in this class, so it reads null.
 */
namespace Zenvinex.Mobile.Fusion.Android.Services.Upgrade
{
    public class StreamToFileWriter
    {
        public string FullPathToApk { get; private set; }

        public bool WriteDataToFile(string versionNumber, string internalDirectoryPath, byte[] data)
        {
            return false;
        }

        public void DeletePreviousFiles(string fullDirectoryPath)
        {
        }
    }
}
