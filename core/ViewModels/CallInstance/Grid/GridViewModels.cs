/*
 * Lets a grid form, whose answers are kept per question and per item, be answered from two angles.
 * The landing page keeps the FormRequest from Prepare and passes it to either list.
 * QuestionByItemViewModel lists questions and opens a pane with one control per visible item,
 * while ItemByQuestionViewModel lists visible items and opens a pane with one control per
 * question. A GridPane carries the call, the form, the picked question or item id and the item ids
 * in scope, and the pane's Prepare must run before its Load method. Each control's AnswerKey holds
 * its item id, which is how panes match audit refreshes.
 */
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Forms;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.QuestionControls;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.Grid
{
    /// <summary>A grid form's landing page: answer it question by question, or item by item.</summary>
    public class GridLandingPageViewModel : BaseCallInstanceViewModel, IMvxViewModel<FormRequest>
    {
        private FormRequest _request;

        public GridLandingPageViewModel(LocalStore store) : base(store)
        {
            // Both commands send the request stored by Prepare, so Prepare must run before either
            // is used.
            ByQuestionCommand = new MvxCommand(() => Navigation.Navigate<QuestionByItemViewModel, FormRequest>(_request));
            ByItemCommand = new MvxCommand(() => Navigation.Navigate<ItemByQuestionViewModel, FormRequest>(_request));
        }

        public string FormName { get; private set; }

        public IMvxCommand ByQuestionCommand { get; }

        public IMvxCommand ByItemCommand { get; }

        public void Prepare(FormRequest request)
        {
            _request = request;
            // FormName stays null when the data set has no form with the requested id.
            FormName = Store.ReadDataSet().Forms.FirstOrDefault(f => f.Id == request.FormId)?.Name;
        }
    }

    /// <summary>A grid's questions; picking one answers it for every item the filters leave.</summary>
    public class QuestionByItemViewModel : GridViewModel
    {
        /// <summary>
        /// The question opened last, kept so that a filter change on a tablet can reopen it; 0
        /// means none has been opened yet.
        /// </summary>
        private int _questionId;

        public QuestionByItemViewModel(LocalStore store) : base(store)
        {
        }

        public QuestionByItemViewModel QuestionByItemViewModelHydrator { get; set; }
        public QuestionByItemItemViewModel QuestionByItemItemViewModelHydrator { get; set; }
        public FileListViewModel FileListViewModelHydrator { get; set; }

        /// <summary>Opens the question's pane, for the items the filters leave.</summary>
        public Task EnterQuestion(int questionId)
        {
            _questionId = questionId;
            // The pane's Id is the question id and its ItemIds are the items the filters leave
            // now, so filtered-out items get no control; e.g. visible items 3 and 8 give a pane
            // with two answer controls for this question.
            return Navigation.Navigate<QuestionByItemItemViewModel, GridPane>(new GridPane(CallId, Form.Id, questionId, VisibleItems.Select(i => i.Id).ToList()));
        }

        /// <summary>
        /// Passes an audit change on to the open pane; a null child is ignored.
        /// </summary>
        public void RefreshAuditAnnotations(QuestionByItemItemViewModel child, int formId, int questionId, int? itemId, bool isAudited) =>
            child?.RefreshAuditData(formId, questionId, itemId, isAudited);

        /// <summary>
        /// Rows are all of the form's questions whatever the filters; only the pane's items follow
        /// the filters.
        /// </summary>
        protected override void LoadRows() => Rows.ReplaceWith(Form.Questions.Select(q => new GridRow { Id = q.Id, Title = q.Text }));

        protected override Task Open(int id) => EnterQuestion(id);

        protected override void FiltersChanged()
        {
            // On a tablet, the last question's pane is rebuilt with the new visible items after a
            // filter change; on a phone, or before any question has been opened, nothing is
            // redone.
            if (_questionId != 0 && DeviceHelper.IsTabletIdiom)
                _ = EnterQuestion(_questionId);
        }
    }

    /// <summary>A grid's items the filters leave; picking one answers all the questions for it.</summary>
    public class ItemByQuestionViewModel : GridViewModel
    {
        public ItemByQuestionViewModel(LocalStore store) : base(store)
        {
        }

        /// <summary>
        /// The pane's Id is the item id and its only ItemId is that item, so its controls cover
        /// every question for that one item.
        /// </summary>
        public Task EnterItem(int itemId) => Navigation.Navigate<ItemByQuestionQuestionViewModel, GridPane>(new GridPane(CallId, Form.Id, itemId, new[] { itemId }));

        public void RefreshAuditAnnotations(ItemByQuestionQuestionViewModel child, int formId, int questionId, int? itemId, bool isAudited) =>
            child?.RefreshAuditData(formId, questionId, itemId, isAudited);

        /// <summary>
        /// Here the rows themselves follow the filters, since each row is an item.
        /// </summary>
        protected override void LoadRows() => Rows.ReplaceWith(VisibleItems.Select(i => new GridRow { Id = i.Id, Title = i.Name }));

        protected override Task Open(int id) => EnterItem(id);

        protected override void FiltersChanged()
        {
            base.FiltersChanged();
            // After the base handling, a tablet calls ShowFirstListElement without awaiting it, so
            // the side pane follows the filtered list.
            if (DeviceHelper.IsTabletIdiom)
                _ = ShowFirstListElement();
        }
    }

    /// <summary>A grid pane: answer controls for one question or one item.</summary>
    public abstract class GridPaneViewModel : BaseCallInstanceViewModel, IMvxViewModel<GridPane>
    {
        protected GridPaneViewModel(LocalStore store) : base(store)
        {
        }

        protected GridPane Pane { get; private set; }

        protected Form Form { get; private set; }

        /// <summary>The question or item the pane is about.</summary>
        public string Title { get; protected set; }

        public MvxObservableCollection<QuestionControlViewModel> Controls { get; } = new MvxObservableCollection<QuestionControlViewModel>();

        public void Prepare(GridPane pane)
        {
            // Order matters: the call and Pane are set before Form, and Named runs last because it
            // reads both; an unknown form id yields an empty Form carrying only that id.
            SetCall(pane.CallId);
            Pane = pane;
            Form = Store.ReadDataSet().Forms.FirstOrDefault(f => f.Id == pane.FormId) ?? new Form { Id = pane.FormId };
            Named();
        }

        /// <summary>Releases the controls as the pane is given another view model.</summary>
        public void CleanUp() => Controls.Clear();

        /// <summary>
        /// Matches form, question and item; a null parentRecordId matches only controls with no
        /// item id, because int? equality treats two nulls as equal.
        /// </summary>
        public void RefreshAuditData(int formId, int questionId, int? parentRecordId, bool isAudited)
        {
            foreach (var control in Controls.Where(c => c.Key.FormId == formId && c.Key.QuestionId == questionId && c.Key.ItemId == parentRecordId))
                control.IsAudited = isAudited;
        }

        protected abstract void Named();

        /// <summary>
        /// Every key carries the item, so one question answered for two items keeps two separate
        /// answers.
        /// </summary>
        protected QuestionControlViewModel Control(FormQuestion question, GridItem item, string title) =>
            QuestionControlViewModel.Create(Store, new AnswerKey(CallId, Form.Id, question.Id, item.Id), question, title);
    }

    /// <summary>One question answered for each item.</summary>
    public class QuestionByItemItemViewModel : GridPaneViewModel
    {
        public QuestionByItemItemViewModel(LocalStore store) : base(store)
        {
        }

        public void LoadAndroidItemControlViewModels()
        {
            // Controls follow the form's item order, not the order of Pane.ItemIds, and each is
            // titled with its item's name; if the pane's question is not in the form, Controls is
            // left as it was.
            var question = Form.Questions.FirstOrDefault(q => q.Id == Pane.Id);
            if (question != null)
                Controls.ReplaceWith(Form.Items.Where(i => Pane.ItemIds.Contains(i.Id)).Select(i => Control(question, i, i.Name)));
        }

        public Task LoadAndroidItemControlViewModelsAsync()
        {
            // Runs synchronously and returns an already completed task.
            LoadAndroidItemControlViewModels();
            return Task.CompletedTask;
        }

        protected override void Named() => Title = Form.Questions.FirstOrDefault(q => q.Id == Pane.Id)?.Text;
    }

    /// <summary>Every question answered for one item.</summary>
    public class ItemByQuestionQuestionViewModel : GridPaneViewModel
    {
        public ItemByQuestionQuestionViewModel(LocalStore store) : base(store)
        {
        }

        public void LoadAndroidQuestionControlViewModels()
        {
            // If the pane's item is not in the form, Controls is left as it was; otherwise there
            // is one control per question, titled with the question text.
            var item = Form.Items.FirstOrDefault(i => i.Id == Pane.Id);
            if (item != null)
                Controls.ReplaceWith(Form.Questions.Select(q => Control(q, item, q.Text)));
        }

        public Task LoadAndroidQuestionControlViewModelsAsync()
        {
            LoadAndroidQuestionControlViewModels();
            return Task.CompletedTask;
        }

        protected override void Named() => Title = Form.Items.FirstOrDefault(i => i.Id == Pane.Id)?.Name;
    }
}
