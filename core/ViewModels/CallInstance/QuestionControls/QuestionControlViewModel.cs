/*
 * Defines the base of every answer control and the factory that builds one for a question. Create
 * picks a variant by the question's Kind and Mode, fills in its store, key, question and title,
 * loads the answer that LocalAnswers keeps for the key, and only then calls Loaded. After that,
 * every change goes through the Answer setter: it refuses invalid values through the overridable
 * Refusal, saves accepted ones, publishes AnswerSavedMessage and calls AnswerChanged. AnswerKey
 * ties an answer to a call, a form, a question and an optional grid item.
 */
using System;
using System.Collections.Generic;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Forms;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message.RelatedRecords;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;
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

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.QuestionControls
{
    /// <summary>Where an answer is kept: the call, the form, the question and, in a grid, the item.</summary>
    public record AnswerKey(int CallId, int FormId, int QuestionId, int? ItemId);

    /// <summary>
    /// One answer control of a question list: it holds the answer two-way, keeps an accepted answer in the call
    /// (LocalAnswers) and shows why it refuses another.
    /// </summary>
    public abstract class QuestionControlViewModel : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// Only Text and Numeric have a fourth, audit variant, so for other kinds Audit mode falls
        /// back to the read-only variant.
        /// </summary>
        private static readonly Dictionary<string, Func<QuestionControlViewModel>[]> Kinds = new Dictionary<string, Func<QuestionControlViewModel>[]>
        {
            // editable, focus, read-only, audit
            ["Text"] = new Func<QuestionControlViewModel>[] { () => new TextQuestionViewModel(), () => new TextFocusQuestionViewModel(), () => new TextQuestionViewModelReadOnly(), () => new TextAuditQuestionViewModelReadOnly() },
            ["Numeric"] = new Func<QuestionControlViewModel>[] { () => new NumericQuestionViewModel(), () => new NumericFocusQuestionViewModel(), () => new NumericQuestionViewModelReadOnly(), () => new NumericAuditQuestionViewModelReadOnly() },
            ["YesNo"] = new Func<QuestionControlViewModel>[] { () => new YesNoQuestionViewModel_Android(), () => new YesNoFocusQuestionViewModel(), () => new YesNoQuestionViewModelReadOnly() },
            ["SingleChoice"] = new Func<QuestionControlViewModel>[] { () => new SingleChoiceQuestionViewModel(), () => new SingleChoiceFocusQuestionViewModel(), () => new SingleChoiceQuestionViewModelReadOnly() },
            ["MultipleChoice"] = new Func<QuestionControlViewModel>[] { () => new MultipleChoiceQuestionViewModel(), () => new MultipleChoiceFocusQuestionViewModel(), () => new MultipleChoiceQuestionViewModelReadOnly() },
            ["Date"] = new Func<QuestionControlViewModel>[] { () => new DateQuestionViewModel(), () => new DateFocusQuestionViewModel(), () => new DateQuestionViewModelReadOnly() },
            ["DateTime"] = new Func<QuestionControlViewModel>[] { () => new DateTimeQuestionViewModel(), () => new DateTimeFocusQuestionViewModel(), () => new DateTimeQuestionViewModelReadOnly() },
            ["Time"] = new Func<QuestionControlViewModel>[] { () => new TimeQuestionViewModel(), () => new TimeFocusQuestionViewModel(), () => new TimeQuestionViewModelReadOnly() },
            ["Signature"] = new Func<QuestionControlViewModel>[] { () => new SignatureQuestionViewModel(), () => new SignatureQuestionFocusViewModel(), () => new SignatureQuestionViewModelReadOnly() },
            ["Photo"] = new Func<QuestionControlViewModel>[] { () => new PhotoQuestionViewModelAndroid(), () => new PhotoFocusQuestionViewModel(), () => new PhotoQuestionViewModelReadOnly() }
        };

        private string _answer;
        private string _error;
        private bool _isAudited;

        protected LocalStore Store { get; private set; }

        public AnswerKey Key { get; private set; }

        public FormQuestion Question { get; private set; }

        /// <summary>The question's text, or in a grid pane the item the answer is about.</summary>
        public string Title { get; private set; }

        /// <summary>Tags the signature drawn for this control.</summary>
        public string ModelId => Key.FormId + "-" + Key.QuestionId + "-" + Key.ItemId;

        /// <summary>
        /// Only accepted values are kept: a refused value sets Error and leaves the field and
        /// LocalAnswers untouched, while a null value skips Refusal, clears Error and is saved like
        /// any other.
        /// </summary>
        public string Answer
        {
            get => _answer;
            set
            {
                Error = value == null ? null : Refusal(value);
                // An equal value is neither saved again nor announced, although Error has already
                // been cleared.
                if (Error != null || value == _answer)
                    return;
                _answer = value;
                // Saved before the message and the notifications, so anything reacting to them
                // already finds the answer kept in the call.
                LocalAnswers.Save(Store, Key.CallId, Key.FormId, Key.QuestionId, Key.ItemId, "value", value);
                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new AnswerSavedMessage(this));
                RaisePropertyChanged();
                // Runs last so subclasses see the new answer, as the Yes/No control does when it
                // refreshes IsYes.
                AnswerChanged();
            }
        }

        /// <summary>Why the last answer given was refused; null when it was taken.</summary>
        public string Error
        {
            get => _error;
            private set => SetProperty(ref _error, value);
        }

        public bool IsAudited
        {
            get => _isAudited;
            set
            {
                // AuditState is derived from the flag, so it is raised only when the flag really
                // changes.
                if (SetProperty(ref _isAudited, value))
                    RaisePropertyChanged(nameof(AuditState));
            }
        }

        public string AuditState => IsAudited ? "Audited" : "Not audited";

        /// <summary>Asks the screen to audit this answer.</summary>
        public IMvxCommand AuditCommand => new MvxCommand(() => Mvx.IoCProvider.Resolve<IMvxMessenger>()
            .Publish(new OnAuditAnswerMessage(this) { FormId = Key.FormId, QuestionId = Key.QuestionId, ItemId = Key.ItemId }));

        /// <summary>The control for the question's kind and mode, holding the answer the call keeps for it.</summary>
        public static QuestionControlViewModel Create(LocalStore store, AnswerKey key, FormQuestion question, string title)
        {
            // An unknown or null Kind falls back to Text. Mode Focus gives index 1, ReadOnly 2,
            // Audit the last index and anything else 0; e.g. a YesNo question in Audit mode has
            // three variants and gets index 2, its read-only control, while a Numeric one gets
            // index 3.
            var variants = Kinds.TryGetValue(question.Kind ?? "", out var found) ? found : Kinds["Text"];
            var mode = question.Mode switch { "Focus" => 1, "ReadOnly" => 2, "Audit" => variants.Length - 1, _ => 0 };
            var control = variants[mode]();
            control.Store = store;
            control.Key = key;
            control.Question = question;
            control.Title = title;
            var kept = LocalAnswers.Find(store, key.CallId, key.FormId, key.QuestionId, key.ItemId);
            // Written to the fields rather than through the setters, so loading neither saves nor
            // publishes. A kept value wins; without one, read-only and audit modes (index 2 and
            // up) show the question's own Answer and editable modes start empty.
            control._answer = (string)kept?["value"] ?? (mode >= 2 ? question.Answer : null);
            // With no kept entry the control starts as not audited.
            control._isAudited = (bool?)kept?["audited"] ?? false;
            // Called last because subclasses read Answer and Key here, as choice controls do to
            // tick their options and signature controls do to subscribe.
            control.Loaded();
            return control;
        }

        /// <summary>Why the value can't be the answer; null when it can.</summary>
        protected virtual string Refusal(string value) => null;

        /// <summary>
        /// Hook for subclasses, run once by Create after the key and the kept answer are set.
        /// </summary>
        protected virtual void Loaded()
        {
        }

        /// <summary>
        /// Hook that runs after an accepted answer has been saved and announced.
        /// </summary>
        protected virtual void AnswerChanged()
        {
        }
    }

    /// <summary>A control whose answer must match a format (a number, a date ...).</summary>
    public abstract class FormattedQuestionViewModel : QuestionControlViewModel
    {
        protected abstract string Format { get; }

        /// <summary>
        /// An empty value is always taken; other values must match Format exactly in the invariant
        /// culture, so extra parts such as seconds are refused. The message shows the format in
        /// lower case with the hours kept upper case: yyyy-MM-dd HH:mm becomes "Enter it as
        /// yyyy-mm-dd HH:mm".
        /// </summary>
        protected override string Refusal(string value) =>
            value.Length == 0 || DateTime.TryParseExact(value, Format, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out _)
                ? null : "Enter it as " + Format.ToLowerInvariant().Replace("hh", "HH");
    }

    /// <summary>An option of a choice control; the row shows whether it is chosen.</summary>
    public class ChoiceOption : MvxNotifyPropertyChanged
    {
        private bool _selected;

        public string Text { get; set; }

        public bool Selected
        {
            get => _selected;
            set
            {
                // Label is derived from Selected, so it is raised only on a real change.
                if (SetProperty(ref _selected, value))
                    RaisePropertyChanged(nameof(Label));
            }
        }

        /// <summary>
        /// E.g. a ticked option Red reads "[x] Red".
        /// </summary>
        public string Label => (Selected ? "[x] " : "[ ] ") + Text;
    }
}
