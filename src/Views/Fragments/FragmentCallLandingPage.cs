/*
 * Shows the landing page for a call: it inflates a bound layout, hides the header card, and wires
 * the sync and upload icons to publish sync requests on the MvvmCross messenger. OnCreateView must
 * run first, because it sets _view and _messenger and calls SetUi, which finds the pager and tab
 * layout that LoadViewPager needs. LoadViewPager then builds one tab per child fragment for the
 * current call, each receiving the call id as JSON in a bundle. After the tabs are attached, it
 * restyles their titles with a bundled font.
 */
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.ViewPager.Widget;
using Zenvinex.Mobile.Fusion.Android.Views.FocusSkus.ActivityPlan;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.ObjectiveFragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.RelatedRecordContactFragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.RelatedRecordNoteFragments;
using Zenvinex.Mobile.Fusion.Core.ViewModels;
using Zenvinex.Mobile.Fusion.Core.ViewModels.DashboardContainer;
using Zenvinex.Mobile.Fusion.Core.ViewModels.FocusSkus;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordContacts;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordNotes;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordsObjectives;
using Google.Android.Material.Tabs;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Platforms.Android.Views.ViewPager;
using MvvmCross.ViewModels;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments
{
    /// <summary>
    /// The presentation attribute links this fragment to CallLandingPageViewModel, so MvvmCross
    /// shows it when that view model is navigated to.
    /// </summary>
    [MvxFragmentPresentation(
        ViewModelType = typeof(CallLandingPageViewModel)
        )]
    public class FragmentCallLandingPage : MvxFragment
    {
        View _view;
        ViewPager _viewPager;
        TabLayout _tabLayout;
        MvvmCross.Plugin.Messenger.IMvxMessenger _messenger;

        /// <summary>
        /// This is a direct cast, so a view model of any other type throws InvalidCastException
        /// instead of yielding null.
        /// </summary>
        public CallLandingPageViewModel ParentViewModel => (CallLandingPageViewModel)ViewModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is discarded; the fragment returns the view it inflates itself.
            base.OnCreateView(inflater, container, savedInstanceState);
            // BindingInflate attaches the layout's bindings to this fragment's view model, and
            // passes no parent view.
            _view = this.BindingInflate(Resource.Layout.FragmentCallLandingPage, null);
            // The messenger is resolved before SetUi runs, so the click handlers read a field that
            // is already set.
            _messenger = Mvx.IoCProvider.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>();

            SetUi();
            return _view;
        }

        /// <summary>
        /// SetUi needs _view to be set, so calling it before OnCreateView throws a
        /// NullReferenceException.
        /// </summary>
        public void SetUi()
        {
            var statusCard = _view.FindViewById<CardView>(Resource.Id.headerCardView);
            if (statusCard != null)
            {
                // Invisible hides the card but keeps its space in the layout, unlike Gone.
                statusCard.Visibility = ViewStates.Invisible;
            }

            _viewPager = _view.FindViewById<ViewPager>(Resource.Id.viewPager);
            _tabLayout = _view.FindViewById<TabLayout>(Resource.Id.tablayout);
            // The two buttons publish the same message type, FullSync here and UPLOAD below. This
            // fragment is the sender.
            _view.FindViewById<ImageView>(Resource.Id.imageSync).Click += (object o, System.EventArgs e) =>
            {
                _messenger.Publish(new Core.Services.Messenger.Message.SyncRequestMessage(this, SyncType.FullSync));
            };
            _view.FindViewById<ImageView>(Resource.Id.imageUpload).Click += (object o, System.EventArgs e) =>
            {
                _messenger.Publish(new Core.Services.Messenger.Message.SyncRequestMessage(this, SyncType.UPLOAD));
            };
        }

        public void LoadViewPager()
        {
            // If SetUi has not run, or there is no current call, no tabs are built.
            if (_viewPager == null) return;
            if (ParentViewModel.CurrentCall == null) return;

            var viewPagerFragmentInfoList = new List<MvxViewPagerFragmentInfo>();

            //details
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(ParentViewModel.ActiveCallHeader.CallId);
            // Details, Contacts, Objectives and Notes share this bundle under the key callid. Call
            // Focus builds its own bundle under callId. If CallId were the string abc, the stored
            // value would be "abc" with its JSON quotes.
            var callIdBundle = new MvxBundle(new Dictionary<string, string> { { "callid", json } });
            // Tabs appear in the order they are added. For example, if only contacts and notes are
            // enabled, the tabs are Details, Contacts, Notes.
            viewPagerFragmentInfoList.Add(new MvxViewPagerFragmentInfo("Details", "", typeof(TargetDetailsFragment), new MvxViewModelRequest(typeof(TargetDetailsViewModel), callIdBundle, null)));

            ////call focus
            if (ParentViewModel.CurrentCall.IsFocusSkusEnabled)
            {
                var focusCallIdJson = Newtonsoft.Json.JsonConvert.SerializeObject(ParentViewModel.ActiveCallHeader.CallId);
                var bundle = new MvxBundle(new Dictionary<string, string> { { "callId", focusCallIdJson } });
                viewPagerFragmentInfoList.Add(new MvxViewPagerFragmentInfo("Call Focus", "", typeof(ExternalFocusPlanFragment), new MvxViewModelRequest(typeof(ExternalFocusPlanViewModel), bundle, null)));
            }

            ////contacts
            if (ParentViewModel.CurrentCall.EnableRelatedRecordContacts)
            {
                viewPagerFragmentInfoList.Add(new MvxViewPagerFragmentInfo("Contacts", "", typeof(TargetContactDetailsFragment),
                    new MvxViewModelRequest(typeof(TargetContactDetailsViewModel), callIdBundle, null)));
            }

            //objectives
            if (ParentViewModel.CurrentCall.EnableRelatedRecordObjectives)
            {
                viewPagerFragmentInfoList.Add(new MvxViewPagerFragmentInfo("Objectives", "", typeof(TargetObjectiveDetailsFragment),
                new MvxViewModelRequest(typeof(TargetObjectiveDetailsViewModel), callIdBundle, null)));
            }

            ////notes section
            if (ParentViewModel.CurrentCall.EnableRelatedRecordNotes)
            {

                viewPagerFragmentInfoList.Add(new MvxViewPagerFragmentInfo("Notes", "", typeof(TargetNoteDetailsFragment),
                    new MvxViewModelRequest(typeof(TargetNoteDetailsViewModel), callIdBundle, null)));
            }

            // Each call installs a new adapter, replacing any pages built earlier.
            _viewPager.Adapter = new MvxCachingFragmentStatePagerAdapter(Activity, ChildFragmentManager, viewPagerFragmentInfoList);
            _viewPager.OffscreenPageLimit = 2; // keeps neighbouring pages alive so their state survives swiping
            // SetupWithViewPager creates one tab per adapter page, using each page's title as the
            // label.
            _tabLayout.SetupWithViewPager(_viewPager);

            //set font for customized tabs
            ViewGroup tabStrip = (ViewGroup)_tabLayout.GetChildAt(0);
            // The font pass assumes the TabLayout's first child is the strip that holds one view
            // per tab.
            int tabsCount = tabStrip.ChildCount;

            // The typeface is loaded from the app's assets each time the pager is loaded.
            var typeface = Typeface.CreateFromAsset(Application.Context.Assets, "fonts/Montserrat-SemiBold.ttf");

            for (int i = 0; i < tabsCount; i++)
            {
                var tab = (ViewGroup)tabStrip.GetChildAt(i);
                int tabChildsCount = tab.ChildCount;
                for (int j = 0; j < tabChildsCount; j++)
                {
                    var tabViewChild = tab.GetChildAt(j);
                    // Only TextView children are restyled. SetAllCaps(false) keeps titles as
                    // written, for example Call Focus rather than CALL FOCUS.
                    if (tabViewChild is TextView)
                    {
                        (tabViewChild as TextView).Typeface = typeface;
                        (tabViewChild as TextView).SetAllCaps(false);
                    }
                }
            }
        }
    }
}
