using MvvmCross.Plugin.Messenger;

namespace Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message
{
    /// <summary>Asks the platform to open a saved attachment in an external viewer.</summary>
    public class OpenFileMessage : MvxMessage
    {
        /// <param name="fileProvider">The FileProvider authority declared in the app's manifest.</param>
        public OpenFileMessage(object sender, string filePath, bool fileSavedSuccessfully, string fileProvider) : base(sender)
        {
            FilePath = filePath;
            FileSavedSuccessfully = fileSavedSuccessfully;
            FileProvider = fileProvider;
        }

        public string FilePath { get; }
        public bool FileSavedSuccessfully { get; }
        public string FileProvider { get; }
    }
}
