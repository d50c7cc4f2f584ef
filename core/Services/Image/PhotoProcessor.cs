using System.IO;
using System.Threading.Tasks;
using MvvmCross;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Content;
using Zenvinex.Mobile.Fusion.Core.DataStore.Interfaces;
using Zenvinex.Mobile.Fusion.Core.Services.Exif;
using Zenvinex.Mobile.Fusion.Core.Services.NativeLocation;

namespace Zenvinex.Mobile.Fusion.Core.Services.Image
{
    /// <summary>Readies a camera photo for upload through the services the platform registers.</summary>
    public static class PhotoProcessor
    {
        /// <summary>
        /// Copies the photo to target, geotags it, turns it upright by its EXIF orientation, scales it to 1152 px
        /// and compresses it under PhotoSettings.MaxImageFileSize, then writes its EXIF data back.
        /// </summary>
        public static async Task<string> Process(string source, string target)
        {
            var exifWriter = Mvx.IoCProvider.Resolve<IExifWriter>();
            var resizer = Mvx.IoCProvider.Resolve<IImageResizer>();
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(source, target, true);

            var exif = exifWriter.CopyExifData(target, PictureSource.Camera);
            var location = await Mvx.IoCProvider.Resolve<ILocationService>().FetchLocation();
            // On timeout the service gives an empty fix (0, 0): geotagging failed.
            if (location != null && location.Latitude == 0 && location.Longitude == 0)
                location = null;
            exif = exifWriter.WriteLocationExifData(target, location, exif);

            using (var original = new MemoryStream(File.ReadAllBytes(target)))
                File.WriteAllBytes(target, Mvx.IoCProvider.Resolve<IImageOrientationCorrector>().CorrectRotation(exif.Orientation ?? "0", original).ToArray());

            var photo = resizer.ResizeImage(PictureSource.Camera, target);
            var settings = Mvx.IoCProvider.Resolve<IRepository>().GetPhotoSettings();
            for (var quality = settings.CompressionQualityAndroid - 10; photo.Data.Length / 1024 > settings.MaxImageFileSize && quality > 0; quality -= 10)
            {
                photo.Data.Position = 0;
                photo = resizer.CompressImage(photo.Data, quality);
            }
            File.WriteAllBytes(target, photo.Data.ToArray());
            exifWriter.WriteExifDataToImage(target, exif, true);
            return target;
        }
    }
}
