using MvvmCross.ViewModels;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels
{
    /// <summary>The completion summary of a call (the parameter); its rows come with the summary screen.</summary>
    public class CallCompletionSummaryViewModel : MvxViewModel<int>
    {
        public int CallId { get; private set; }

        public override void Prepare(int callId) => CallId = callId;
    }
}
