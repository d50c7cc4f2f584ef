/*
 * Builds a tabbed pager of related-record lists for one call, choosing the tabs from the holder
 * view model. OnCreateView restores the call id from saved state, inflates the bound layout, hides
 * the header toolbar and then calls LoadViewPager. SetCallId has to run before the view is created
 * for its value to reach the pages. OnSaveInstanceState writes the same "callId" key that
 * OnCreateView reads back. LoadViewPager serializes the id into one bundle shared by every page
 * request, adds a current tab and, when creation is allowed, a new tab for objectives, notes or
 * contacts, then restyles the tab labels.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using AndroidX.ViewPager.Widget;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.ObjectiveFragments;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordContacts;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordNotes;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordsObjectives;
using Google.Android.Material.Tabs;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Platforms.Android.Views.ViewPager;
using MvvmCross.ViewModels;
using Newtonsoft.Json;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments
{
    /// <summary>
    /// The MvvmCross presenter shows this fragment for RelatedRecordsHolderViewModel, and the
    /// generic base types ViewModel as that class.
    /// </summary>
    [MvxFragmentPresentation(ViewModelType = typeof(RelatedRecordsHolderViewModel))]
    public class FragmentRelatedRecordsHolder : MvxFragment<RelatedRecordsHolderViewModel>
    {
        /// <summary>
        /// Call id handed to every page's view model request; it stays 0 unless SetCallId or a
        /// restored bundle sets it.
        /// </summary>
        int _callId;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle bundle)
        {
            base.OnCreateView(inflater, container, bundle);

            // On first creation bundle is null, so the value from SetCallId is kept; after
            // recreation the saved value replaces it.
            if (bundle != null)
            {
                _callId = bundle.GetInt("callId");
            }

            // Inflating through the binding context with no parent binds the layout to ViewModel;
            // the view returned by the base call is not used.
            View view = this.BindingInflate(Resource.Layout.fragment_related_records_holder, null);
            // The layout's header toolbar is hidden while it is shown in this holder.
            view.FindViewById(Resource.Id.haeder_call_buttons_toolbar).Visibility = ViewStates.Gone;
            LoadViewPager(view);
            return view;
        }

        /// <summary>
        /// Only affects pages built by a later LoadViewPager; calling it after the view exists
        /// leaves the current pages' requests unchanged.
        /// </summary>
        public void SetCallId(int callId)
        {
            _callId = callId;
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            // Must use the same key that OnCreateView reads, or the id falls back to 0 after
            // recreation.
            outState.PutInt("callId", _callId);
            base.OnSaveInstanceState(outState);
        }

        public void LoadViewPager(View view)
        {
            // Returns without touching the view when ViewModel is null, and also does nothing when
            // the layout has no viewpager, so the pager is left without an adapter.
            RelatedRecordsHolderViewModel relatedRecordsHolderViewModel = ViewModel;

            if (relatedRecordsHolderViewModel == null)
            {
                return;
            }

            ViewPager viewPager = view.FindViewById<ViewPager>(Resource.Id.viewpager);

            if (viewPager != null)
            {
                List<MvxViewPagerFragmentInfo> fragmentInfoList = new List<MvxViewPagerFragmentInfo>();

                // JSON for an int is its decimal text, so an id of 42 becomes "42", and the pages
                // receive it under the "callid" key.
                string seralisedCallId = JsonConvert.SerializeObject(_callId);

                // A single bundle instance is shared by every page request built below.
                IMvxBundle viewModelRequestBundle = new MvxBundle(new Dictionary<string, string>
                {
                    { "callid", seralisedCallId },
                });

                // At most one branch matches; if the identifier is none of the three, the list
                // stays empty and the pager gets no pages or tabs.
                if (relatedRecordsHolderViewModel.LocalRelatedRecordTypeIdentifier == LocalRelatedRecordTypeIdentifier.RecordTypeVisitObjective)
                {
                    fragmentInfoList.Add(new MvxViewPagerFragmentInfo("Current Objectives",

                        typeof(FragmentCurrentObjectives).ToString(),
                        typeof(FragmentCurrentObjectives),
                        new MvxViewModelRequest(typeof(CurrentObjectivesViewModel), viewModelRequestBundle, null)));

                    // Without this flag the objectives pager has only the current tab.
                    if (relatedRecordsHolderViewModel.AllowObjectiveCreation)
                    {
                        fragmentInfoList.Add(new MvxViewPagerFragmentInfo("New Objectives",

                            typeof(FragmentNextObjectives).ToString(),
                            typeof(FragmentNextObjectives),
                            new MvxViewModelRequest(typeof(NextObjectivesViewModel), viewModelRequestBundle, null)));
                    }
                }
                else if (relatedRecordsHolderViewModel.LocalRelatedRecordTypeIdentifier == LocalRelatedRecordTypeIdentifier.RecordTypeVisitNote)
                {
                    fragmentInfoList.Add(new MvxViewPagerFragmentInfo("Current Notes",

                        typeof(RelatedRecordNoteFragments.CurrentNotesFragment).ToString(),
                        typeof(RelatedRecordNoteFragments.CurrentNotesFragment),
                        new MvxViewModelRequest(typeof(CurrentNotesViewModel), viewModelRequestBundle, null)));

                    // Without this flag the notes pager has only the current tab.
                    if (relatedRecordsHolderViewModel.AllowNoteCreation)
                    {
                        fragmentInfoList.Add(new MvxViewPagerFragmentInfo("New Notes",

                            typeof(Views.RelatedRecordsFragments.RelatedRecordNoteFragments.NextNotesFragment).ToString(),
                            typeof(Views.RelatedRecordsFragments.RelatedRecordNoteFragments.NextNotesFragment),
                            new MvxViewModelRequest(typeof(NextNotesViewModel), viewModelRequestBundle, null)));
                    }
                }
                else if (relatedRecordsHolderViewModel.LocalRelatedRecordTypeIdentifier == LocalRelatedRecordTypeIdentifier.RecordTypeVisitContact)
                {
                    fragmentInfoList.Add(new MvxViewPagerFragmentInfo("Contacts",

                        typeof(RelatedRecordContactFragments.CurrentContactsFragment).ToString(),
                        typeof(RelatedRecordContactFragments.CurrentContactsFragment),
                        new MvxViewModelRequest(typeof(CurrentContactsViewModel), viewModelRequestBundle, null)));

                    // Without this flag the contacts pager has only the current tab.
                    if (relatedRecordsHolderViewModel.AllowContactCreation)
                    {
                        fragmentInfoList.Add(new MvxViewPagerFragmentInfo("New Contacts",

                            typeof(RelatedRecordContactFragments.NextContactsFragment).ToString(),
                            typeof(RelatedRecordContactFragments.NextContactsFragment),
                            new MvxViewModelRequest(typeof(NextContactsViewModel), viewModelRequestBundle, null)));
                    }
                }

                // Page order follows the list, so the current tab is always first and the new tab
                // second.
                viewPager.Adapter = new MvxCachingFragmentStatePagerAdapter(Activity, ChildFragmentManager, fragmentInfoList);
                // Each branch adds at most two pages, so a limit of 2 keeps every page alive once
                // created.
                viewPager.OffscreenPageLimit = 2;
                
                TabLayout tabLayout = view.FindViewById<TabLayout>(Resource.Id.tabs);
                // Creates one tab per adapter page from the page titles; it must run before the
                // styling loop, which walks the tabs it creates.
                tabLayout.SetupWithViewPager(viewPager);

                // The loop treats the TabLayout's first child as the row of tab views and each tab
                // view as a ViewGroup; a different internal layout would make these casts throw.
                ViewGroup tabStrip = (ViewGroup) tabLayout.GetChildAt(0);

                int tabsCount = tabStrip.ChildCount;

                // Loaded once and shared by every tab label.
                global::Android.Graphics.Typeface typeface = global::Android.Graphics.Typeface.CreateFromAsset(global::Android.App.Application.Context.Assets, "fonts/Montserrat-SemiBold.ttf");

                for (int j = 0; j < tabsCount; j++)
                {
                    ViewGroup tab = (ViewGroup)tabStrip.GetChildAt(j);
                    int tabChildsCount = tab.ChildCount;

                    for (int i = 0; i < tabChildsCount; i++)
                    {
                        global::Android.Views.View tabViewChild = tab.GetChildAt(i);
                        // Only TextView children of a tab get the font, and all-caps is turned off
                        // so titles such as "Current Notes" show as written.
                        if (tabViewChild is global::Android.Widget.TextView)
                        {
                            ((global::Android.Widget.TextView)tabViewChild).Typeface = typeface;
                            ((global::Android.Widget.TextView)tabViewChild).SetAllCaps(false);
                        }
                    }
                }
            }
        }
    }
}
