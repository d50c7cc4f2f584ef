using MvvmCross.Plugin.Messenger;

namespace Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message
{
    /// <summary>Closes the calls list's attribute filter dialog; the list shows the filter in force.</summary>
    public class DismissDialogMessage : MvxMessage
    {
        public DismissDialogMessage(object sender) : base(sender)
        {
        }
    }
}
