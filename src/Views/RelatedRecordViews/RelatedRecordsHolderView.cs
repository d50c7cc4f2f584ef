/*
 * Hosts a screen that lists the related records of one call (notes, objectives or contacts) in
 * swipeable tabs, and opens the modal dialogs those records need. OnCreate builds the pager from
 * the view model's LocalRelatedRecordTypeIdentifier and wires the toolbar. The records menu
 * changes that identifier and calls LoadViewPager again to rebuild the tabs. RegisterFragments
 * signs this activity up with ICustomPresenter, so that requests for the dialog view model types
 * come back through Show, which opens the matching dialog fragment. Exported click handlers read a
 * record id from the row layout and pass it to the view model's Show… and Delete… methods.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using Zenvinex.Mobile.Fusion.Android.Utilities;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.ObjectiveFragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.RelatedRecordContactFragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.RelatedRecordNoteFragments;
using Zenvinex.Mobile.Fusion.Android.Views.RelatedRecordsFragments.ObjectiveFragments;
using Zenvinex.Mobile.Fusion.Android.Views.RelatedRecordsFragments.RelatedRecordNoteFragments;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordContacts;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordNotes;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordsObjectives;
using Google.Android.Material.Tabs;
using MvvmCross;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.ViewPager;
using MvvmCross.ViewModels;

namespace Zenvinex.Mobile.Fusion.Android.Views.RelatedRecordViews
{
    /// <summary>
    /// Declaring Orientation and ScreenSize as handled changes keeps Android from recreating the
    /// activity when a tablet rotates, so the pager and the dialog fields survive. AdjustPan pans
    /// the window, instead of resizing it, to keep the focused input visible.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.AdjustPan)]
    public class RelatedRecordsHolderView : MvxActivity, IFragmentHost
    {
        /// <summary>
        /// Hard cast of the bound view model. It throws InvalidCastException if the activity is
        /// bound to any other view model type.
        /// </summary>
        public RelatedRecordsHolderViewModel ParentViewModel => (RelatedRecordsHolderViewModel)base.ViewModel;
        /// <summary>
        /// One dialog fragment per dialog type, first created in RegisterFragments. Show checks
        /// IsAdded on these to avoid opening a second copy, and several branches replace the
        /// instance with a new one. Contact dialogs have no field and are created per request.
        /// </summary>
        ObjectiveCreatorFragment _objectiveCreatorFragment;
        RelatedRecordCommentsFragment _objectiveCommentsFragment;
        ObjectiveStatusFragment _objectiveStatusFragment;
        ObjectiveAmendFragment _objectiveAmendFragment;
        NoteCreatorFragment _noteCreatorFragment;
        NoteViewerFragment _noteViewerFragment;
        NoteStatusFragment _noteStatusFragment;


        /// <summary>
        /// Called when [create].
        /// </summary>
        /// <param name="bundle">The bundle.</param>
        protected override void OnCreate(Bundle bundle)
        {
            // The base call runs first so the MvvmCross view model is bound before ParentViewModel
            // is read below.
            base.OnCreate(bundle);

            // The layout must be inflated before any FindViewById, including the ones inside
            // LoadViewPager.
            SetContentView(Resource.Layout.fragment_related_records_holder);

            //Set Device Rotation
            SetDeviceRotation();

            // The first build uses whatever record type the view model already holds.
            LoadViewPager();

            // registers the custom fragments to the presenter
            RegisterFragments();

            // The close and records buttons live inside this toolbar, so they are looked up from
            // it rather than from the activity.
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.haeder_call_buttons_toolbar);

            var closeRelatedRecord = (RelativeLayout) toolbar.FindViewById(Resource.Id.button_close_button_container);
            closeRelatedRecord.Click += delegate { this.Finish(); };

            //store ref to records button
            RelativeLayout recordsButtonContainer = (RelativeLayout)toolbar.FindViewById(Resource.Id.button_records_container);
            // Each tap builds a fresh PopupMenu whose entries come from RelatedRecordsTypeList for
            // the current target and call ids, so the list reflects the view model's state at tap
            // time.
            recordsButtonContainer.Click += delegate
            {
                // assign the menu
                PopupMenu menu = new PopupMenu(
                        new ContextThemeWrapper(this, Resource.Style.popupMenuStyle),
                        recordsButtonContainer
                );

                // assign the related record items
                var items = ParentViewModel.RelatedRecordsTypeList(ParentViewModel.CallHeader.TargetId, ParentViewModel.CallHeader.CallId);
                foreach (string option in items)
                {
                    // and add them to the menu
                    menu.Menu.Add(option);
                }

                // make it show when user clicks
                menu.Show();

                // do a menu item click event
                menu.MenuItemClick += (sender, args) =>
                {
                    // Dispatch is by the item's title text, so the menu entries must equal the
                    // service's NOTE, OBJECTIVE and CONTACT strings exactly. A title matching none
                    // of them changes nothing.
                    string optionClicked = args.Item.TitleFormatted.ToString();

                    if (optionClicked == Core.Services.RelatedRecordsService.RelatedRecordsService.NOTE)
                    {
                        // The identifier is set before LoadViewPager because that method reads it
                        // to choose which pages to build.
                        ParentViewModel.LocalRelatedRecordTypeIdentifier = LocalRelatedRecordTypeIdentifier.RecordTypeVisitNote;

                        // This function updates the records to show only Notes
                        LoadViewPager();
                    }
                    else if (optionClicked == Core.Services.RelatedRecordsService.RelatedRecordsService.OBJECTIVE)
                    {
                        ParentViewModel.LocalRelatedRecordTypeIdentifier = LocalRelatedRecordTypeIdentifier.RecordTypeVisitObjective;

                        // This function updates the records to show only Objective
                        LoadViewPager();
                    }
                    else if (optionClicked == Core.Services.RelatedRecordsService.RelatedRecordsService.CONTACT)
                    {
                        ParentViewModel.LocalRelatedRecordTypeIdentifier = LocalRelatedRecordTypeIdentifier.RecordTypeVisitContact;

                        // This function updates the records to show only Contacts
                        LoadViewPager();
                    }
                };
            };
        }

        /// <summary>
        /// Sets the device rotation.
        /// </summary>
        void SetDeviceRotation()
        {
            // The AppInfo instance is created and not kept. Tablets then get Unspecified
            // orientation and follow the sensor or user setting; phones are locked to Portrait.
            _ = new AppInfo();

            // Rotation
            RequestedOrientation = Core.Utils.DeviceHelper.IsTabletIdiom ? ScreenOrientation.Unspecified : ScreenOrientation.Portrait;
        }

        #region LoadViewPager
        /// <summary>
        /// Load the view pager according to the view model state
        /// </summary>
        public void LoadViewPager()
        {
            // Same object as ParentViewModel, taken with a soft cast.
            var viewModel = this.ViewModel as RelatedRecordsHolderViewModel;
            ViewPager viewPager = this.FindViewById<ViewPager>(Resource.Id.viewpager);
            
            // If the layout has no pager, no adapter is built, but the tab setup below still runs.
            if (viewPager != null)
            {
                // The call id is JSON-serialised because MvxBundle carries only strings. Every
                // page is given the same bundle under the key "callid".
                var serialisedCallId = Newtonsoft.Json.JsonConvert.SerializeObject(ParentViewModel.CallId);

                var args = new Dictionary<string, string>
                {
                    { "callid", serialisedCallId }
                };

                IMvxBundle bundle = new MvxBundle(args);

                // Pages are chosen from the record type. For example, with the note type and
                // AllowNoteCreation true, the list holds "Current Notes" then "New Notes"; with it
                // false, only "Current Notes". An identifier matching none of the three branches
                // leaves the list empty.
                var fragmentInfo = new List<MvxViewPagerFragmentInfo>();

                if (viewModel.LocalRelatedRecordTypeIdentifier == LocalRelatedRecordTypeIdentifier.RecordTypeVisitObjective)
                {
                    // Each entry pairs a tab title, a fragment tag (the fragment type's full
                    // name), the fragment type and a request for its view model.
                    fragmentInfo.Add(new MvxViewPagerFragmentInfo("Current Objectives", typeof(FragmentCurrentObjectives).ToString(), typeof(FragmentCurrentObjectives), new MvxViewModelRequest(typeof(CurrentObjectivesViewModel), bundle, null)));

                    // Show add new objective if its current record
                    if (viewModel.AllowObjectiveCreation)
                        fragmentInfo.Add(new MvxViewPagerFragmentInfo("New Objectives", typeof(FragmentNextObjectives).ToString(), typeof(FragmentNextObjectives), new MvxViewModelRequest(typeof(NextObjectivesViewModel), bundle, null)));
                }
                else if (viewModel.LocalRelatedRecordTypeIdentifier == LocalRelatedRecordTypeIdentifier.RecordTypeVisitNote)
                {
                    fragmentInfo.Add(new MvxViewPagerFragmentInfo("Current Notes", typeof(CurrentNotesFragment).ToString(), typeof(CurrentNotesFragment), new MvxViewModelRequest(typeof(CurrentNotesViewModel), bundle, null)));

                    // Show add new note is its a current record
                    if (viewModel.AllowNoteCreation)
                        fragmentInfo.Add(new MvxViewPagerFragmentInfo("New Notes", typeof(NextNotesFragment).ToString(), typeof(NextNotesFragment), new MvxViewModelRequest(typeof(NextNotesViewModel), bundle, null)));
                }
                else if (viewModel.LocalRelatedRecordTypeIdentifier == LocalRelatedRecordTypeIdentifier.RecordTypeVisitContact)
                {
                    fragmentInfo.Add(new MvxViewPagerFragmentInfo("Contacts", typeof(CurrentContactsFragment).ToString(), typeof(CurrentContactsFragment), new MvxViewModelRequest(typeof(CurrentContactsViewModel), bundle, null)));

                    // Show add new contact if its a current record
                    if (viewModel.AllowContactCreation)
                        fragmentInfo.Add(new MvxViewPagerFragmentInfo("New Contacts", typeof(NextContactsFragment).ToString(), typeof(NextContactsFragment), new MvxViewModelRequest(typeof(NextContactsViewModel), bundle, null)));
                }

                // A new adapter replaces the old one on every call, so switching record type
                // discards the previous pages.
                viewPager.Adapter = new MvxCachingFragmentStatePagerAdapter(this, this.SupportFragmentManager, fragmentInfo);
                // With at most two pages, a limit of 2 keeps both fragments alive while swiping
                // between them.
                viewPager.OffscreenPageLimit = 2;
            }
            // SetupWithViewPager creates one tab per adapter page using the page titles. The font
            // loop below must therefore run after it, or it would style the old tabs.
            TabLayout tabLayout = this.FindViewById<TabLayout>(Resource.Id.tabs);
            tabLayout.SetupWithViewPager(viewPager);

            //Configure tab title font
            ViewGroup tabStrip = (ViewGroup)tabLayout.GetChildAt(0);
            // The TabLayout's first child is the strip that holds one view per tab; the loop
            // depends on that structure.
            int tabCount = tabStrip.ChildCount;

            // The font is loaded from the app's assets on each rebuild and applied to every
            // TextView found in each tab view.
            Typeface montserratTypeface = Typeface.CreateFromAsset(Application.Context.Assets, "fonts/Montserrat-SemiBold.ttf");
            for (int i = 0; i < tabCount; i++)
            {
                ViewGroup tabView = (ViewGroup)tabStrip.GetChildAt(i);
                int tabChildCount = tabView.ChildCount;
                for (int j = 0; j < tabChildCount; j++)
                {
                    if (tabView.GetChildAt(j) is TextView tabTitle)
                    {           
                        // Tabs show their titles in their original case with this font, instead of
                        // the default all-caps style.
                        tabTitle.Typeface = montserratTypeface;

                        //Sets text to allcaps=false
                        tabTitle.SetAllCaps(false);
                    }
                }
            }
        }

        #endregion

        #region custom fragment implementation
        /// <summary>
        /// Creates the initial dialog fragments and maps ten dialog view model types to this
        /// activity in the presenter, the same ten that Show accepts. It must run before any of
        /// those view models is requested, or the presenter has no host for them.
        /// </summary>
        public void RegisterFragments()
        {
            _objectiveCreatorFragment = new ObjectiveCreatorFragment();
            _objectiveCommentsFragment = new RelatedRecordCommentsFragment();
            _objectiveStatusFragment = new ObjectiveStatusFragment();
            _objectiveAmendFragment = new ObjectiveAmendFragment();
            _noteCreatorFragment = new NoteCreatorFragment();
            _noteViewerFragment = new NoteViewerFragment();
            _noteStatusFragment = new NoteStatusFragment();
            // The presenter comes from the MvvmCross IoC container, so it must be registered there
            // before this activity is created.
            var presenter = Mvx.IoCProvider.Resolve<ICustomPresenter>();

            // Objective
            presenter.Register(typeof(ObjectiveCreatorViewModel), this);
            // Registering this activity as the host is what routes later requests for these types
            // into Show.
            presenter.Register(typeof(RelatedRecordCommentsViewModel), this);
            presenter.Register(typeof(ObjectiveStatusViewModel), this);

            //Notes
            presenter.Register(typeof(NoteCreatorViewModel), this);
            presenter.Register(typeof(NoteViewerViewModel), this);
            presenter.Register(typeof(NoteStatusViewModel), this);
            presenter.Register(typeof(ObjectiveAmendViewModel), this);

            //Contacts

            presenter.Register(typeof(ContactCreatorViewModel), this);
            // Contact types are registered like the others but have no pre-built fragment; Show
            // creates one per request.
            presenter.Register(typeof(ContactAmendViewModel), this);
            presenter.Register(typeof(ContactStatusViewModel), this);
        }

        /// <summary>
        /// Only the dialog view model types listed here are shown by this host. For every
        /// other type this returns false so the request is handled elsewhere. It returns true when a dialog is shown or is
        /// already on screen.
        /// </summary>
        public bool Show(MvxViewModelRequest request)
        {
            // If its one of those view models then return false
            // Otherwise MvvmCross will break
            if ((request.ViewModelType != typeof(ObjectiveCreatorViewModel)) &&
                (request.ViewModelType != typeof(RelatedRecordCommentsViewModel)) &&
                (request.ViewModelType != typeof(ObjectiveStatusViewModel)) &&
                (request.ViewModelType != typeof(NoteCreatorViewModel)) &&
                (request.ViewModelType != typeof(NoteViewerViewModel)) &&
                (request.ViewModelType != typeof(NoteStatusViewModel)) &&
                (request.ViewModelType != typeof(ObjectiveAmendViewModel)) &&
                (request.ViewModelType != typeof(ContactCreatorViewModel)) &&
                (request.ViewModelType != typeof(ContactAmendViewModel)) &&
                (request.ViewModelType != typeof(ContactStatusViewModel)))
            {
                // Returning false tells the presenter this host does not handle the request.
                return false;
            }

            // Requests for these types are expected to be MvxViewModelInstanceRequest, carrying an
            // existing view model, which is handed straight to the fragment instead of being
            // constructed here.
            var viewModel = (request as MvxViewModelInstanceRequest).ViewModelInstance;

            // The creator dialog reuses the instance built in RegisterFragments. It is given its
            // view model, made non-cancelable, shown, and then told its parent view model.
            if (request.ViewModelType == typeof(ObjectiveCreatorViewModel))
            {
                // if its already added then we dont need to open one as modaldialogs are singletons and can be stacked on top of each other
                if (_objectiveCreatorFragment.IsAdded)
                    return true;

                var vm = (ObjectiveCreatorViewModel)viewModel;
                _objectiveCreatorFragment.ViewModel = vm;
                _objectiveCreatorFragment.Cancelable = false;

                _objectiveCreatorFragment.Show(this.SupportFragmentManager, null);   // Show the dialog modal
                _objectiveCreatorFragment.SetParentViewModel((ObjectiveCreatorViewModel)viewModel);
                return true;
            }
            else if (request.ViewModelType == typeof(RelatedRecordCommentsViewModel))
            {
                // if its already added then we dont need to open one as modaldialogs are singletons and can be stacked on top of each other
                if (_objectiveCommentsFragment.IsAdded)
                    return true;

                // The comments dialog reuses the registered instance and does not set Cancelable,
                // so it keeps the DialogFragment default and can be dismissed by back press or an
                // outside touch.
                var vm = (RelatedRecordCommentsViewModel)viewModel;
                _objectiveCommentsFragment.ViewModel = vm;
                _objectiveCommentsFragment.Show(this.SupportFragmentManager, null);   // Show the dialog modal
                return true;
            }
            else if (request.ViewModelType == typeof(ObjectiveStatusViewModel))
            {
                // if its already added then we dont need to open one as modaldialogs are singletons and can be stacked on top of each other
                if (_objectiveStatusFragment.IsAdded)
                    return true;

                // The IsAdded check runs on the previous instance. For example, a second status
                // request while the first dialog is open returns true and leaves it in place.
                // Otherwise a new fragment replaces the field before it is shown.
                _objectiveStatusFragment = new ObjectiveStatusFragment();
                var vm = (ObjectiveStatusViewModel)viewModel;
                _objectiveStatusFragment.ViewModel = vm;
                _objectiveStatusFragment.Cancelable = false;

                _objectiveStatusFragment.Show(this.SupportFragmentManager, null);
                _objectiveStatusFragment.SetParentViewModel((ObjectiveStatusViewModel)viewModel);
                return true;
            }
            else if (request.ViewModelType == typeof(ObjectiveAmendViewModel))
            {
                // if its already added then we dont need to open one as modaldialogs are singletons and can be stacked on top of each other
                if (_objectiveAmendFragment.IsAdded)
                    return true;

                // Same pattern as the status branch: check the old instance, then build and show a
                // fresh one.
                _objectiveAmendFragment = new ObjectiveAmendFragment();
                var vm = (ObjectiveAmendViewModel)viewModel;
                _objectiveAmendFragment.ViewModel = vm;
                _objectiveAmendFragment.Cancelable = false;

                _objectiveAmendFragment.Show(this.SupportFragmentManager, null);
                _objectiveAmendFragment.SetParentViewModel((ObjectiveAmendViewModel)viewModel);
                return true;
            }
            else if (request.ViewModelType == typeof(NoteViewerViewModel))
            {
                // if its already added then we dont need to open one as modaldialogs are singletons and can be stacked on top of each other
                if (_noteViewerFragment.IsAdded)
                    return true;

                _noteViewerFragment = new NoteViewerFragment();
                var vm = (NoteViewerViewModel)viewModel;
                _noteViewerFragment.ViewModel = vm;
                // Unlike the dialogs that set Cancelable to false, the note viewer can be closed
                // by back press or an outside touch.
                _noteViewerFragment.Cancelable = true;

                _noteViewerFragment.Show(this.SupportFragmentManager, null);
                _noteViewerFragment.SetParentViewModel((NoteViewerViewModel)viewModel);
                return true;
            }
            else if (request.ViewModelType == typeof(NoteStatusViewModel))
            {
                // if its already added then we dont need to open one as modaldialogs are singletons and can be stacked on top of each other
                if (_noteStatusFragment.IsAdded)
                    return true;

                // Built fresh, non-cancelable, shown, then linked to its parent view model, as in
                // the objective branches.
                _noteStatusFragment = new NoteStatusFragment();
                var vm = (NoteStatusViewModel)viewModel;
                _noteStatusFragment.ViewModel = vm;
                _noteStatusFragment.Cancelable = false;

                _noteStatusFragment.Show(this.SupportFragmentManager, null);
                _noteStatusFragment.SetParentViewModel((NoteStatusViewModel)viewModel);
                return true;
            }
            else if (request.ViewModelType == typeof(NoteCreatorViewModel))
            {
                // if its already added then we dont need to open one as modaldialogs are singletons and can be stacked on top of each other
                if (_noteCreatorFragment.IsAdded)
                    return true;

                // This replaces the creator instance from RegisterFragments, so later IsAdded
                // checks see the most recently shown note creator.
                _noteCreatorFragment = new NoteCreatorFragment();
                var vm = (NoteCreatorViewModel)viewModel;
                _noteCreatorFragment.ViewModel = vm;
                _noteCreatorFragment.Cancelable = false;

                _noteCreatorFragment.Show(this.SupportFragmentManager, null);   // Show the dialog modal
                _noteCreatorFragment.SetParentViewModel((NoteCreatorViewModel)viewModel);
                return true;
            }
            else if (viewModel is ContactCreatorViewModel contactCreator)
            {
                // Contact branches match on the instance's type rather than the request's, and
                // create a new fragment on each request with no check for one already on screen.
                var fragment = new FragmentContactCreator { ViewModel = contactCreator, Cancelable = false };
                fragment.Show(this.SupportFragmentManager, null);
                fragment.SetParentViewModel(contactCreator);
                return true;
            }
            else if (viewModel is ContactAmendViewModel contactAmend)
            {
                // Same pattern as the contact creator: a new non-cancelable fragment, shown and
                // then linked to its view model.
                var fragment = new FragmentContactAmend { ViewModel = contactAmend, Cancelable = false };
                fragment.Show(this.SupportFragmentManager, null);
                fragment.SetParentViewModel(contactAmend);
                return true;
            }
            else if (viewModel is ContactStatusViewModel contactStatus)
            {
                // Same pattern for contact status.
                var fragment = new FragmentContactStatus { ViewModel = contactStatus, Cancelable = false };
                fragment.Show(this.SupportFragmentManager, null);
                fragment.SetParentViewModel(contactStatus);
                return true;
            }

            // Reached only when the request names a contact type but the instance is of a
            // different type.
            return false;
        }
        #endregion

        #region NoteButtonEvents

        // Note Buttons
        [Java.Interop.ExportAttribute]
        public void EditCreatedNote(View v)
        {
            // Assumes the tapped view's parent and grandparent are RelativeLayouts and that the
            // grandparent holds a TextView text_view_record_id whose text is the record id. For
            // example, the text "42" opens the note editor for id 42. int.Parse throws
            // FormatException on text that is not an integer.
            var rootView = v.Parent as RelativeLayout;
            var mainContainer = rootView.Parent as RelativeLayout;
            var recordIdTextView = mainContainer.FindViewById<TextView>(Resource.Id.text_view_record_id);

            var idString = recordIdTextView.Text;
            ParentViewModel.ShowEditorModeNoteCreatorScreen(int.Parse(idString));
        }

        /// <summary>
        /// Export exposes the method to Java, so a layout's onClick attribute can call it by name.
        /// The view must sit two RelativeLayouts below the row that holds the id.
        /// </summary>
        [Java.Interop.ExportAttribute]
        public void OnViewNewNoteData(View v)
        {
            var mainView = (v.Parent as RelativeLayout).Parent as RelativeLayout;

            // Passes the row, not the button, because ViewNote searches for the id view under the
            // given view.
            this.ViewNote(mainView, LocalRelatedRecordTypeIdentifier.NewDataNote);
        }


        /// <summary>
        /// Same as OnViewNewNoteData, but it marks the note as current data so the viewer knows
        /// which set it belongs to.
        /// </summary>
        [Java.Interop.ExportAttribute]
        public void OnViewCurrentNoteData(View v)
        {
            var mainView = (v.Parent as RelativeLayout).Parent as RelativeLayout;

            this.ViewNote(mainView, LocalRelatedRecordTypeIdentifier.CurrentDataNote);
        }


        /// <summary>
        /// Reads the id from the row view and opens the note viewer for that id and data set.
        /// </summary>
        private void ViewNote(View v, LocalRelatedRecordTypeIdentifier localRelatedRecordTypeIdentifier)
        {
            TextView textview = v.FindViewById<TextView>(Resource.Id.text_view_record_id);

            var idString = textview.Text;
            ParentViewModel.ShowNoteViewerScreen(int.Parse(idString), localRelatedRecordTypeIdentifier);
        }

        /// <summary>
        /// Routes through ShowObjectiveNoteViewModel with the row's record id, found two levels
        /// above the button.
        /// </summary>
        [Java.Interop.ExportAttribute]
        public void OnChangeNoteStatus(View v)
        {
            var rootView = v.Parent as RelativeLayout;
            var mainContainer = rootView.Parent as RelativeLayout;
            var recordIdTextView = mainContainer.FindViewById<TextView>(Resource.Id.text_view_record_id);

            var idString = recordIdTextView.Text;
            ParentViewModel.ShowObjectiveNoteViewModel(int.Parse(idString));
        }
        #endregion

        #region ObjectiveButtonEvents

        // View Comments
        [Java.Interop.ExportAttribute]
        public void OnViewComments(View v)
        {
            // Unlike the edit handlers, the id view is searched for only one level up, in the
            // button's direct parent.
            var rootView = v.Parent as RelativeLayout;
            var idTextView = rootView.FindViewById<TextView>(Resource.Id.text_view_record_id);

            var idString = idTextView.Text;
            ParentViewModel.ShowObjectiveCommentsScreen(int.Parse(idString));
        }

        // Change Status
        [Java.Interop.ExportAttribute]
        public void OnChangeObjectiveStatus(View v)
        {
            // Same one-level lookup as OnViewComments, then opens the objective status dialog for
            // that id.
            var rootView = v.Parent as RelativeLayout;
            var idTextView = rootView.FindViewById<TextView>(Resource.Id.text_view_record_id);

            var idString = idTextView.Text;
            ParentViewModel.ShowObjectiveStatusViewModel(int.Parse(idString));
        }

        [Java.Interop.ExportAttribute]
        public void EditCreatedObjective(View v)
        {
            // Two levels up, as in the note edit handler, then opens the objective editor for that
            // id.
            var rootView = v.Parent as RelativeLayout;
            var mainContainer = rootView.Parent as RelativeLayout;
            var recordIdTextView = mainContainer.FindViewById<TextView>(Resource.Id.text_view_record_id);

            var idString = recordIdTextView.Text;
            ParentViewModel.ShowEditorModeObjectivesCreatorScreen(int.Parse(idString));
        }

        [Java.Interop.ExportAttribute]
        public void DeleteCreatedRelatedRecord(View v)
        {
            // The id text is read before the dialog opens and captured by the confirm callback, so
            // a later change to the row does not alter which record is deleted.
            var rootView = v.Parent as RelativeLayout;
            var mainContainer = rootView.Parent as RelativeLayout;
            var recordIdTextView = mainContainer.FindViewById<TextView>(Resource.Id.text_view_record_id);
            
            var idString = recordIdTextView.Text;

            // Show alert box first
            AlertDialog.Builder builder = new AlertDialog.Builder(this);

            // Title and body come from string resources, so they follow the device locale.
            string alertMessageTitle        = this.Resources.GetString(Resource.String.delete_item_title);
            string alertMessageContent      = this.Resources.GetString(Resource.String.delete_item_body_content);

            builder.SetTitle(alertMessageTitle);
            builder.SetMessage(alertMessageContent);
            // Not cancelable, so only the two buttons close the dialog.
            builder.SetCancelable(false);

            // Confirming deletes the record by id, then broadcasts a reload once the delete call
            // has returned, so listeners refresh their lists.
            builder.SetPositiveButton(Resource.String.delete_item_button_content, (senderAlert, args) =>
            {
                ParentViewModel.DeleteNewRelatedRecordData(int.Parse(idString));

                // once delete has finished, broadcast refresh
                this.ParentViewModel.BroadcastReloadNewRelatedRecordData();
            });

            // The negative button only dismisses the dialog, through DismissDialog.
            builder.SetNegativeButton(Resource.String.delete_item_cancel_button_content, DismissDialog);
            Dialog dialog = builder.Create();
            // A transparent window background means only the dialog's own content is drawn,
            // without the default window backdrop.
            dialog.Window.SetBackgroundDrawable(new global::Android.Graphics.Drawables.ColorDrawable(global::Android.Graphics.Color.Transparent));

            //Show alert box on main thread
            RunOnUiThread(() => dialog.Show());
        }
        #endregion

        #region ContactButtonEvents
        [Java.Interop.ExportAttribute]
        public void EditCreatedContact(View v)
        {
            // Same two-level lookup, then opens the contact editor for that id.
            var rootView = v.Parent as RelativeLayout;
            var mainContainer = rootView.Parent as RelativeLayout;
            var recordIdTextView = mainContainer.FindViewById<TextView>(Resource.Id.text_view_record_id);

            var idString = recordIdTextView.Text;
            ParentViewModel.ShowEditorModeContactCreatorScreen(int.Parse(idString));
        }

        [Java.Interop.ExportAttribute]
        public void AmendCurrentContact(View v)
        {
            // Same lookup, then opens the amend dialog for an existing contact; Show creates a new
            // amend fragment for it.
            var rootView = v.Parent as RelativeLayout;
            var mainContainer = rootView.Parent as RelativeLayout;
            var recordIdTextView = mainContainer.FindViewById<TextView>(Resource.Id.text_view_record_id);

            var idString = recordIdTextView.Text;
            ParentViewModel.ShowContactAmendScreen(int.Parse(idString));
        }

        [Java.Interop.ExportAttribute]
        public void OnChangeContactStatus(View v)
        {
            // Same lookup, then opens the contact status dialog for that id.
            var rootView = v.Parent as RelativeLayout;
            var mainContainer = rootView.Parent as RelativeLayout;
            var recordIdTextView = mainContainer.FindViewById<TextView>(Resource.Id.text_view_record_id);

            var idString = recordIdTextView.Text;
            ParentViewModel.ShowContactStatusViewModel(int.Parse(idString));
        }
        #endregion

        /// <summary>
        /// Dismiss the dialog.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DialogClickEventArgs"/> instance containing the event data.</param>
        void DismissDialog(object sender, DialogClickEventArgs e)
        {
            ((AlertDialog)sender).Dismiss();
        }
    }
}
