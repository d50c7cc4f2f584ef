/*
 * Adds the signature and photo controls, which both keep an image file path as the answer. A
 * signature arrives as a messenger message once Loaded has subscribed; a photo comes from the
 * device camera through TakePhotoCommand. Both file names are built from the call id and ModelId
 * under the store folder, so each control always uses one fixed path.
 */
using System;
using System.IO;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Zenvinex.Mobile.Fusion.Core.Services.Image;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.QuestionControls.ReadOnlyQuestionControls;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.QuestionControls.Signature
{
    /// <summary>Signed on the pad the screen opens for ModelId; the answer is the signature's PNG file.</summary>
    public class SignatureQuestionViewModel : QuestionControlViewModel
    {
        /// <summary>
        /// Held in a field so the subscription stays alive, since the MvvmCross messenger keeps
        /// subscribers by weak reference by default.
        /// </summary>
        private MvxSubscriptionToken _token;

        protected override void Loaded() =>
            _token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<SignatureCreatedMessage>(OnSignature);

        private void OnSignature(SignatureCreatedMessage message)
        {
            // Every signature control receives every message, so a message for another control's
            // ModelId is ignored.
            if (message.ModelId != ModelId)
                return;
            // E.g. call 7 and ModelId 5-12- give signatures/7-5-12-.png, which replaces any
            // earlier file; the folder is created first, and setting Answer saves the path like
            // any other answer.
            var path = Path.Combine(Store.Folder, "signatures", Key.CallId + "-" + ModelId + ".png");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, Convert.FromBase64String(message.Base64Png));
            Answer = path;
        }
    }

    public class SignatureQuestionFocusViewModel : SignatureQuestionViewModel
    {
    }

    public class SignatureQuestionViewModelReadOnly : ReadOnlyQuestionViewModel
    {
    }
}

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.QuestionControls.Photo
{
    /// <summary>A camera photo, readied for upload by PhotoProcessor; the answer is its file.</summary>
    public class PhotoQuestionViewModelAndroid : QuestionControlViewModel
    {
        public IMvxCommand TakePhotoCommand => new MvxAsyncCommand(async () =>
        {
            var photo = await Xamarin.Essentials.MediaPicker.CapturePhotoAsync();
            // A cancelled capture gives no photo and leaves the answer as it was.
            if (photo != null)
                Answer = await PhotoProcessor.Process(photo.FullPath, Path.Combine(Store.Folder, "photos", Key.CallId + "-" + ModelId + ".jpg"));
        });

        /// <summary>The thumbnail opens the photo full screen.</summary>
        public IMvxCommand ExpandPhotoCommand => new MvxCommand(() =>
        {
            // Nothing opens until there is a photo path in the answer.
            if (!string.IsNullOrEmpty(Answer))
                Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<ExpandedPictureViewModel, string>(Answer);
        });
    }

    public class PhotoFocusQuestionViewModel : PhotoQuestionViewModelAndroid
    {
    }

    public class PhotoQuestionViewModelReadOnly : ReadOnlyQuestionViewModel
    {
    }
}
