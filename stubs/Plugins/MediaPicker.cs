// Stand-in for Xamarin.Essentials' MediaPicker camera capture: the photo is the file the device last took (the host's `photo PATH`), null when it took none.
using System.Threading.Tasks;
using Android.Host;

namespace Xamarin.Essentials
{
    public static partial class MediaPicker
    {
        public static Task<FileResult> CapturePhotoAsync()
        {
            var path = AndroidHost.Current?.PhotoPath;
            return Task.FromResult(string.IsNullOrEmpty(path) ? null : new FileResult(path));
        }
    }

    public partial class FileResult
    {
        public FileResult(string fullPath) => FullPath = fullPath;

        public string FullPath { get; }
    }
}
