/*
 * Edits one coaching topic's three texts in place. Each setter writes through to the CoachingTopic
 * object and then saves the CoachingWork, so an edit reaches storage only through that work's
 * Save.
 */
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Assessments;
using Zenvinex.Mobile.Fusion.Core.Services.Assessments;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.Coaching.CoachingInstance
{
    /// <summary>A topic's form: what was worked on, what went well and what to develop; each kept as it is typed.</summary>
    public class CoachingTopicFormDetailViewModel : MvxViewModel
    {
        private readonly CoachingWork _work;
        private readonly CoachingTopic _topic;

        public CoachingTopicFormDetailViewModel(CoachingWork work, CoachingTopic topic)
        {
            _work = work;
            _topic = topic;
        }

        public string Title => _topic.Title;

        public string Text
        {
            get => _topic.Text;
            set => Edit(() => _topic.Text = value);
        }

        public string PositiveNote
        {
            get => _topic.PositiveNote;
            set => Edit(() => _topic.PositiveNote = value);
        }

        public string DevelopmentNote
        {
            get => _topic.DevelopmentNote;
            set => Edit(() => _topic.DevelopmentNote = value);
        }

        /// <summary>
        /// The change is applied before the save, so every property set writes the work once with
        /// the new text. Title has no setter and is never changed here.
        /// </summary>
        private void Edit(System.Action change)
        {
            change();
            _work.Save();
        }
    }
}
