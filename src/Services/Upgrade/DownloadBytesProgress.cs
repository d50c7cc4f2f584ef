/*
 * Immutable snapshot of a download's byte counts, with a derived completion fraction and a
 * finished flag.
 */
namespace Zenvinex.Mobile.Fusion.Android.Services.Upgrade
{
    public class DownloadBytesProgress
    {
        public DownloadBytesProgress(string fileName, int bytesReceived, int totalBytes)
        {
            Filename = fileName;
            BytesReceived = bytesReceived;
            TotalBytes = totalBytes;
        }

        public int TotalBytes { get; private set; }

        public int BytesReceived { get; private set; }

        /// <summary>
        /// A fraction from 0 to 1, not a percentage: 2048 of 4096 gives 0.5. With TotalBytes 0 the
        /// float division gives NaN or infinity instead of throwing.
        /// </summary>
        public float PercentComplete => (float)BytesReceived / TotalBytes;

        public string Filename { get; private set; }

        public bool IsFinished => BytesReceived == TotalBytes;
    }
}
