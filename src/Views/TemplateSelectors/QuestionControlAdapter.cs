/*
 * Supplies the list adapter for question controls. Create wraps PolymorphicListAdapter with a
 * fixed table from question view model type to layout resource, so each row's layout follows its
 * question's type. Most question kinds have three entries: an editable control, a focus variant
 * and a read-only variant. Text and numeric questions add a fourth entry, a read-only audit
 * layout.
 */
using Android.App;
using Zenvinex.Mobile.Fusion.Android.Adapters;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.QuestionControls.Date;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.QuestionControls.MultipleChoice;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.QuestionControls.Numeric;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.QuestionControls.Photo;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.QuestionControls.ReadOnlyQuestionControls;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.QuestionControls.ReadOnlyQuestionControls.NumericQuestion;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.QuestionControls.ReadOnlyQuestionControls.TextQuestion;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.QuestionControls.Signature;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.QuestionControls.SingleChoice;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.QuestionControls.Text;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.QuestionControls.YesNo;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using System;
using System.Collections.Generic;

namespace Zenvinex.Mobile.Fusion.Android.Views.TemplateSelectors
{
    public class QuestionControlAdapter
    {
        /// <summary>
        /// The binding context is cast to IMvxAndroidBindingContext, which throws
        /// InvalidCastException for an object of another type. Each call builds a new adapter that
        /// uses this instance's table.
        /// </summary>
        public PolymorphicListAdapter Create(Activity activity, IMvxBindingContext bindingContext)
        {
            return PolymorphicListAdapter.Create(activity, (IMvxAndroidBindingContext)bindingContext, _viewModelToLayoutMapping);
        }

        /// <summary>
        /// Each key is a concrete view model type paired with its layout id, so a new kind of
        /// question needs its own entry here. Keys must stay unique, or the collection initializer
        /// throws when QuestionControlAdapter is constructed.
        /// </summary>
        private readonly Dictionary<Type, int> _viewModelToLayoutMapping = new Dictionary<Type, int>
        {
            { typeof(TextQuestionViewModel), Resource.Layout.control_text },
            { typeof(TextQuestionViewModelReadOnly), Resource.Layout.control_text_readonly },
            { typeof(TextAuditQuestionViewModelReadOnly), Resource.Layout.control_text_readonly_audit },

            { typeof(TextFocusQuestionViewModel), Resource.Layout.control_text_focus },


            { typeof(NumericQuestionViewModel), Resource.Layout.control_numeric },
            { typeof(NumericQuestionViewModelReadOnly), Resource.Layout.control_numeric_readonly },
            { typeof(NumericAuditQuestionViewModelReadOnly), Resource.Layout.control_numeric_readonly_audit },

            { typeof(NumericFocusQuestionViewModel), Resource.Layout.control_numeric_focus },

            { typeof(YesNoQuestionViewModel_Android), Resource.Layout.control_yesno },
            { typeof(YesNoFocusQuestionViewModel), Resource.Layout.control_yesno_focus },
            { typeof(YesNoQuestionViewModelReadOnly), Resource.Layout.control_yesno_readonly },

            { typeof(SingleChoiceQuestionViewModel), Resource.Layout.control_singlechoice },
            { typeof(SingleChoiceFocusQuestionViewModel), Resource.Layout.control_singlechoice_focus },
            { typeof(SingleChoiceQuestionViewModelReadOnly), Resource.Layout.control_singlechoice_readonly },

            { typeof(MultipleChoiceQuestionViewModel), Resource.Layout.control_multiplechoice },
            { typeof(MultipleChoiceFocusQuestionViewModel), Resource.Layout.control_multiplechoice_focus },
            { typeof(MultipleChoiceQuestionViewModelReadOnly), Resource.Layout.control_multiplechoice_readonly },

            { typeof(DateTimeQuestionViewModel), Resource.Layout.control_datetime },
            { typeof(DateTimeFocusQuestionViewModel), Resource.Layout.control_datetime_focus },
            { typeof(DateTimeQuestionViewModelReadOnly), Resource.Layout.control_datetime_readonly },

            { typeof(DateQuestionViewModel), Resource.Layout.control_date },
            { typeof(DateFocusQuestionViewModel), Resource.Layout.control_date_focus },
            { typeof(DateQuestionViewModelReadOnly), Resource.Layout.control_date_readonly },

            { typeof(TimeQuestionViewModel), Resource.Layout.control_time },
            { typeof(TimeFocusQuestionViewModel), Resource.Layout.control_time_focus },
            { typeof(TimeQuestionViewModelReadOnly), Resource.Layout.control_time_readonly },

            { typeof(SignatureQuestionViewModel), Resource.Layout.control_signature },
            { typeof(SignatureQuestionFocusViewModel), Resource.Layout.control_signature_focus },
            { typeof(SignatureQuestionViewModelReadOnly), Resource.Layout.control_signature_readonly },

            { typeof(PhotoQuestionViewModelAndroid), Resource.Layout.control_photo },
            { typeof(PhotoFocusQuestionViewModel), Resource.Layout.control_photo_focus },
            { typeof(PhotoQuestionViewModelReadOnly), Resource.Layout.control_photo_readonly }
        };
    }
}
