using MvvmCross.Plugin.Messenger;

namespace Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message
{
    /// <summary>A link of the call's files is to be opened in a viewer.</summary>
    public class OpenLinkMessage : MvxMessage
    {
        public OpenLinkMessage(object sender) : base(sender)
        {
        }

        public string Link { get; set; }
        public bool LinkResolvedSuccessfully { get; set; }
    }
}
