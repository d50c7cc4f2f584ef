using MvvmCross.Plugin.Messenger;

namespace Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message
{
    /// <summary>An answer was kept in its call: the form list's progress follows.</summary>
    public class AnswerSavedMessage : MvxMessage
    {
        public AnswerSavedMessage(object sender) : base(sender)
        {
        }
    }
}
