namespace Zenvinex.Mobile.Fusion.Core.Utils
{
    public static partial class Constants
    {
        /// <summary>The back-stack name under which hosts push the photo annotate screens; OnPhotoAnnotationChangeMessage names it.</summary>
        public const string PHOTO_ANNOTATE_FRAGMENT = "PhotoAnnotateFragment";
    }
}
