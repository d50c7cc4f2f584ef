using MvvmCross.Plugin.Messenger;

namespace Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message
{
    /// <summary>A signature drawn on the pad, for the question whose model id it carries.</summary>
    public class SignatureCreatedMessage : MvxMessage
    {
        public SignatureCreatedMessage(object sender, string base64Png, string modelId) : base(sender)
        {
            Base64Png = base64Png;
            ModelId = modelId;
        }

        public string Base64Png { get; }
        public string ModelId { get; }
    }
}
