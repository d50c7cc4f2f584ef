/*
 * Reads the prompts of the call's target from the data set once, in Prepare; a missing target or
 * prompt list yields an empty list, so Prompts is never null after Prepare.
 */
using System.Collections.Generic;
using System.Linq;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.Prompts
{
    /// <summary>The prompts of a call's target (the parameter is the call id).</summary>
    public class PromptsListViewModel : MvxViewModel<int>
    {
        private readonly LocalStore _store;

        public PromptsListViewModel(LocalStore store)
        {
            _store = store;
        }

        public List<string> Prompts { get; private set; }

        public override void Prepare(int callId)
        {
            Prompts = _store.ReadDataSet().TargetOf(callId)?.Prompts ?? new List<string>();
        }
    }
}
