/*
 * Downloads a URL fully into memory in reads of up to 4096 bytes and reports cumulative progress
 * after each read. It aborts with a WebException if the device reports no connectivity after a
 * read.
 */
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System;
using Plugin.Connectivity;

namespace Zenvinex.Mobile.Fusion.Android.Services.Upgrade
{
    public class DownloadHelper
    {
        public static readonly int BufferSize = 4096;
        /// <summary>
        /// Returns the whole body as one array, so memory use grows with the file size; the
        /// Filename in each progress report carries the URL.
        /// </summary>
        public static async Task<byte[]> CreateDownloadTask(string urlToDownload, IProgress<DownloadBytesProgress> progessReporter)
        {
            var receivedBytes = 0;
           using var client = new WebClient();
            
            using (var stream = await client.OpenReadTaskAsync(urlToDownload))
            {
                using (var ms = new MemoryStream())
                {
                    var buffer = new byte[BufferSize];
                    var read = 0;
                    // Without a Content-Length header (a chunked answer) the total stays 0. A size
                    // over int.MaxValue also leaves it 0.
                    int.TryParse(client.ResponseHeaders[HttpResponseHeader.ContentLength], out var totalBytes);
                    while ((read = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                    {
                        // Checked after a read succeeds and before its bytes are stored, so the
                        // bytes of that read are dropped when this throws.
                        if (!CrossConnectivity.Current.IsConnected)
                        {
                            throw new WebException("Network connection was lost check your devices conectivity");
                        }

                        ms.Write(buffer, 0, read);
                        receivedBytes += read;

                        if (progessReporter != null)
                        {
                            // The counts are cumulative. A 10000-byte body read in full buffers
                            // reports 4096, 8192 and then 10000, though a read may return fewer
                            // bytes.
                            var args = new DownloadBytesProgress(urlToDownload, receivedBytes, totalBytes);
                            progessReporter.Report(args);

                        }
                    }
                    return ms.ToArray();
                }
            }
        }
    }
}
