using MvvmCross.Plugin.Messenger;
using Zenvinex.Mobile.Fusion.Core.ViewModels;

namespace Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message
{
    /// <summary>A sync or upload asked for from the call pane; the calls list runs it.</summary>
    public class SyncRequestMessage : MvxMessage
    {
        public SyncRequestMessage(object sender, SyncType syncType) : base(sender)
        {
            SyncType = syncType;
        }

        public SyncType SyncType { get; }
    }
}
