/*
 * Names the answer by form, question and optional item id; it is published through the MvvmCross
 * messenger with its sender given to the constructor.
 */
using MvvmCross.Plugin.Messenger;

namespace Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message.RelatedRecords
{
    /// <summary>An answer is to be audited.</summary>
    public class OnAuditAnswerMessage : MvxMessage
    {
        public OnAuditAnswerMessage(object sender) : base(sender)
        {
        }

        public int FormId { get; set; }
        public int QuestionId { get; set; }
        public int? ItemId { get; set; }
    }
}
