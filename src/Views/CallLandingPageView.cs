/*
 * Shows the landing screen for one call: a toolbar with a back control, and a tab strip over a
 * ViewPager of detail pages. OnCreate finds the views, registers this activity with the custom
 * presenter as the host for the comments view model, and then builds the pages. Details is always
 * the first page; the other pages follow in a fixed order and appear only when the current call
 * enables them. Every page gets the active call's id, serialised to JSON, in its bundle. Show puts
 * up the comments dialog when the presenter routes a request here, and PlanCall with OnDateSet
 * lets the user pick a planned start date that is passed back to the view model.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.Tabs;
using Java.Interop;
using Zenvinex.Mobile.Fusion.Android.Services;
using Zenvinex.Mobile.Fusion.Android.Views.Dialogs;
using Zenvinex.Mobile.Fusion.Android.Views.Dialogs.DialogFragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.ObjectiveFragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.RelatedRecordContactFragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.RelatedRecordNoteFragments;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Calls;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Common;
using Zenvinex.Mobile.Fusion.Core.ViewModels;
using Zenvinex.Mobile.Fusion.Core.ViewModels.DashboardContainer;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordContacts;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordNotes;
using Zenvinex.Mobile.Fusion.Core.Utils;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.ViewPager;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using Xamarin.Essentials;
using AlertDialog = Android.App.AlertDialog;
using Application = Android.App.Application;
using Color = Android.Graphics.Color;
using Object = Java.Lang.Object;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace Zenvinex.Mobile.Fusion.Android.Views
{
    [Activity(
        ConfigurationChanges =
            ConfigChanges.ScreenSize |
            ConfigChanges.Orientation
        )
    ]
    public class CallLandingPageView : MvxActivity, IFragmentHost, DatePickerDialog.IOnDateSetListener
    {
        /// <summary>
        /// Stays null when the toolbar is missing, which makes LoadViewPager return without
        /// building any pages.
        /// </summary>
        private ViewPager _viewPager;
        private TabLayout _tabLayout;
        /// <summary>
        /// Kept so that Show can tell whether a comments dialog is still on screen.
        /// </summary>
        private RelatedRecordCommentsFragment _objectiveCommentsFragment;

        /// <summary>
        /// Hides the base member and casts the bound view model, so an InvalidCastException is
        /// thrown if the activity is bound to any other type.
        /// </summary>
        public new CallLandingPageViewModel ParentViewModel => ((CallLandingPageViewModel) base.ViewModel);

        protected override void OnCreate(Bundle bundle)
        {
            RequestedOrientation = DeviceHelper.IsPhoneIdiom ? ScreenOrientation.Portrait : ScreenOrientation.Landscape;
            base.OnCreate(bundle);
            // SetUserInterface and LoadViewPager look views up by id, so the layout must be set
            // before either runs.
            SetContentView(Resource.Layout.CallLandingPageView);
            SetUserInterface();
            RegisterDetailViewModels();
            LoadViewPager();
        }

        private void RegisterDetailViewModels()
        {
            var viewPresenter = Mvx.IoCProvider.Resolve<ICustomPresenter>();

            // Registers this activity so that RelatedRecordCommentsViewModel requests reach Show
            // below.
            viewPresenter.Register(typeof(RelatedRecordCommentsViewModel), this);
        }

        private void SetUserInterface()
        {
            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);

            if (toolbar == null) return;

            // The toolbar back control and the device back button both go to the calls screen
            // through the view model.
            toolbar.FindViewById<RelativeLayout>(Resource.Id.toolbar_call_back).Click +=
                delegate { ParentViewModel.ShowCallsScreen(); };

            _viewPager = FindViewById<ViewPager>(Resource.Id.viewpager);

            _tabLayout = FindViewById<TabLayout>(Resource.Id.CallLandingPageTabLayout);
        }

        public void LoadViewPager()
        {
            if (_viewPager == null)
                return;

            // Without a current call there is nothing to decide which tabs to show, so the pager
            // is left without an adapter.
            if (ParentViewModel.CurrentCall == null)
                return;

            var fragments = new List<MvxViewPagerFragmentInfo>();

            var callidJson = JsonConvert.SerializeObject(ParentViewModel.ActiveCallHeader.CallId);

            // One bundle is shared by Details, Contacts, Objectives and Notes under the key
            // "callid", while the Focus page gets its own bundle keyed "callId".
            var bundle = new MvxBundle(new Dictionary<string, string> {{"callid", callidJson}});

            fragments.Add(new MvxViewPagerFragmentInfo("Details", "", typeof(TargetDetailsFragment),
                new MvxViewModelRequest(typeof(TargetDetailsViewModel), bundle, null)));


            if (ParentViewModel.CurrentCall.IsFocusSkusEnabled)
            {
                var callJson = JsonConvert.SerializeObject(ParentViewModel.ActiveCallHeader.CallId);

                var focusSkusBundle = new MvxBundle(new Dictionary<string, string>
                    {{"callId", callJson}});

                fragments.Add(new MvxViewPagerFragmentInfo("Focus", "",
                    typeof(Views.FocusSkus.ActivityPlan.ExternalFocusPlanFragment),
                    new MvxViewModelRequest(typeof(Core.ViewModels.FocusSkus.ExternalFocusPlanViewModel), focusSkusBundle,
                        null)));
            }

            if (ParentViewModel.CurrentCall.EnableRelatedRecordContacts)
            {
                fragments.Add(new MvxViewPagerFragmentInfo("Contacts", "",
                    typeof(TargetContactDetailsFragment),
                    new MvxViewModelRequest(typeof(TargetContactDetailsViewModel), bundle, null)));
            }

            if (ParentViewModel.CurrentCall.EnableRelatedRecordObjectives)
            {
                fragments.Add(new MvxViewPagerFragmentInfo("Objectives", "",
                    typeof(TargetObjectiveDetailsFragment),
                    new MvxViewModelRequest(typeof(Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordsObjectives.TargetObjectiveDetailsViewModel),
                    bundle, null)));
            }

            if (ParentViewModel.CurrentCall.EnableRelatedRecordNotes)
            {
                fragments.Add(new MvxViewPagerFragmentInfo("Notes", "",
                    typeof(TargetNoteDetailsFragment),
                    new MvxViewModelRequest(typeof(TargetNoteDetailsViewModel), bundle, null)));
            }

            // Tab titles come from the first argument of each MvxViewPagerFragmentInfo, so with
            // Focus and Notes enabled the tabs read Details, Focus, Notes.
            _viewPager.Adapter =
                new MvxCachingFragmentStatePagerAdapter(this, SupportFragmentManager, fragments);

            // Keeps two pages on each side of the current one alive, so with five tabs and the
            // middle one selected no page is torn down.
            _viewPager.OffscreenPageLimit = 2;

            // Setting up after the adapter is assigned creates one tab per page, each with its
            // page title.
            _tabLayout.SetupWithViewPager(_viewPager);

            // The first child of the TabLayout is its tab strip, and each child of the strip is
            // one tab's layout holding its TextView; the styling below depends on that structure.
            var tabStrip = (ViewGroup) _tabLayout.GetChildAt(0);

            var itemCount = tabStrip.ChildCount;

            // The font is read once from the app assets and shared by every tab label.
            var typeface = Typeface.CreateFromAsset(Application.Context.Assets, $"fonts/Montserrat-SemiBold.ttf");

            for (var i = 0; i < itemCount; i++)
            {
                var itemLinearLayout = (ViewGroup) tabStrip.GetChildAt(i);

                var layoutItemCount = itemLinearLayout.ChildCount;

                for (var j = 0; j < layoutItemCount; j++)
                {
                    if (itemLinearLayout.GetChildAt(j) is TextView tab)
                    {
                        tab.Typeface = typeface;
                        tab.SetAllCaps(false);
                        // Labels are set in mixed case at 12 scaled pixels.
                        tab.SetTextSize(ComplexUnitType.Sp, 12);
                    }
                }
            }
        }

        public bool Show(MvxViewModelRequest request)
        {
            // The cast requires the presenter to pass a request that already carries a view model
            // instance.
            var viewModel = ((MvxViewModelInstanceRequest) request).ViewModelInstance;
            // The dialog already on screen handles a repeated request, so dialogs do not stack.
            if (_objectiveCommentsFragment != null && _objectiveCommentsFragment.IsAdded) return true;
            _objectiveCommentsFragment = new RelatedRecordCommentsFragment();
            var commentsViewModel = (RelatedRecordCommentsViewModel) viewModel;
            _objectiveCommentsFragment.ViewModel = commentsViewModel;
            // No tag is given, so the fragment can be found again only through the field.
            _objectiveCommentsFragment.Show(SupportFragmentManager, null);
            return true;
        }

        /// <summary>
        /// Export lets the layout bind a click to this method by its name.
        /// </summary>
        [Export]
        public void PlanCall(View v)
        {
            var callHeader = ParentViewModel.GetActiveCallHeader();
            DateTime? plannedStart = callHeader.PlannedStart;
            var earliestDate = callHeader.EarliestDate;
            var latestDate = callHeader.LatestDate;
            // With no planned start the picker opens on today; otherwise it opens on the planned
            // start.
            var prevDate = DateTime.Now;
            if (plannedStart.HasValue)
            {
                if (callHeader.PlannedStart.HasValue)
                {
                    prevDate = callHeader.PlannedStart.GetValueOrDefault();
                }
            }

            var datePickerPlannerDialogFragment =
                new DatePickerPlannerDialogFragment(this, prevDate, this, earliestDate, latestDate);
            datePickerPlannerDialogFragment.Show(SupportFragmentManager, null);
        }

        public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            // The picker's month is zero-based, so a monthOfYear of 11 becomes month 12, December.
            // The time part is midnight.
            var selectedDate = new DateTime(year, monthOfYear + 1, dayOfMonth);
            ParentViewModel.UpdatePlannedStart(selectedDate);
        }

        public override void OnBackPressed()
        {
            // The base call is skipped, so back does not finish the activity; the view model
            // navigates instead.
            ParentViewModel.ShowCallsScreen();
        }
    }
}
