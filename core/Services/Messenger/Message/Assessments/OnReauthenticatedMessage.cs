using MvvmCross.Plugin.Messenger;

namespace Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message.Assessments
{
    /// <summary>Published when the user has signed in again; the screen that asked for it resumes its sync.</summary>
    public class OnReauthenticatedMessage : MvxMessage
    {
        public OnReauthenticatedMessage(object sender) : base(sender)
        {
        }
    }
}
