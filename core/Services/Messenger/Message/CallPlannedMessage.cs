using MvvmCross.Plugin.Messenger;

namespace Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message
{
    /// <summary>A call's planned date changed: its Details tab reads the call again.</summary>
    public class CallPlannedMessage : MvxMessage
    {
        public CallPlannedMessage(object sender) : base(sender)
        {
        }
    }
}
