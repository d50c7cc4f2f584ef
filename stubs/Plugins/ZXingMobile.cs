// Stand-in for ZXing.Net.Mobile's camera scanner: the scan gives the text the device last read (the host's `scan TEXT`), null when it read nothing.
using System.Threading.Tasks;
using Android.Host;
using Android.Views;
using ZXing;

namespace ZXing.Mobile
{
    public partial class MobileBarcodeScanningOptions
    {
        public bool AutoRotate { get; set; }
    }

    public partial class MobileBarcodeScanner
    {
        public bool UseCustomOverlay { get; set; }

        public View CustomOverlay { get; set; }

        /// <summary>A QR code with the text the device last read; null (cancelled) when it read none.</summary>
        public Task<Result> Scan(MobileBarcodeScanningOptions options)
        {
            var text = AndroidHost.Current?.ScannedText;
            return Task.FromResult(string.IsNullOrEmpty(text) ? null : new Result(text, null, null, BarcodeFormat.QR_CODE));
        }
    }
}
