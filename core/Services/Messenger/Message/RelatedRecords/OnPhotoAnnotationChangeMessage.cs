using MvvmCross.Plugin.Messenger;

namespace Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message.RelatedRecords
{
    /// <summary>A photo annotation was saved or dropped.</summary>
    public class OnPhotoAnnotationChangeMessage : MvxMessage
    {
        public OnPhotoAnnotationChangeMessage(object sender) : base(sender)
        {
        }

        /// <summary>The back-stack name the annotate screen was pushed under (Constants.PHOTO_ANNOTATE_FRAGMENT).</summary>
        public string FragmentTag { get; set; }
    }
}
