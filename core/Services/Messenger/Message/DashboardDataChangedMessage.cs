using MvvmCross.Plugin.Messenger;

namespace Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message
{
    /// <summary>Published after a sync brought a new data set; the dashboard rebuilds its pages if its menu changed.</summary>
    public class DashboardDataChangedMessage : MvxMessage
    {
        public DashboardDataChangedMessage(object sender) : base(sender)
        {
        }
    }
}
