/*
 * A view model whose parameter is a call id: Prepare stores the id before Initialize runs.
 * Initialize builds every row on a worker thread and swaps them into Rows at once. The summary
 * lists the call's target, one answered-count row per form and, when any grid forms exist, one
 * status row per attribute followed by a legend. Answers with an empty value never count.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallSummary.Templates;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels
{
    /// <summary>The completion summary of a call (the parameter): its target, each form's answers and the grids' attributes.</summary>
    public class CallCompletionSummaryViewModel : MvxViewModel<int>
    {
        private readonly LocalStore _store;
        private bool _isBusy;

        public CallCompletionSummaryViewModel(LocalStore store)
        {
            _store = store;
        }

        public int CallId { get; private set; }

        public bool IsBusy
        {
            get => _isBusy;
            private set => SetProperty(ref _isBusy, value);
        }

        public MvxObservableCollection<object> Rows { get; } = new MvxObservableCollection<object>();

        /// <summary>
        /// Each read creates a new command, which resolves the navigation service from the IoC
        /// container when run.
        /// </summary>
        public IMvxCommand CloseCommand => new MvxCommand(() => Mvx.IoCProvider.Resolve<IMvxNavigationService>().Close(this));

        public override void Prepare(int callId) => CallId = callId;

        public override async Task Initialize()
        {
            IsBusy = true;
            // Summary reads the store off the UI thread, and ReplaceWith then swaps the
            // collection's contents in one step.
            Rows.ReplaceWith(await Task.Run(Summary));
            IsBusy = false;
        }

        private List<object> Summary()
        {
            var dataSet = _store.ReadDataSet();
            var target = dataSet.TargetOf(CallId);
            // Answers whose "value" is null or empty are dropped before any counting.
            var answers = LocalCallRecords.Items(_store, CallId, LocalAnswers.Answers).Where(a => !string.IsNullOrEmpty((string)a["value"])).ToList();
            var rows = new List<object> { new CallSummarySectionHeadingViewModel("Target"), new CallSummaryTargetViewModel(target?.Name, target?.Address), new CallSummarySectionHeadingViewModel("Results") };
            foreach (var form in dataSet.Forms)
            {
                var asked = form.Asked().ToList();
                // A question counts only when an answer matches its form, question and item ids.
                // The int? casts give null for missing keys, so such answers never match.
                var given = asked.Count(q => answers.Any(a => (int?)a["formId"] == form.Id && (int?)a["questionId"] == q.Question.Id && (int?)a["itemId"] == q.ItemId));
                rows.Add(new CallSummaryResultViewModel(form.Name, given + " of " + asked.Count + " answered"));
            }
            // Each item of each grid form is paired with its form, so its answers can be matched
            // on both ids.
            var items = dataSet.Forms.Where(f => f.IsGrid).SelectMany(f => f.Items.Select(i => (Form: f, Item: i))).ToList();
            // Without grid items, neither the attribute section nor the legend is added.
            if (items.Count == 0)
                return rows;
            rows.Add(new CallSummarySectionHeadingViewModel("Attribute results"));
            // Attributes are de-duplicated and sorted ascending.
            foreach (var attribute in items.SelectMany(i => i.Item.Attributes).Distinct().OrderBy(a => a))
            {
                var withIt = items.Where(i => i.Item.Attributes.Contains(attribute)).ToList();
                // Each item carrying the attribute adds its form's question count. For example,
                // two such items in a 5-question form give 10.
                var asked = withIt.Sum(i => i.Form.Questions.Count);
                // Any answer for a matching form and item counts, whichever question it answers.
                var given = answers.Count(a => withIt.Any(i => (int?)a["formId"] == i.Form.Id && (int?)a["itemId"] == i.Item.Id));
                // The check for all answered comes first, so 0 asked and 0 given shows "[+]". With
                // 10 asked and 4 given, the row shows "[~]" and "4 of 10 answered".
                rows.Add(new CallSummaryAttributeResultViewModel(attribute, given == asked ? "[+]" : given == 0 ? "[-]" : "[~]", given + " of " + asked + " answered"));
            }
            rows.Add(new AttributeResultLegendViewModel("[+] all answered  [~] partly answered  [-] not answered"));
            return rows;
        }
    }
}
