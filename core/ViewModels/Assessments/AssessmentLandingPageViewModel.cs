/*
 * Reads the data set from the local store, synchronously inside the constructor, and flattens it
 * into headings, sub-headings and item rows. It also resets the work's screen list to hold only
 * this page. OpenItem dispatches on the row type: a coaching row hands its item to the coaching
 * work, and an assessment row sets the current assessment. Each then navigates on.
 */
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.Services.Assessments;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentOverview;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.LandingPage.Components;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Coaching.CoachingInstance.Initialization;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments
{
    /// <summary>The user's assessment work from the data set, by section and group: assessments, then coaching items.</summary>
    public class AssessmentLandingPageViewModel : MvxViewModel
    {
        private readonly AssessmentWork _work;
        private readonly CoachingWork _coaching;
        private readonly IMvxNavigationService _navigation;
        private bool _isBusy;

        public AssessmentLandingPageViewModel(LocalStore store, AssessmentWork work, CoachingWork coachingWork, IMvxNavigationService navigation)
        {
            _work = work;
            _coaching = coachingWork;
            _navigation = navigation;
            // The list is cleared first, so it holds only this page and the screens registered
            // after it.
            work.Screens.Clear();
            work.Screens.Add(this);
            // Both IsBusy changes happen inside the synchronous constructor, so IsBusy is false
            // again by the time the constructor returns.
            IsBusy = true;
            var dataSet = store.ReadDataSet();
            // Sections keep first-seen order, assessments first, and Distinct drops repeats. For
            // example, assessments in A and B plus coaching in B and C give A, B, C.
            foreach (var section in dataSet.Assessments.Select(a => a.Section).Concat(dataSet.Coaching.Select(c => c.Section)).Distinct())
            {
                Items.Add(new AssessmentDisplayComponentHeadingViewModel { Title = section });
                var assessments = dataSet.Assessments.Where(a => a.Section == section).ToList();
                var coaching = dataSet.Coaching.Where(c => c.Section == section).ToList();
                // Groups within a section follow the same first-seen rule. Under each group its
                // assessments are listed before its coaching items.
                foreach (var group in assessments.Select(a => a.Group).Concat(coaching.Select(c => c.Group)).Distinct())
                {
                    Items.Add(new AssessmentDisplayComponentSubHeadingViewModel { Title = group });
                    Items.AddRange(assessments.Where(a => a.Group == group).Select(a => new AssessmentDisplayComponentAssessmentItemViewModel { Assessment = a }));
                    Items.AddRange(coaching.Where(c => c.Group == group).Select(c => new AssessmentDisplayComponentCoachingItemViewModel { Coaching = c }));
                }
            }
            IsBusy = false;
            CloseCommand = new MvxCommand(() => _ = navigation.Close(this));
            OpenItemCommand = new MvxCommand<object>(OpenItem);
        }

        public bool IsBusy
        {
            get => _isBusy;
            private set => SetProperty(ref _isBusy, value);
        }

        public List<object> Items { get; } = new List<object>();

        public IMvxCommand CloseCommand { get; }

        /// <summary>The list's item click: an assessment row opens the person's overview, a coaching row sets up its activity.</summary>
        public IMvxCommand<object> OpenItemCommand { get; }

        private void OpenItem(object row)
        {
            // The coaching item is set on CoachingWork before navigating, for the initialization
            // screen to use.
            if (row is AssessmentDisplayComponentCoachingItemViewModel coaching)
            {
                _coaching.Item = coaching.Coaching;
                _ = _navigation.Navigate<CoachingActivityInitializationViewModel>();
            }
            // A coaching row is not an assessment row, so it returns here. Headings and other rows
            // also fall through and do nothing.
            if (row is not AssessmentDisplayComponentAssessmentItemViewModel item)
                return;
            // This is set before navigating because the overview's constructor reads
            // work.Assessment.
            _work.Assessment = item.Assessment;
            _ = _navigation.Navigate<AssessmentOverviewHolderViewModel>();
        }
    }
}
