using MvvmCross.Plugin.Messenger;

namespace Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message.RelatedRecords
{
    /// <summary>A call's related records changed: the record lists reload.</summary>
    public class ReloadRelatedRecordsMessage : MvxMessage
    {
        public ReloadRelatedRecordsMessage(object sender) : base(sender)
        {
        }
    }
}
