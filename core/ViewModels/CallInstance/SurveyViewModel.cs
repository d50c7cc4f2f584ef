/*
 * Shows a plain form as one list of answer controls, one per question and none tied to a grid
 * item. Prepare fixes the call and the form; LoadAndroidQuestionControlViewModelsAsync then builds
 * the controls from the answers LocalAnswers keeps, and RefreshAuditData applies audit changes to
 * them.
 */
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Forms;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.QuestionControls;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance
{
    /// <summary>A plain form: one list of answer controls, one a question.</summary>
    public class SurveyViewModel : BaseCallInstanceViewModel, IMvxViewModel<FormRequest>
    {
        public SurveyViewModel(LocalStore store) : base(store)
        {
        }

        public Form Form { get; private set; }

        public MvxObservableCollection<QuestionControlViewModel> Questions { get; } = new MvxObservableCollection<QuestionControlViewModel>();

        public void Prepare(FormRequest request)
        {
            SetCall(request.CallId);
            // An unknown form id yields an empty Form carrying only that id.
            Form = Store.ReadDataSet().Forms.FirstOrDefault(f => f.Id == request.FormId) ?? new Form { Id = request.FormId };
        }

        /// <summary>Fills the list with the form's controls, each holding the answer the call keeps.</summary>
        public Task LoadAndroidQuestionControlViewModelsAsync()
        {
            // Replaces the whole list, so calling it again rebuilds every control from the stored
            // answers; it runs synchronously.
            Questions.ReplaceWith(Form.Questions.Select(q => QuestionControlViewModel.Create(Store, new AnswerKey(CallId, Form.Id, q.Id, null), q, q.Text)));
            return Task.CompletedTask;
        }

        public void RefreshAuditData(int formId, int questionId, bool isAudited)
        {
            // The item is not compared, since no control here has one.
            foreach (var control in Questions.Where(c => c.Key.FormId == formId && c.Key.QuestionId == questionId))
                control.IsAudited = isAudited;
        }
    }
}
