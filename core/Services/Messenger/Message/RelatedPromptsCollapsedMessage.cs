using MvvmCross.Plugin.Messenger;

namespace Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message
{
    /// <summary>The related prompts above a question list collapsed: the lists keep their first visible row.</summary>
    public class RelatedPromptsCollapsedMessage : MvxMessage
    {
        public RelatedPromptsCollapsedMessage(object sender) : base(sender)
        {
        }
    }
}
