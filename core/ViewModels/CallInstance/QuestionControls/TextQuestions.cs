/*
 * Adds the text, numeric, yes/no and date-and-time answer controls. Each editable kind overrides
 * only Refusal, plus AnswerChanged where needed. Focus variants inherit everything from their
 * editable parent. Read-only variants add nothing to ReadOnlyQuestionViewModel, so they show
 * whatever answer Create loads.
 */
namespace Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.QuestionControls.Text
{
    public class TextQuestionViewModel : QuestionControlViewModel
    {
    }

    public class TextFocusQuestionViewModel : TextQuestionViewModel
    {
    }
}

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.QuestionControls.Numeric
{
    using System.Globalization;

    /// <summary>Takes a number only.</summary>
    public class NumericQuestionViewModel : QuestionControlViewModel
    {
        /// <summary>
        /// An empty value is taken. Otherwise the invariant culture with NumberStyles.Number
        /// applies, so a sign, a dot decimal, comma group separators and surrounding spaces pass,
        /// as in "-1,234.5", while an exponent such as "1e3" is refused.
        /// </summary>
        protected override string Refusal(string value) =>
            value.Length == 0 || decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out _) ? null : "Enter a number";
    }

    public class NumericFocusQuestionViewModel : NumericQuestionViewModel
    {
    }
}

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.QuestionControls.ReadOnlyQuestionControls
{
    /// <summary>Shows the answer and takes none.</summary>
    public abstract class ReadOnlyQuestionViewModel : QuestionControlViewModel
    {
    }
}

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.QuestionControls.ReadOnlyQuestionControls.TextQuestion
{
    public class TextQuestionViewModelReadOnly : ReadOnlyQuestionViewModel
    {
    }

    /// <summary>A read-only answer with its audit state.</summary>
    public class TextAuditQuestionViewModelReadOnly : ReadOnlyQuestionViewModel
    {
    }
}

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.QuestionControls.ReadOnlyQuestionControls.NumericQuestion
{
    public class NumericQuestionViewModelReadOnly : ReadOnlyQuestionViewModel
    {
    }

    public class NumericAuditQuestionViewModelReadOnly : ReadOnlyQuestionViewModel
    {
    }
}

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.QuestionControls.YesNo
{
    using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.QuestionControls.ReadOnlyQuestionControls;

    /// <summary>A Yes/No answer through a check box.</summary>
    public class YesNoQuestionViewModel_Android : QuestionControlViewModel
    {
        /// <summary>
        /// Only the exact text Yes counts as yes, so a null or No answer shows an unticked box;
        /// ticking writes Yes or No through Answer, so it is checked and saved like any other
        /// answer.
        /// </summary>
        public bool IsYes
        {
            get => Answer == "Yes";
            set => Answer = value ? "Yes" : "No";
        }

        /// <summary>
        /// Any value other than the exact texts Yes and No is refused, an empty one included; null
        /// never reaches this check, because the Answer setter skips it.
        /// </summary>
        protected override string Refusal(string value) => value == "Yes" || value == "No" ? null : "Answer Yes or No";

        /// <summary>
        /// Keeps the check box bound to IsYes in step after every saved change.
        /// </summary>
        protected override void AnswerChanged() => RaisePropertyChanged(nameof(IsYes));
    }

    public class YesNoFocusQuestionViewModel : YesNoQuestionViewModel_Android
    {
    }

    public class YesNoQuestionViewModelReadOnly : ReadOnlyQuestionViewModel
    {
    }
}

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.QuestionControls.Date
{
    using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.QuestionControls.ReadOnlyQuestionControls;

    public class DateQuestionViewModel : FormattedQuestionViewModel
    {
        /// <summary>
        /// A four-digit year, then month and day, joined by hyphens.
        /// </summary>
        protected override string Format => "yyyy-MM-dd";
    }

    public class DateFocusQuestionViewModel : DateQuestionViewModel
    {
    }

    public class DateQuestionViewModelReadOnly : ReadOnlyQuestionViewModel
    {
    }

    public class DateTimeQuestionViewModel : FormattedQuestionViewModel
    {
        /// <summary>
        /// The date format, then a space and the 24-hour time.
        /// </summary>
        protected override string Format => "yyyy-MM-dd HH:mm";
    }

    public class DateTimeFocusQuestionViewModel : DateTimeQuestionViewModel
    {
    }

    public class DateTimeQuestionViewModelReadOnly : ReadOnlyQuestionViewModel
    {
    }

    public class TimeQuestionViewModel : FormattedQuestionViewModel
    {
        /// <summary>
        /// Hours on the 24-hour clock, then minutes.
        /// </summary>
        protected override string Format => "HH:mm";
    }

    public class TimeFocusQuestionViewModel : TimeQuestionViewModel
    {
    }

    public class TimeQuestionViewModelReadOnly : ReadOnlyQuestionViewModel
    {
    }
}
