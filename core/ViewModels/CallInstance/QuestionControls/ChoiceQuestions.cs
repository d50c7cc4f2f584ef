/*
 * Builds choice controls whose answer is the picked option texts joined by a comma and a space.
 * Loaded turns the stored answer back into ticked ChoiceOption rows. Pick toggles a row and
 * rebuilds Answer from every ticked row. Refusal checks any other value against the question's
 * options. The single-choice and multiple-choice variants differ only in Multiple.
 */
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Commands;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.QuestionControls.ReadOnlyQuestionControls;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.QuestionControls
{
    /// <summary>Options picked from a list; the answer is the picked texts joined by ", ".</summary>
    public abstract class ChoiceQuestionViewModel : QuestionControlViewModel
    {
        protected ChoiceQuestionViewModel()
        {
            PickCommand = new MvxCommand<ChoiceOption>(Pick);
        }

        public List<ChoiceOption> Options { get; private set; }

        public IMvxCommand<ChoiceOption> PickCommand { get; }

        protected abstract bool Multiple { get; }

        protected override string Refusal(string value)
        {
            // Every part must be one of the question's options, and a single-choice answer may
            // have at most one part; an empty value splits into no parts and is taken.
            var picked = Split(value);
            if (picked.Any(p => !Question.Options.Contains(p)))
                return "Pick from the options";
            return !Multiple && picked.Count > 1 ? "Pick one option" : null;
        }

        protected override void Loaded()
        {
            var picked = Split(Answer);
            // Runs after the answer is in place, so a kept answer such as "Red, Blue" ticks
            // exactly those two rows.
            Options = Question.Options.Select(o => new ChoiceOption { Text = o, Selected = picked.Contains(o) }).ToList();
        }

        private void Pick(ChoiceOption option)
        {
            // In single-choice mode every other row is unticked first; the picked row then flips,
            // so picking the ticked row again leaves nothing ticked and the answer empty.
            foreach (var other in Options.Where(o => o != option && !Multiple))
                other.Selected = false;
            option.Selected = !option.Selected;
            // Built in option order, not pick order: with options A, B and C, picking C and then A
            // gives "A, C".
            Answer = string.Join(", ", Options.Where(o => o.Selected).Select(o => o.Text));
        }

        private static List<string> Split(string answer) =>
            (answer ?? "").Split(", ", System.StringSplitOptions.RemoveEmptyEntries).ToList();
    }
}

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.QuestionControls.SingleChoice
{
    public class SingleChoiceQuestionViewModel : ChoiceQuestionViewModel
    {
        protected override bool Multiple => false;
    }

    public class SingleChoiceFocusQuestionViewModel : SingleChoiceQuestionViewModel
    {
    }

    public class SingleChoiceQuestionViewModelReadOnly : ReadOnlyQuestionViewModel
    {
    }
}

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.QuestionControls.MultipleChoice
{
    public class MultipleChoiceQuestionViewModel : ChoiceQuestionViewModel
    {
        protected override bool Multiple => true;
    }

    public class MultipleChoiceFocusQuestionViewModel : MultipleChoiceQuestionViewModel
    {
    }

    public class MultipleChoiceQuestionViewModelReadOnly : ReadOnlyQuestionViewModel
    {
    }
}
