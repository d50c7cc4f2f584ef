/*
 * Builds and keeps the activity's master list from the shared AssessmentWork. The view model adds
 * itself to work.Screens and rebuilds Items whenever work.Changed fires, until ShowHomeScreen
 * unsubscribes and asks the work to close its screens. Detail panes are new view model instances
 * built with the same work and handed to navigation. The add-objective and review screens are
 * navigated to by type, so MvvmCross builds them with the registered AssessmentWork singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.Services.Assessments;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance.AssessmentActivityCheckpointCreation;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance.AssessmentInstanceOverview;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance.AssessmentInstanceReview;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance
{
    /// <summary>
    /// The activity's master list: the overview, each objective, benchmarks (assessor) or actions, checkpoints
    /// and wrap-up, each opening its detail pane; adding an objective and the review lead to their own screens.
    /// </summary>
    public class AssessmentActivityMasterViewModel : MvxViewModel
    {
        private readonly AssessmentWork _work;
        private readonly IMvxNavigationService _navigation;
        private List<AssessmentActivityMasterItem> _items;
        private bool _isBusy;

        public AssessmentActivityMasterViewModel(AssessmentWork work, IMvxNavigationService navigation)
        {
            _work = work;
            _navigation = navigation;
            work.Screens.Add(this);
            work.Changed += LoadItems;
            LoadItems();
            // Each item carries its own action, so selecting it just runs that action; a null
            // selection is ignored.
            SelectItemCommand = new MvxCommand<AssessmentActivityMasterItem>(item => item?.Show());
            AddObjectiveCommand = new MvxCommand(() => _ = navigation.Navigate<AssessmentActivityAddObjectiveViewModel>());
            ReviewCommand = new MvxCommand(() => _ = navigation.Navigate<AssessmentReviewScreenViewModel>());
        }

        public List<AssessmentActivityMasterItem> Items
        {
            get => _items;
            private set => SetProperty(ref _items, value);
        }

        /// <summary>True while the activity is being uploaded.</summary>
        public bool IsBusy
        {
            get => _isBusy;
            private set => SetProperty(ref _isBusy, value);
        }

        public IMvxCommand<AssessmentActivityMasterItem> SelectItemCommand { get; }

        public IMvxCommand AddObjectiveCommand { get; }

        public IMvxCommand ReviewCommand { get; }

        public void ShowAssessmentInstanceOverview() => Show(new AssessmentActivityInstanceOverviewViewModel(_work, _navigation));

        /// <summary>Leaves the activity (kept in the app's folder) for the dashboard.</summary>
        public void ShowHomeScreen()
        {
            // Unsubscribed first, because the singleton work outlives this screen and would
            // otherwise keep calling LoadItems on it.
            _work.Changed -= LoadItems;
            _work.CloseScreens(_navigation);
        }

        private void Show(IMvxViewModel detail) => _ = _navigation.Navigate(detail);

        private void LoadItems()
        {
            var instance = _work.Instance;
            // With no instance, the previous Items stay as they are.
            if (instance == null)
                return;
            // The order is fixed: Overview, one item per objective in instance order, Benchmarks
            // or Actions, Checkpoints, then Wrap-up. Example: two objectives give six items.
            var items = new List<AssessmentActivityMasterItem> { new AssessmentActivityMasterItem("Overview", ShowAssessmentInstanceOverview) };
            // Each objective item captures its own objective o, so selecting it opens that
            // objective's detail.
            items.AddRange(instance.Objectives.Select(o => new AssessmentActivityMasterItem(o.Title, () => Show(new AssessmentActivityObjectiveDetailViewModel(_work, _navigation, o)))));
            items.Add(new AssessmentActivityMasterItem(instance.IsAssessorAssessmentActivity ? "Benchmarks" : "Actions", () => Show(new AssessmentActivityBenchmarksDetailViewModel(_work))));
            items.Add(new AssessmentActivityMasterItem("Checkpoints", () => Show(new AssessmentActivityCheckpointCreatorViewModel(_work, _navigation))));
            items.Add(new AssessmentActivityMasterItem("Wrap-up", () => Show(new AssessmentActivityWrapUpViewModel(_work))));
            // A new list replaces the old one so SetProperty notifies the view.
            Items = items;
        }
    }

    /// <summary>
    /// One master list row: the title shown and the action that opens its pane.
    /// </summary>
    public class AssessmentActivityMasterItem
    {
        public AssessmentActivityMasterItem(string title, Action show)
        {
            Title = title;
            Show = show;
        }

        public string Title { get; }

        public Action Show { get; }
    }
}
