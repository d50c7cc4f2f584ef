using MvvmCross.ViewModels;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.FocusSkus
{
    /// <summary>The focus plan of a call (the parameter); its products come with the focus plan screen.</summary>
    public class InternalFocusPlanViewModel : MvxViewModel<int>
    {
        public int CallId { get; private set; }

        public override void Prepare(int callId) => CallId = callId;
    }
}
