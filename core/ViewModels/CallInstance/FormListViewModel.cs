using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance
{
    /// <summary>A started call's forms (the parameter is the call id).</summary>
    public class FormListViewModel : BaseCallInstanceViewModel, IMvxViewModel<int>
    {
        public FormListViewModel(LocalStore store) : base(store)
        {
        }

        public int CallId { get; private set; }

        public void Prepare(int callId) => CallId = callId;
    }
}
