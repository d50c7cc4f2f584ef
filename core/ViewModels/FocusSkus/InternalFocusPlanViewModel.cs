using System.Linq;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Newtonsoft.Json.Linq;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.FocusSkus
{
    /// <summary>A focus product of the call and whether the user found it in place.</summary>
    public class FocusPlanItem : MvxNotifyPropertyChanged
    {
        private bool _inPlace;

        public string Name { get; init; }

        public bool InPlace
        {
            get => _inPlace;
            set
            {
                SetProperty(ref _inPlace, value);
                RaisePropertyChanged(nameof(State));
            }
        }

        public string State => InPlace ? "In place" : "Not in place";
    }

    /// <summary>
    /// The focus plan of a call (the parameter): its focus products, each ticked when found in place. The ticks
    /// are kept in the call's record under "focus" ({"name"} each) when the user is done.
    /// </summary>
    public class InternalFocusPlanViewModel : MvxViewModel<int>
    {
        private readonly LocalStore _store;

        public InternalFocusPlanViewModel(LocalStore store)
        {
            _store = store;
        }

        public int CallId { get; private set; }

        public MvxObservableCollection<FocusPlanItem> Items { get; } = new MvxObservableCollection<FocusPlanItem>();

        public IMvxCommand<FocusPlanItem> ToggleCommand => new MvxCommand<FocusPlanItem>(item => item.InPlace = !item.InPlace);

        public IMvxCommand DoneCommand => new MvxCommand(() =>
        {
            LocalCallRecords.Update(_store, CallId, "focus", focus =>
            {
                focus.Clear();
                foreach (var item in Items.Where(i => i.InPlace))
                    focus.Add(new JObject { ["name"] = item.Name });
            });
            Mvx.IoCProvider.Resolve<IMvxNavigationService>().Close(this);
        });

        public override void Prepare(int callId)
        {
            CallId = callId;
            var inPlace = LocalCallRecords.Items(_store, callId, "focus").Select(f => (string)f["name"]).ToList();
            var skus = _store.ReadDataSet().Calls.FirstOrDefault(c => c.Id == callId)?.FocusSkus ?? new System.Collections.Generic.List<string>();
            Items.ReplaceWith(skus.Select(s => new FocusPlanItem { Name = s, InPlace = inPlace.Contains(s) }));
        }
    }
}
