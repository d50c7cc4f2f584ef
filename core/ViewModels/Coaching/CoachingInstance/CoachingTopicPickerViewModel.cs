/*
 * Lists the coaching item's topic titles that the activity does not yet hold. A pick adds a new
 * CoachingTopic with that title, saves the work and closes the screen.
 */
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Assessments;
using Zenvinex.Mobile.Fusion.Core.Services.Assessments;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.Coaching.CoachingInstance
{
    /// <summary>The coaching item's topics not yet in the activity; the one picked joins the activity.</summary>
    public class CoachingTopicPickerViewModel : MvxViewModel
    {
        public CoachingTopicPickerViewModel(CoachingWork work, IMvxNavigationService navigation)
        {
            // Titles are compared by exact string and the list is built only once, at
            // construction. A title the item lists twice shows twice.
            Topics = work.Item.Topics.Where(t => work.Activity.Topics.All(picked => picked.Title != t)).ToList();
            PickTopicCommand = new MvxCommand<string>(topic =>
            {
                work.Activity.Topics.Add(new CoachingTopic { Title = topic });
                // Save gets true here, while the other coaching screens call it bare. The list is
                // not rebuilt after a pick because the screen closes, and the Close task is not
                // awaited.
                work.Save(true);
                _ = navigation.Close(this);
            });
            CloseCommand = new MvxCommand(() => _ = navigation.Close(this));
        }

        public List<string> Topics { get; }

        public IMvxCommand<string> PickTopicCommand { get; }

        public IMvxCommand CloseCommand { get; }
    }
}
