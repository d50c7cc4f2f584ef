using MvvmCross.ViewModels;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.Prompts
{
    /// <summary>The prompts of a call (the parameter); its list comes with the prompts screen.</summary>
    public class PromptsListViewModel : MvxViewModel<int>
    {
        public int CallId { get; private set; }

        public override void Prepare(int callId) => CallId = callId;
    }
}
