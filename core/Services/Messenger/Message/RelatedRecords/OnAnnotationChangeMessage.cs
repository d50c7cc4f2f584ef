/*
 * Carries the form, question and optional item ids plus the IsAudited flag; subscribers receive it
 * through the MvvmCross messenger, with the sender set at construction.
 */
using MvvmCross.Plugin.Messenger;

namespace Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message.RelatedRecords
{
    /// <summary>An audit annotation of a question changed.</summary>
    public class OnAnnotationChangeMessage : MvxMessage
    {
        public OnAnnotationChangeMessage(object sender) : base(sender)
        {
        }

        public int FormId { get; set; }
        public int Questionid { get; set; }
        public int? ItemId { get; set; }
        public bool IsAudited { get; set; }
    }
}
