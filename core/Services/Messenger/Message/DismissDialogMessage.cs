using MvvmCross.Plugin.Messenger;

namespace Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message
{
    /// <summary>Closes the calls list's attribute filter dialog without applying it.</summary>
    public class DismissDialogMessage : MvxMessage
    {
        public DismissDialogMessage(object sender) : base(sender)
        {
        }
    }
}
