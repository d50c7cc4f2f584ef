using System.Linq;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.Grid;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance
{
    /// <summary>Opens a form of a call: the parameter of the survey and grid screens.</summary>
    public record FormRequest(int CallId, int FormId);

    /// <summary>A started call's forms (the parameter is the call id).</summary>
    public class FormListViewModel : BaseCallInstanceViewModel, IMvxViewModel<int>
    {
        public FormListViewModel(LocalStore store) : base(store)
        {
        }

        public void Prepare(int callId) => SetCall(callId);

        /// <summary>(Re-)enters a form: a plain form's survey, or a grid's landing page.</summary>
        public void EnterForm(int formId)
        {
            var request = new FormRequest(CallId, formId);
            if (Store.ReadDataSet().Forms.FirstOrDefault(f => f.Id == formId)?.IsGrid == true)
                Navigation.Navigate<GridLandingPageViewModel, FormRequest>(request);
            else
                Navigation.Navigate<SurveyViewModel, FormRequest>(request);
        }
    }
}
