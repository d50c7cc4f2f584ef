using System;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.Services.Assessments;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.Coaching.CoachingInstance
{
    /// <summary>The coaching conversation as it is written; finishing it leaves it read-only.</summary>
    public class CoachingConversationDetailViewModel : MvxViewModel
    {
        private readonly CoachingWork _work;

        public CoachingConversationDetailViewModel(CoachingWork work, Action finished)
        {
            _work = work;
            FinishCommand = new MvxCommand(() =>
            {
                work.Activity.ConversationClosed = true;
                work.Save(true);
                finished();
            });
        }

        /// <summary>True while the view inflates the pane: the values the bindings write back then are not edits.</summary>
        public bool IsProcessingTopic { get; set; }

        public string Title => "Conversation with " + _work.Activity.PersonName;

        public string Conversation
        {
            get => _work.Activity.Conversation;
            set
            {
                if (IsProcessingTopic)
                    return;
                _work.Activity.Conversation = value;
                _work.Save();
            }
        }

        public IMvxCommand FinishCommand { get; }
    }

    /// <summary>The finished conversation, only read.</summary>
    public class CoachingReadOnlyConversationDetailViewModel : MvxViewModel
    {
        public CoachingReadOnlyConversationDetailViewModel(CoachingWork work)
        {
            Title = "Conversation with " + work.Activity.PersonName;
            Conversation = work.Activity.Conversation;
        }

        public string Title { get; }

        public string Conversation { get; }
    }
}
