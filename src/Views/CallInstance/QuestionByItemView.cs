/*
 * Hosts a question-by-item questionnaire grid: the question list sits in one frame, and detail
 * screens replace one another in a second container frame or open as dialog fragments for related
 * records. OnCreate sets the layout, attaches the question list, creates the detail fragments,
 * registers this activity with the custom presenter for each detail view model type, wires the
 * footer toolbar and filter listeners, and builds the navigation drawer from the view model's
 * active features. On tablets the presenter hands requests to Show, which picks a branch in
 * DisplayFragment, while on phones Show declines every request. Exported row click handlers read a
 * record id from a hidden TextView and pass it to the related records holder's view model, and the
 * message overrides refresh audit, photo and annotation state.
 */
using Android.App;
using Android.OS;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using Zenvinex.Mobile.Fusion.Android.Services.ExternalAppProvision;
using Zenvinex.Mobile.Fusion.Android.Utilities;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.BaseFragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.AuditFragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.RelatedRecordContactFragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.RelatedRecordNoteFragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.ObjectiveFragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.SmartLinks;
using Zenvinex.Mobile.Fusion.Android.Views.RelatedRecordsFragments.ObjectiveFragments;
using Zenvinex.Mobile.Fusion.Android.Views.RelatedRecordsFragments.ObservationFragments;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.Grid;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.Prompts;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordAudit;
using Google.Android.Material.Navigation;
using MvvmCross;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Android.CustomView;
using AndroidX.AppCompat.Widget;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using AndroidX.DrawerLayout.Widget;
using Zenvinex.Mobile.Fusion.Core;
using Zenvinex.Mobile.Fusion.Android.Views.CallInstance.CallBackInterfaces;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordContacts;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordNotes;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordObservations;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordsObjectives;
using Zenvinex.Mobile.Fusion.Core.ViewModels.SmartLinks;
using ZXing.Mobile;
using Android.Text;
using Android.Text.Style;
using Android.Graphics;
using Android.Graphics.Drawables;
using Fragment = AndroidX.Fragment.App.Fragment;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;
using System.Linq;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message.RelatedRecords;
using System;
using System.ComponentModel;
using static Google.Android.Material.Navigation.NavigationView;
using Java.Interop;

namespace Zenvinex.Mobile.Fusion.Android.Views.CallInstance
{
    /// <summary>
    /// Listing ScreenSize and Orientation as handled configuration changes keeps the activity from
    /// being recreated on rotation, so the cached fragments and subscriptions live on across a
    /// turn; AdjustNothing leaves the layout unchanged when the soft keyboard opens.
    /// </summary>
    [Activity(ConfigurationChanges=ConfigChanges.ScreenSize | ConfigChanges.Orientation, WindowSoftInputMode =SoftInput.AdjustNothing)]
    public class QuestionByItemView : BaseQuesionnaireGridViewActivity, IFragmentHost, NavigationView.IOnNavigationItemSelectedListener,
        IFilterButtonClickListener
    {
        /// <summary>
        /// Fragment instances kept for the life of the activity. Some are reused on each request,
        /// while DisplayFragment swaps others for a new instance each time they are shown.
        /// </summary>
        private QuestionByItemQuestionListFragment _questionListFragment;
        /// <summary>
        /// Created in LoadFragments and replaced only by DisplayFragment if it is null; the Audit
        /// case hides it and the ItemListFragment case shows it again.
        /// </summary>
        private QuestionByItemItemListFragment _itemListFragment; 
        private FragmentFileList _fileListFragment;
        /// <summary>
        /// Holds the latest related records holder; the exported row handlers reach the holder's
        /// view model through this field, so it must point at the instance that is currently shown.
        /// </summary>
        private FragmentRelatedRecordsHolder _relatedRecordsHolderFragment;
        private ObjectiveCreatorFragment _objectiveCreatorFragment;
        private RelatedRecordCommentsFragment _objectiveCommentsFragment;
        private ObjectiveStatusFragment _objectiveStatusFragment;
        private ObjectiveAmendFragment _objectiveAmendFragment;
        private NoteCreatorFragment _noteCreatorFragment;
        private NoteViewerFragment _noteViewerFragment;
        private NoteStatusFragment _noteStatusFragment;
        private FragmentPromptsList _promptsListFragment;
        private FragmentAudit _auditFragment;
        private FragmentAuditLandscapePhotoAnnotate _auditLandscapePhotoAnnotateFragment;
        private FragmentAuditPortraitPhotoAnnotate _auditPortraitPhotoAnnotateFragment;
        private FragmentObservationsHolder _observationsHolderFragment;
        private FragmentObservationCreator _observationCreatorFragment;
        /// <summary>
        /// Left null until the first contact creator request, then created and reused.
        /// </summary>
        private FragmentContactCreator _contactCreatorFragment;
        private FragmentContactAmend _contactAmendFragment;
        private FragmentContactStatus _contactStatusFragment;
        private FragmentSmartLinkSelectionMenu _smartLinkSelectionMenuFragment;
        private Toolbar _toolbarFooter;
        private RelativeLayout _backBtn;
        /// <summary>
        /// View model carried by the last instance request passed to Show, or null when the request
        /// was not an MvxViewModelInstanceRequest.
        /// </summary>
        private IMvxViewModel _viewModel;

        private IExternalAppInteractorService _externalAppInteractorService;
        private DrawerLayout _navigationDrawer;
        private NavigationView _navigationView;
        /// <summary>
        /// Casts the bound view model on every read, so it throws InvalidCastException if the
        /// activity is bound to any other view model type.
        /// </summary>
        public QuestionByItemViewModel ParentViewModel => (QuestionByItemViewModel)base.ViewModel;

        /// <summary>
        /// Created on the first scan and reused by later scans.
        /// </summary>
        private MobileBarcodeScanner _scanner;

        /// <summary>
        /// Setup runs in a fixed order: base.OnCreate comes first because ParentViewModel and
        /// base.ViewModel are read afterwards, and the layout must be set before any fragment
        /// transaction or FindViewById call.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            _externalAppInteractorService = Mvx.IoCProvider.Resolve<IExternalAppInteractorService>();

            // The question list transaction targets frameLayoutQuestion, and SetUserInterface
            // looks up the footer toolbar, so both need this layout inflated first.
            SetContentView(Resource.Layout.activity_questionbyitem); 

            LoadFragments();
            SetUserInterface();
            // Runs after SetUserInterface; until it runs, the footer's menu handler does nothing
            // because the drawer fields are still null.
            InitNavigationDrawer();
            // Called last, when the fragments, presenter registrations and listeners already
            // exist, so anything the view model triggers here can be displayed.
            ParentViewModel.OnAndroidViewCreated();
        }

        /// <summary>
        /// Builds one drawer menu entry per active call feature. Each title is later matched as
        /// plain text in OnNavigationItemSelected, so the feature keys must equal the Constants
        /// values checked there.
        /// </summary>
        private void InitNavigationDrawer()
        {
            _navigationDrawer = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            _navigationView = FindViewById<NavigationView>(Resource.Id.nav_view);

            // Sends every drawer tap to OnNavigationItemSelected on this activity.
            _navigationView.SetNavigationItemSelectedListener(this);

            // Each entry's Key becomes the menu title and its Value names a drawable resource used
            // as the icon.
            var callFeatureList = ParentViewModel.ActiveCallFeatureList();
            var menu = _navigationView.Menu;

            // GetItem(i) points at the item just added only while the menu starts empty; an item
            // predefined in the layout would shift the indexes.
            for (int i = 0; i < callFeatureList.Count; i++)
            {
                var item = callFeatureList.ElementAt(i);
                menu.Add(item.Key);
                // Looks the icon up by name at runtime, so a Value of "ic_files" resolves to the
                // drawable with that name in this package.
                var iconId = Resources.GetIdentifier(item.Value, "drawable",PackageName);
                menu.GetItem(i).SetIcon(iconId);

                var font = Typeface.CreateFromAsset(Assets, "fonts/Montserrat-Light.ttf");
                // Rebuilds the title as a SpannableString so that one custom typeface span can
                // cover it from index 0 to its length; for the title "Files" that range is 0 to 5.
                var title = new SpannableString(menu.GetItem(i).TitleFormatted.ToString());
                title.SetSpan(new CustomTypefaceSpan("", font), 0, title.Length(), SpanTypes.ExclusiveExclusive);
                menu.GetItem(i).SetTitle(title);
            }

            // Asks the navigation view to redraw now that items, icons and styled titles have been
            // added.
            _navigationView.Invalidate();
        }

        /// <summary>
        /// Export makes the method reachable by name from a layout onClick attribute. Being async
        /// void, it must catch its own errors, which is why the whole body sits in try/catch.
        /// </summary>
        [Export]
        public async void OnBarcodeScan(View v)
        {
            try
            {
                if (_scanner == null)
                {
                    _scanner = new MobileBarcodeScanner();
                }

                // The overlay is inflated again on every scan and set on the reused scanner.
                _scanner.UseCustomOverlay = true;
                var customOverlay = LayoutInflater.FromContext(this).Inflate(Resource.Layout.barcode_scanner_overlay_view, null);
                _scanner.CustomOverlay = customOverlay;

                // Awaits the scanner screen; AutoRotate lets the camera view follow the device
                // orientation.
                var result = await _scanner.Scan(new MobileBarcodeScanningOptions { AutoRotate = true });
                // A null result or empty text, as when no code was read, leaves the grid filter
                // unchanged.
                if (result != null && !string.IsNullOrEmpty(result.Text))
                {
                    // The decoded text becomes a filter on the grid items; for the code "5012345",
                    // only items the view model matches to that text remain.
                    ParentViewModel.FilterGridItemsFromBarcodeScan(result.Text);
                }
            }
            catch (Exception e)
            {
                // Any failure from creating or running the scanner is shown as a short toast,
                // posted on the UI thread because it may run after the await.
                RunOnUiThread(() => Toast.MakeText(this, "Error scanning barcode - " + e.Message, ToastLength.Short).Show());
            }
        }

        /// <summary>
        /// Chooses an action by comparing the tapped item's title text with the feature constants.
        /// TitleFormatted.ToString() drops the typeface span added in InitNavigationDrawer, so only
        /// the plain text is compared.
        /// </summary>
        public bool OnNavigationItemSelected(IMenuItem menuItem)
        {
            if (menuItem.TitleFormatted.ToString() == Constants.DRIVE_FEATURE)
            {
                OpenGoogleDrive();
            }

            if (menuItem.TitleFormatted.ToString() == Constants.ONEDRIVE_FEATURE)
            {
                OpenOneDrive();
            }
            else if (menuItem.TitleFormatted.ToString() == Constants.EMAIL_FEATURE)
            {
                OpenEmail();
            }
            else if (menuItem.TitleFormatted.ToString() == Constants.FILES_FEATURE)
            {
                OpenFilesPage();
            }
            else if (menuItem.TitleFormatted.ToString() == Constants.RELATED_RECORD_FEATURE_NOTE)
            {
                ParentViewModel.OpenRelatedRecordTab(LocalRelatedRecordTypeIdentifier.RecordTypeVisitNote);
            }
            else if (menuItem.TitleFormatted.ToString() == Constants.RELATED_RECORD_FEATURE_OBJECTIVE)
            {
                ParentViewModel.OpenRelatedRecordTab(LocalRelatedRecordTypeIdentifier.RecordTypeVisitObjective);
            }
            else if (menuItem.TitleFormatted.ToString() == Constants.RELATED_RECORD_FEATURE_CONTACTS)
            {
                ParentViewModel.OpenRelatedRecordTab(LocalRelatedRecordTypeIdentifier.RecordTypeVisitContact);
            }
            else if (menuItem.TitleFormatted.ToString() == Constants.PROMPT_FEATURE)
            {
                DisplayPromptsScreen();
            }
            else if (menuItem.TitleFormatted.ToString() == Constants.FIELDVIEW_FEATURE)
            {
                // Passes this activity, the view model and the current target id to the external
                // app service.
                _externalAppInteractorService.OpenFieldviewStoreDashboard(this, ParentViewModel, ParentViewModel.TargetId);
            }
            else if (menuItem.TitleFormatted.ToString() == Constants.USER_TARGET_REPORTS)
            {
                ParentViewModel.OnUserTargetReportButtonClick();
            }
            else if (menuItem.TitleFormatted.ToString() == Constants.CALL_SUMMARY)
            {
                ParentViewModel.OpenCallSummaryPage();
            }
            else if (menuItem.TitleFormatted.ToString() == Constants.CALL_FOCUS)
            {
                // The false argument is passed straight to the view model's focus plan method.
                ParentViewModel.ShowInternalFocusPlanViewModel(false);
            }

            // The drawer is looked up again and closed after every tap, including titles that
            // match no branch, and the method always returns true so the tap counts as handled.
            _navigationDrawer = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            _navigationDrawer.CloseDrawers();

            return true;
        }

        private void DisplayPromptsScreen()
        {
            ParentViewModel.DisplayPromptsScreen();
        }

        /// <summary>
        /// Only the question list is attached at once; the other fragments are created here but
        /// join the layout only when a presenter request reaches DisplayFragment. The contact and
        /// smart link fragments are not created here and are built when first needed.
        /// </summary>
        private void LoadFragments()
        {
            SetQuestionListFragment();

            _fileListFragment = new FragmentFileList();
            _itemListFragment = new QuestionByItemItemListFragment();
            _promptsListFragment = new FragmentPromptsList();
            _relatedRecordsHolderFragment = new FragmentRelatedRecordsHolder();
            _objectiveCreatorFragment = new ObjectiveCreatorFragment();
            _objectiveCommentsFragment = new RelatedRecordCommentsFragment();
            _objectiveStatusFragment = new ObjectiveStatusFragment();
            _noteCreatorFragment = new NoteCreatorFragment();
            _noteViewerFragment = new NoteViewerFragment();
            _noteStatusFragment = new NoteStatusFragment();
            _objectiveAmendFragment = new ObjectiveAmendFragment();
            _auditFragment = new FragmentAudit();
            _auditLandscapePhotoAnnotateFragment = new FragmentAuditLandscapePhotoAnnotate();
            _auditPortraitPhotoAnnotateFragment = new FragmentAuditPortraitPhotoAnnotate();
            _observationsHolderFragment = new FragmentObservationsHolder();
            _observationCreatorFragment = new FragmentObservationCreator();
            
            // Registration runs last, after the fragments it will present exist.
            RegisterForDetailRequests();
        }

        /// <summary>
        /// Reuses an existing question list fragment, otherwise makes one, then gives it this
        /// activity's own view model, so the list and the activity share one instance.
        /// </summary>
        private void SetQuestionListFragment()
        {
            if (_questionListFragment == null)
            {
                _questionListFragment = new QuestionByItemQuestionListFragment();
            }
            
            // Lets the fragment's filter and reset buttons call OnFilterButtonClicked and
            // OnResetFilterButtonClicked here.
            _questionListFragment.FilterButtonClickListener = this;
            _questionListFragment.ViewModel = base.ViewModel;
            var fragmentTransaction = SupportFragmentManager.BeginTransaction();
            // Replace removes whatever already sits in frameLayoutQuestion, so calling this again
            // does not stack copies.
            fragmentTransaction.Replace(Resource.Id.frameLayoutQuestion, _questionListFragment);
            fragmentTransaction.Commit();
        }

        /// <summary>
        /// Pairs each view model type with this activity as its IFragmentHost. Every type that has
        /// a branch in Show is registered here, plus QuestionByItemViewModel itself.
        /// </summary>
        private void RegisterForDetailRequests()
        {
            var presenter = Mvx.IoCProvider.Resolve<ICustomPresenter>();
            presenter.Register(typeof(QuestionByItemViewModel), this);
            presenter.Register(typeof(QuestionByItemItemViewModel), this);
            presenter.Register(typeof(PromptsListViewModel), this);
            presenter.Register(typeof(FileListViewModel), this);
            presenter.Register(typeof(RelatedRecordsHolderViewModel), this);
            presenter.Register(typeof(ObjectiveCreatorViewModel), this);
            presenter.Register(typeof(RelatedRecordCommentsViewModel), this);
            presenter.Register(typeof(ObjectiveStatusViewModel), this);
            presenter.Register(typeof(Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordNotes.NoteCreatorViewModel), this);
            presenter.Register(typeof(Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordNotes.NoteViewerViewModel), this);
            presenter.Register(typeof(Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordNotes.NoteStatusViewModel), this);
            presenter.Register(typeof(ObjectiveAmendViewModel), this);
            presenter.Register(typeof(Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordAudit.AuditViewModel), this);
            presenter.Register(typeof(AuditLandscapePhotoAnnotateViewModel), this);
            presenter.Register(typeof(AuditPortraitPhotoAnnotateViewModel), this);
            presenter.Register(typeof(ObservationsHolderViewModel), this);
            presenter.Register(typeof(ObservationCreatorViewModel), this);
            presenter.Register(typeof(ContactCreatorViewModel), this);
            presenter.Register(typeof(ContactAmendViewModel), this);
            presenter.Register(typeof(ContactStatusViewModel), this);
            presenter.Register(typeof(SmartLinkSelectionMenuViewModel), this);
        }

        /// <summary>
        /// Wires the footer toolbar buttons and two listeners on the view model's PropertyChanged
        /// event that keep the filter dialog and filter button in step with view model state.
        /// </summary>
        public void SetUserInterface()
        {
            _toolbarFooter = FindViewById<Toolbar>(Resource.Id.questionbyevent_appbar_footer);
            _backBtn = _toolbarFooter.FindViewById<RelativeLayout>(Resource.Id.bottom_nav_back);
            _backBtn.Visibility = global::Android.Views.ViewStates.Visible;
            // The footer back button takes the same path as the system back key, so the
            // active-filter check in OnBackPressed applies to it as well.
            _backBtn.Click += (o, e) => { OnBackPressed(); };

            var navbar = (RelativeLayout)_toolbarFooter.FindViewById(Resource.Id.bottom_nav_part_2);
            // Opens the drawer only after InitNavigationDrawer has set both fields.
            navbar.Click += (o, e) =>
            {
                if (_navigationDrawer != null && _navigationView != null)
                {
                    _navigationDrawer.OpenDrawer(_navigationView);
                }
            };

            ParentViewModel.PropertyChanged += (object sender, PropertyChangedEventArgs args) =>
            {
                // Closing is driven by the view model: setting FilterDialogVisible to false
                // dismisses the dialog, and setting it to true does nothing here.
                if (args.PropertyName == "FilterDialogVisible" && ParentViewModel.FilterDialogVisible == false)
                {
                    DismissFilterDialog();
                }
            };

            // Switches the filter button background between the active and the normal drawable
            // whenever IsFilterSet changes.
            ParentViewModel.PropertyChanged += (object sender, PropertyChangedEventArgs args) => {
                if (args.PropertyName == "IsFilterSet" && ParentViewModel.IsFilterSet)
                {
                    // The fragment or its button may not exist yet when the property changes, in
                    // which case the change is not drawn.
                    if (_questionListFragment?.FilterButton != null)
                    {
                        _questionListFragment.FilterButton.SetBackgroundResource(Resource.Drawable.filter_button_active);
                    }
                }
                else if (args.PropertyName == "IsFilterSet" && ParentViewModel.IsFilterSet == false)
                {
                    if (_questionListFragment?.FilterButton != null)
                    {
                        _questionListFragment.FilterButton.SetBackgroundResource(Resource.Drawable.button_filter);
                    }
                }
            };
        } 

        /// <summary>
        /// Ignores the tap while the filter dialog is already open, so repeated taps do not stack
        /// dialogs.
        /// </summary>
        public void OnFilterButtonClicked()
        {
            if (_attributeFilterDialog != null && _attributeFilterDialog.IsShowing)
            {
                return;
            }

            // Hydration runs before the dialog is shown so the dialog opens on the current filter
            // values.
            ParentViewModel.InitialFilterHydration();
            ShowAttributeFilterDialog();
        }

        public void OnResetFilterButtonClicked()
        {
            ResetFilters();
        }

        /// <summary>
        /// Overrides the base reset: it runs the view model's reset command, then moves the
        /// selection back to the first list element.
        /// </summary>
        protected override void ResetFilters()
        {
            ParentViewModel.ResetCallFilterCommand.Execute(null);
            ShowFirstListElement();
        }

        /// <summary>
        /// On tablets the first element's detail is loaded and shown, since Show handles detail
        /// requests there; on phones Show declines requests, so the first element is only
        /// highlighted.
        /// </summary>
        private async void ShowFirstListElement()
        {
            if (DeviceHelper.IsTabletIdiom)
            {
                await ParentViewModel.ShowFirstListElement();
            }
            else
            {
                ParentViewModel.SetFirstListElementHighlighted();
            }
        }

        /// <summary>
        /// GetExternalFilesDir(null) returns the root of the app's own external files directory,
        /// and Path.Combine with one argument returns that path unchanged.
        /// </summary>
        private void OpenFilesPage()
        {
            var defaultFilePath = System.IO.Path.Combine(GetExternalFilesDir(null).AbsolutePath);

            ParentViewModel.OpenFilesPage(defaultFilePath);
        }

        private void OpenEmail()
        {
            try
            {   // Launch inbox to show files that have been shared with them
                // ActionMain with CategoryAppEmail asks the system for the default email app; if
                // none can handle it, StartActivity throws and the catch below shows a toast.
                Intent intent = new Intent(Intent.ActionMain);
                intent.AddCategory(Intent.CategoryAppEmail);
                StartActivity(intent);
            }
            catch (System.Exception)
            {
                Toast.MakeText(this, Resources.GetString(Resource.String.email_not_configured),
                    ToastLength.Long).Show();
            }
        }

        public void OpenGoogleDrive()
        {
            // GetLaunchIntentForPackage returns null when the named package is not installed or
            // has no launch activity, which leads to the not-found toast.
            var intent = PackageManager.GetLaunchIntentForPackage("com.google.android.apps.docs");
            if (intent != null)
            {
                StartActivity(intent);
            }
            else
            {
                Toast.MakeText(this, Resources.GetString(Resource.String.google_drive_not_found), ToastLength.Long)
                    .Show();
            }
        }

        public void OpenOneDrive()
        {
            // Same lookup as OpenGoogleDrive with a different package name; a null intent shows a
            // long toast instead.
            Intent intent = PackageManager.GetLaunchIntentForPackage("com.microsoft.skydrive");

            if (intent != null)
            {
                StartActivity(intent);
            }
            else
            {
                Toaster.LongToastString(this, "One drive failed to open");
            }
        }

        /// <summary>
        /// Returning false tells the presenter this host did not handle the request. Types that
        /// fail the grid view validator are declined first, then every request on a phone, so on
        /// phones none of these screens are hosted here.
        /// </summary>
        public bool Show(MvxViewModelRequest request)
        {
            if (!ViewModelRequestTypeValidator.ValidGridViewViewModelType(request.ViewModelType))
            {
                return false;
            }

            try
            {
                if (DeviceHelper.IsPhoneIdiom)
                    return false;

                // For a request that is not an instance request this is null, and the reference
                // casts in DisplayFragment pass that null on to the fragment.
                var instanceRequest = request as MvxViewModelInstanceRequest;
                _viewModel = instanceRequest?.ViewModelInstance;

                // One branch per registered type, each mapped to a FragmentType; a type that
                // passes the validator but has no branch still reaches return true.
                if (request.ViewModelType == typeof(QuestionByItemItemViewModel))
                {
                    DisplayFragment(FragmentType.ItemListFragment, _viewModel);
                }
                else if (request.ViewModelType == typeof (FileListViewModel))
                {
                    DisplayFragment(FragmentType.FileListFragment, _viewModel);
                }
                else if (request.ViewModelType == typeof(PromptsListViewModel))
                {
                    DisplayFragment(FragmentType.PromptsListFragment, _viewModel);
                }
                else if (request.ViewModelType == typeof(RelatedRecordsHolderViewModel))
                {
                    DisplayFragment(FragmentType.ObjectivesHolder, _viewModel);
                }
                else if (request.ViewModelType == typeof(ObjectiveCreatorViewModel))
                {
                    DisplayFragment(FragmentType.ObjectiveCreator, _viewModel);
                }
                else if (request.ViewModelType == typeof(RelatedRecordCommentsViewModel))
                {
                    DisplayFragment(FragmentType.RelatedRecordComments, _viewModel);
                }
                else if (request.ViewModelType == typeof(ObjectiveStatusViewModel))
                {
                    DisplayFragment(FragmentType.ObjectiveStatus, _viewModel);
                }
                else if (request.ViewModelType == typeof(ObjectiveAmendViewModel))
                {
                    DisplayFragment(FragmentType.ObjectiveAmend, _viewModel);
                }
                else if (request.ViewModelType == typeof(Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordNotes.NoteCreatorViewModel))
                {
                    DisplayFragment(FragmentType.NotesCreator, _viewModel);
                }
                else if (request.ViewModelType == typeof(Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordNotes.NoteViewerViewModel))
                {
                    DisplayFragment(FragmentType.NotesViewer, _viewModel);
                }
                else if (request.ViewModelType == typeof(Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordNotes.NoteStatusViewModel))
                {
                    DisplayFragment(FragmentType.NoteStatus, _viewModel);
                }
                else if (request.ViewModelType == typeof(Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordAudit.AuditViewModel))
                {
                    DisplayFragment(FragmentType.Audit, _viewModel);
                }
                else if (request.ViewModelType == typeof(AuditLandscapePhotoAnnotateViewModel))
                {
                    DisplayFragment(FragmentType.AuditPhotoAnnotateLandscape, _viewModel);
                }
                else if (request.ViewModelType == typeof(AuditPortraitPhotoAnnotateViewModel))
                {
                    DisplayFragment(FragmentType.AuditPhotoAnnotatePortrait, _viewModel);
                }
                else if (request.ViewModelType == typeof(ObservationsHolderViewModel))
                {
                    DisplayFragment(FragmentType.ObservationHolder, _viewModel);
                }
                else if (request.ViewModelType == typeof(ObservationCreatorViewModel))
                {
                    DisplayFragment(FragmentType.ObservationCreator, _viewModel);
                }
                else if (request.ViewModelType == typeof(ContactCreatorViewModel))
                {
                    DisplayFragment(FragmentType.ContactCreator, _viewModel);
                }
                else if (request.ViewModelType == typeof(ContactAmendViewModel))
                {
                    DisplayFragment(FragmentType.ContactAmend, _viewModel);
                }
                else if (request.ViewModelType == typeof(ContactStatusViewModel))
                {
                    DisplayFragment(FragmentType.ContactStatus, _viewModel);
                }
                else if (request.ViewModelType == typeof(SmartLinkSelectionMenuViewModel))
                {
                    DisplayFragment(FragmentType.SmartLinkMenu, _viewModel);
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Presents view models in two ways: embedded screens go into frameLayoutListContainer
        /// through fragment transactions, while creators, status pickers, viewers and menus open as
        /// dialog fragments through Show(SupportFragmentManager, null). Dialog cases return early
        /// when their fragment is already added, so a repeated request never opens a second copy.
        /// </summary>
        private void DisplayFragment(FragmentType fragmentType, IMvxViewModel viewModel)
        {
            switch (fragmentType)
            {
                case FragmentType.ItemListFragment:

                    if (_itemListFragment != null)
                    {
                        // Cleans up the item view model being replaced before the new one is
                        // assigned.
                        var previousViewModel = _itemListFragment.ViewModel as QuestionByItemItemViewModel;
                        previousViewModel?.CleanUp();
                    }
                    else
                    {
                        _itemListFragment = new QuestionByItemItemListFragment();
                    }
                    
                    _itemListFragment.ViewModel = viewModel as QuestionByItemItemViewModel;
                    var itemListTransaction = SupportFragmentManager.BeginTransaction();
                    itemListTransaction.Replace(Resource.Id.frameLayoutListContainer, _itemListFragment);

                    // Needed because the Audit case hides the item list instead of removing it;
                    // without Show it would come back into the container invisible.
                    if (_itemListFragment.IsHidden)
                    {
                        itemListTransaction.Show(_itemListFragment);
                    }

                    // CommitAllowingStateLoss lets the commit go through even after the activity
                    // state has been saved, where Commit would throw.
                    itemListTransaction.CommitAllowingStateLoss();
                    break;

                // Reuses the file list instance from LoadFragments and replaces whatever the
                // container holds.
                case FragmentType.FileListFragment:
                    _fileListFragment.ViewModel = (FileListViewModel)viewModel;
                    var transactionFiles = SupportFragmentManager.BeginTransaction();
                    transactionFiles.Replace(Resource.Id.frameLayoutListContainer, _fileListFragment);
                    transactionFiles.Commit();
                    break;

                case FragmentType.PromptsListFragment:
                    _promptsListFragment.ViewModel = (PromptsListViewModel)viewModel;
                    var transactionPrompts = SupportFragmentManager.BeginTransaction();
                    transactionPrompts.Replace(Resource.Id.frameLayoutListContainer, _promptsListFragment);
                    transactionPrompts.Commit();
                    break;

                case FragmentType.ObjectivesHolder:
                    // A new holder is made for each request and stored, so the exported row
                    // handlers below always reach the holder being shown.
                    _relatedRecordsHolderFragment = new FragmentRelatedRecordsHolder();
                    _relatedRecordsHolderFragment.ViewModel = (RelatedRecordsHolderViewModel)viewModel;
                    _relatedRecordsHolderFragment.SetCallId(ParentViewModel.CallId);
                    SupportFragmentManager.BeginTransaction()
                        .Replace(Resource.Id.frameLayoutListContainer, _relatedRecordsHolderFragment)
                        .AddToBackStack(null)
                        .Commit();

                    break;

                case FragmentType.ObjectiveCreator:
                    // Reuses the instance made in LoadFragments; the IsAdded check keeps a second
                    // request from showing it twice.
                    if (_objectiveCreatorFragment.IsAdded)
                        return;

                    var objectiveCreatorViewModel = (ObjectiveCreatorViewModel)viewModel;
                    _objectiveCreatorFragment.ViewModel = objectiveCreatorViewModel;
                    // Cancelable false stops back and outside taps from dismissing the dialog, so
                    // it closes only through its own controls.
                    _objectiveCreatorFragment.Cancelable = false;

                    _objectiveCreatorFragment.Show(SupportFragmentManager, null);
                    // The parent view model is handed over after Show has queued the dialog.
                    _objectiveCreatorFragment.SetParentViewModel(objectiveCreatorViewModel);

                    break;

                // Unlike the other dialogs, the comments dialog keeps the default cancelable
                // setting and gets no parent view model.
                case FragmentType.RelatedRecordComments:
                    if (_objectiveCommentsFragment.IsAdded)
                        return;

                    var commentsViewModel = (RelatedRecordCommentsViewModel)viewModel;
                    _objectiveCommentsFragment.ViewModel = commentsViewModel;

                    _objectiveCommentsFragment.Show(SupportFragmentManager, null);

                    break;

                case FragmentType.ObjectiveStatus:
                    // The IsAdded check looks at the previous instance; if that one is not
                    // showing, a new fragment replaces it.
                    if (_objectiveStatusFragment.IsAdded)
                        return;

                    _objectiveStatusFragment = new ObjectiveStatusFragment();
                    var statusViewModel = (ObjectiveStatusViewModel)viewModel;
                    _objectiveStatusFragment.ViewModel = statusViewModel;
                    _objectiveStatusFragment.Cancelable = false;

                    _objectiveStatusFragment.Show(SupportFragmentManager, null);
                    _objectiveStatusFragment.SetParentViewModel(statusViewModel);
                    break;
                case FragmentType.ObjectiveAmend:
                    if (_objectiveAmendFragment.IsAdded)
                        return;

                    _objectiveAmendFragment = new ObjectiveAmendFragment();
                    var amendViewModel = (ObjectiveAmendViewModel)viewModel;
                    _objectiveAmendFragment.ViewModel = amendViewModel;
                    _objectiveAmendFragment.Cancelable = false;

                    _objectiveAmendFragment.Show(SupportFragmentManager, null);
                    _objectiveAmendFragment.SetParentViewModel(amendViewModel);
                    break;
                case FragmentType.NotesCreator:
                    if (_noteCreatorFragment.IsAdded)
                        return;

                    _noteCreatorFragment = new NoteCreatorFragment();
                    var noteCreatorViewModel = (Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordNotes.NoteCreatorViewModel)viewModel;
                    _noteCreatorFragment.ViewModel = noteCreatorViewModel;
                    _noteCreatorFragment.Cancelable = false;

                    _noteCreatorFragment.Show(SupportFragmentManager, null);
                    _noteCreatorFragment.SetParentViewModel(noteCreatorViewModel);
                    break;
                case FragmentType.NotesViewer:
                    if (_noteViewerFragment.IsAdded)
                        return;

                    _noteViewerFragment = new NoteViewerFragment();
                    var noteViewerViewModel = (Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordNotes.NoteViewerViewModel)viewModel;
                    _noteViewerFragment.ViewModel = noteViewerViewModel;
                    // The note viewer is the one related record dialog here that can be dismissed
                    // by back or an outside tap.
                    _noteViewerFragment.Cancelable = true;

                    _noteViewerFragment.Show(SupportFragmentManager, null);
                    _noteViewerFragment.SetParentViewModel(noteViewerViewModel);
                    break;
                case FragmentType.NoteStatus:
                    if (_noteStatusFragment.IsAdded)
                        return;

                    _noteStatusFragment = new NoteStatusFragment();
                    var noteStatusViewModel = (Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordNotes.NoteStatusViewModel)viewModel;
                    _noteStatusFragment.ViewModel = noteStatusViewModel;
                    _noteStatusFragment.Cancelable = false;

                    _noteStatusFragment.Show(SupportFragmentManager, null);
                    _noteStatusFragment.SetParentViewModel(noteStatusViewModel);
                    break;

                // Audit is added beside the item list rather than replacing it. The item list
                // stays in the container but hidden, so it keeps its state and the
                // ItemListFragment case can show it again.
                case FragmentType.Audit:
                    _auditFragment.ViewModel = (AuditViewModel)viewModel;
                    var auditTransaction = SupportFragmentManager.BeginTransaction();

                    // Add happens only on the first audit request; later requests just give the
                    // existing fragment the new view model and show it.
                    if (!_auditFragment.IsAdded)
                    {
                        auditTransaction.Add(Resource.Id.frameLayoutListContainer, _auditFragment);
                    }

                    auditTransaction.Show(_auditFragment);

                    // Assumes _itemListFragment is not null, which LoadFragments ensures.
                    if (_itemListFragment.IsAdded)
                    {
                        auditTransaction.Hide(_itemListFragment);
                    }

                    auditTransaction.Commit();
                    break;

                case FragmentType.AuditPhotoAnnotateLandscape:
                    // A new annotate fragment is made for each request and replaces the
                    // container's content.
                    _auditLandscapePhotoAnnotateFragment = new FragmentAuditLandscapePhotoAnnotate();
                    _auditLandscapePhotoAnnotateFragment.ViewModel = (AuditLandscapePhotoAnnotateViewModel)viewModel;

                    var auditLandscapeTransaction = SupportFragmentManager.BeginTransaction();
                    // The back stack entry is named with PHOTO_ANNOTATE_FRAGMENT so that
                    // PopBackStack can remove it by tag once annotation finishes.
                    auditLandscapeTransaction.AddToBackStack(Constants.PHOTO_ANNOTATE_FRAGMENT);
                    auditLandscapeTransaction.Replace(Resource.Id.frameLayoutListContainer, _auditLandscapePhotoAnnotateFragment);
                    auditLandscapeTransaction.Commit();
                    break;

                case FragmentType.AuditPhotoAnnotatePortrait:
                    _auditPortraitPhotoAnnotateFragment = new FragmentAuditPortraitPhotoAnnotate();
                    _auditPortraitPhotoAnnotateFragment.ViewModel = (AuditPortraitPhotoAnnotateViewModel)viewModel;

                    var auditPortraitTransaction = SupportFragmentManager.BeginTransaction();
                    auditPortraitTransaction.AddToBackStack(Constants.PHOTO_ANNOTATE_FRAGMENT);
                    auditPortraitTransaction.Replace(Resource.Id.frameLayoutListContainer, _auditPortraitPhotoAnnotateFragment);
                    auditPortraitTransaction.Commit();
                    break;

                // The observation holder and creator reuse their instances from LoadFragments and
                // replace the container's content each time.
                case FragmentType.ObservationHolder:
                    _observationsHolderFragment.ViewModel = (ObservationsHolderViewModel)viewModel;
                    
                    var observationHolderTransaction = SupportFragmentManager.BeginTransaction();
                    observationHolderTransaction.Replace(Resource.Id.frameLayoutListContainer, _observationsHolderFragment);
                    observationHolderTransaction.Commit();
                    break;

                case FragmentType.ObservationCreator:
                    _observationCreatorFragment.ViewModel = (ObservationCreatorViewModel)viewModel;
                    
                    var observationCreatorTransaction = SupportFragmentManager.BeginTransaction();
                    observationCreatorTransaction.Replace(Resource.Id.frameLayoutListContainer, _observationCreatorFragment);
                    observationCreatorTransaction.Commit();
                    break;

                case FragmentType.ContactCreator:

                    // Made on the first request and reused afterwards, unlike the amend and status
                    // dialogs, which are made new each time.
                    if (_contactCreatorFragment == null)
                    {
                        _contactCreatorFragment = new FragmentContactCreator();
                    }

                    if(_contactCreatorFragment.IsAdded)
                    {
                        return;
                    }

                    var createViewModel = (ContactCreatorViewModel)viewModel;
                    _contactCreatorFragment.ViewModel = createViewModel;
                    _contactCreatorFragment.Cancelable = false;

                    _contactCreatorFragment.Show(SupportFragmentManager, null);

                    _contactCreatorFragment.SetParentViewModel(createViewModel);
                    break;

                case FragmentType.ContactAmend:
                    // The null check allows the first request, when no amend dialog has been made
                    // yet.
                    if (_contactAmendFragment != null && _contactAmendFragment.IsAdded)
                        return;
                    _contactAmendFragment = new FragmentContactAmend();

                    var contactAmendViewModel = (ContactAmendViewModel)viewModel;
                    _contactAmendFragment.ViewModel = contactAmendViewModel;
                    _contactAmendFragment.Cancelable = false;

                    _contactAmendFragment.Show(SupportFragmentManager, null);
                    _contactAmendFragment.SetParentViewModel(contactAmendViewModel);

                    break;

                case FragmentType.ContactStatus:
                    if (_contactStatusFragment != null && _contactStatusFragment.IsAdded)
                        return;
                    _contactStatusFragment = new FragmentContactStatus();

                    var contactStatusViewModel = (ContactStatusViewModel)viewModel;
                    _contactStatusFragment.ViewModel = contactStatusViewModel;
                    _contactStatusFragment.Cancelable = false;

                    _contactStatusFragment.Show(SupportFragmentManager, null);
                    _contactStatusFragment.SetParentViewModel(contactStatusViewModel);

                    break;

                case FragmentType.SmartLinkMenu:

                    if (_smartLinkSelectionMenuFragment != null && _smartLinkSelectionMenuFragment.IsAdded)
                    {
                        return;
                    }

                    _smartLinkSelectionMenuFragment = new FragmentSmartLinkSelectionMenu();

                    var smartLinkSelectionMenuViewModel = (SmartLinkSelectionMenuViewModel)viewModel;
                    _smartLinkSelectionMenuFragment.ViewModel = smartLinkSelectionMenuViewModel;
                    // Here the parent view model is set before Show, while the other dialog cases
                    // set it after.
                    _smartLinkSelectionMenuFragment.SetParentViewModel(smartLinkSelectionMenuViewModel);
                    _smartLinkSelectionMenuFragment.Cancelable = false;

                    _smartLinkSelectionMenuFragment.Show(SupportFragmentManager, null);
                    break;
            }
        }

        /// <summary>
        /// Each exported handler expects the tapped view inside a RelativeLayout that sits inside
        /// the row's RelativeLayout, with the row holding a TextView field_id_for_current_data
        /// whose text is the record's integer id.
        /// </summary>
        [Export]
        public void OnChangeNoteStatus(View v)
        {
            if (_relatedRecordsHolderFragment != null)
            {
                var parent = v.Parent as RelativeLayout; // parent tag
                var row = parent.Parent as RelativeLayout; // parent tag
                // For a row whose id TextView reads "42", int.Parse yields 42 and the holder opens
                // the note status for record 42; text that is not a whole number throws
                // FormatException.
                var relatedRecordId = row.FindViewById<TextView>(Resource.Id.field_id_for_current_data).Text;
                
                // Does nothing while no related records holder has been created yet.
                _relatedRecordsHolderFragment.ViewModel.ShowObjectiveNoteViewModel(int.Parse(relatedRecordId));
            }
        }

        [Export]
        public void OnViewNewNoteData(View v)
        {
            var parent = v.Parent as RelativeLayout; // parent tag
            var row = parent.Parent as RelativeLayout; // parent tag
            // Both note handlers share ViewNote and differ only in the identifier, NewDataNote or
            // CurrentDataNote, that tells the holder which version of the note to show.
            ViewNote(row, LocalRelatedRecordTypeIdentifier.NewDataNote);
        }

        [Export]
        public void OnViewCurrentNoteData(View v)
        {
            var parent = v.Parent as RelativeLayout; // parent tag
            var row = parent.Parent as RelativeLayout; // parent tag
            ViewNote(row, LocalRelatedRecordTypeIdentifier.CurrentDataNote);
        }

        /// <summary>
        /// Reads the id from the row passed in and opens the note viewer for it in the given mode;
        /// it uses the holder without a null check.
        /// </summary>
        private void ViewNote(View v, Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.LocalRelatedRecordTypeIdentifier localRelatedRecordTypeIdentifier)
        {
            var relatedRecordId = v.FindViewById<TextView>(Resource.Id.field_id_for_current_data).Text;
            
            _relatedRecordsHolderFragment.ViewModel.ShowNoteViewerScreen(int.Parse(relatedRecordId), localRelatedRecordTypeIdentifier);
        }

        /// <summary>
        /// For comments and objective status the id TextView is in the button's direct parent, so
        /// only one level is climbed, not two as in the note and contact handlers.
        /// </summary>
        [Export]
        public void OnViewComments(View v)
        {
            var parent = v.Parent as RelativeLayout; // parent tag
            var relatedRecordId = parent.FindViewById<TextView>(Resource.Id.field_id_for_current_data).Text;
            
            _relatedRecordsHolderFragment.ViewModel.ShowObjectiveCommentsScreen(int.Parse(relatedRecordId));
        }

        [Export]
        public void OnChangeObjectiveStatus(View v)
        {
            var parent = v.Parent as RelativeLayout; // parent tag
            var relatedRecordId = parent.FindViewById<TextView>(Resource.Id.field_id_for_current_data).Text;
            
            _relatedRecordsHolderFragment.ViewModel.ShowObjectiveStatusViewModel(int.Parse(relatedRecordId));
        }

        /// <summary>
        /// The contact handlers return early when no holder exists, then climb two levels to the
        /// row for the id.
        /// </summary>
        [Export]
        public void EditCreatedContact(View v)
        {
            if (_relatedRecordsHolderFragment == null)
            {
                return;
            }

            var parent = v.Parent as RelativeLayout; // parent tag
            var row = parent.Parent as RelativeLayout; // parent tag

            var relatedRecordId = row.FindViewById<TextView>(Resource.Id.field_id_for_current_data).Text;
            
            _relatedRecordsHolderFragment.ViewModel.ShowEditorModeContactCreatorScreen(int.Parse(relatedRecordId));
        }

        [Export]
        public void AmendCurrentContact(View v)
        {
            if (_relatedRecordsHolderFragment == null)
            {
                return;
            }

            var parent = v.Parent as RelativeLayout; // parent tag
            var row = parent.Parent as RelativeLayout; // parent tag

            var relatedRecordId = row.FindViewById<TextView>(Resource.Id.field_id_for_current_data).Text;

            _relatedRecordsHolderFragment.ViewModel.ShowContactAmendScreen(int.Parse(relatedRecordId));
        }

        [Export]
        public void OnChangeContactStatus(View v)
        {
            if (_relatedRecordsHolderFragment == null)
            {
                return;
            }

            var parent = v.Parent as RelativeLayout; // parent tag
            var row = parent.Parent as RelativeLayout; // parent tag

            var relatedRecordId = row.FindViewById<TextView>(Resource.Id.field_id_for_current_data).Text;
            
            _relatedRecordsHolderFragment.ViewModel.ShowContactStatusViewModel(int.Parse(relatedRecordId));
        }

        /// <summary>
        /// The edit handlers silently do nothing when no holder exists yet.
        /// </summary>
        [Export]
        public void EditCreatedObjective(View v)
        {
            if (_relatedRecordsHolderFragment != null)
            {
                var parent = v.Parent as RelativeLayout; // parent tag
                var row = parent.Parent as RelativeLayout; // parent tag

                var relatedRecordId = row.FindViewById<TextView>(Resource.Id.field_id_for_current_data).Text;
                
                _relatedRecordsHolderFragment.ViewModel.ShowEditorModeObjectivesCreatorScreen(int.Parse(relatedRecordId));
            }
        }

        [Export]
        public void EditCreatedNote(View v)
        {
            if (_relatedRecordsHolderFragment != null)
            {
                var parent = v.Parent as RelativeLayout; // parent tag
                var row = parent.Parent as RelativeLayout; // parent tag

                var relatedRecordId = row.FindViewById<TextView>(Resource.Id.field_id_for_current_data).Text;
                
                _relatedRecordsHolderFragment.ViewModel.ShowEditorModeNoteCreatorScreen(int.Parse(relatedRecordId));
            }
        }

        /// <summary>
        /// Asks for confirmation before deleting a created related record, and shows an error toast
        /// when no holder exists.
        /// </summary>
        [Export]
        public void DeleteCreatedRelatedRecord(View v)
        {
            string relatedRecordId;

            if (_relatedRecordsHolderFragment != null)
            {
                var parent = v.Parent as RelativeLayout; // parent tag
                var row = parent.Parent as RelativeLayout; // parent tag
                var idView = row.FindViewById<TextView>(Resource.Id.field_id_for_current_data);
                // The id is read when the dialog is built and captured by the Yes handler, so the
                // later delete uses this row's id.
                relatedRecordId = idView.Text;

                var builder = new AlertDialog.Builder(this);

                var title = Resources.GetString(Resource.String.confirm_delete_response_title);
                var msg = Resources.GetString(Resource.String.confirm_delete_response_message);

                builder.SetTitle(title);
                builder.SetMessage(msg);
                // Non-cancelable, so the dialog closes only through Yes or No.
                builder.SetCancelable(false);
                builder.SetPositiveButton(Resource.String.yes, (senderAlert, args) =>
                {
                    // Deletes the record through the holder's view model, then broadcasts a reload
                    // so lists showing new related record data refresh.
                    _relatedRecordsHolderFragment.ViewModel.DeleteNewRelatedRecordData(int.Parse(relatedRecordId));
                    ParentViewModel.BroadcastReloadNewRelatedRecordData();
                });

                builder.SetNegativeButton(Resource.String.no, DismissDialog);

                var dialog = builder.Create();
                // A transparent window background leaves only the dialog's own drawn content
                // visible.
                dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
                RunOnUiThread(() => dialog.Show());
            }
            else
            {
                Toaster.LongToastString(this, "Error deleting");
            }
        }

        /// <summary>
        /// The sender of the No click is the dialog itself, which is dismissed.
        /// </summary>
        private void DismissDialog(object sender, DialogClickEventArgs e)
        {
            ((AlertDialog)sender).Dismiss();
        }

        /// <summary>
        /// Copies the fragments' view models into the parent view model before the base class saves
        /// state.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {
            SaveViewModelStates();
            base.OnSaveInstanceState(outState);
        }

        public FileListViewModel FileListViewModelHydrator { get; set; }

        /// <summary>
        /// Removes the annotate screen by its back stack tag, then refreshes photo template sources
        /// in the audit and observation creator view models so they pick up the new annotation.
        /// </summary>
        public override void OnPhotoAnnotationChange(OnPhotoAnnotationChangeMessage photoAnnotationChangeMessage)
        {
            PopBackStack(photoAnnotationChangeMessage.FragmentTag);

            if(_auditFragment != null && _auditFragment.ViewModel != null)
            {
                (_auditFragment.ViewModel as AuditViewModel).RefreshPhotoTemplateSources();
            }

            if (_observationCreatorFragment != null && _observationCreatorFragment.ViewModel != null)
            {
                (_observationCreatorFragment.ViewModel as ObservationCreatorViewModel).RefreshPhotoTemplateSources();
            }
        }

        /// <summary>
        /// Refreshes audit annotations for the given form, question and item in the current item
        /// list view model, then re-enters the question. Being async void, an exception from
        /// EnterQuestion is not returned to the caller.
        /// </summary>
        public override async void OnAnnotationChange(OnAnnotationChangeMessage annotationChangeMessage)
        {
            if (_itemListFragment != null && _itemListFragment.ViewModel != null)
            {
                var viewModel = _itemListFragment.ViewModel as QuestionByItemItemViewModel;
                ParentViewModel.RefreshAuditAnnotations(viewModel, annotationChangeMessage.FormId, annotationChangeMessage.Questionid,
                    annotationChangeMessage.ItemId, annotationChangeMessage.IsAudited);
            }

            await ParentViewModel.EnterQuestion(annotationChangeMessage.Questionid);
        }

        /// <summary>
        /// Pops every back-stack entry whose name matches the tag. The inclusive flag pops the
        /// matching entry as well as everything above it.
        /// </summary>
        private void PopBackStack(string fragmentTag)
        {
            for (int i = 0; i < SupportFragmentManager.BackStackEntryCount; i++)
            {
                // Names are compared with ==, so an unnamed entry such as the related records
                // holder's matches only a null tag.
                if (SupportFragmentManager.GetBackStackEntryAt(i).Name == fragmentTag)
                {
                    SupportFragmentManager.PopBackStack(SupportFragmentManager.GetBackStackEntryAt(i).Id, (int)PopBackStackFlags.Inclusive);
                }
            }
        }

        public override void OnAuditAnswer(OnAuditAnswerMessage onAuditAnswerMessage)
        {
            // The whole answer message is handed to the view model to open the audit screen.
            ParentViewModel.ShowAuditScreen(onAuditAnswerMessage);
        }

        /// <summary>
        /// Stores each fragment's current view model in the parent view model's hydrator
        /// properties; the question list's view model is the activity's own, set in
        /// SetQuestionListFragment.
        /// </summary>
        private void SaveViewModelStates()
        {
            if (_questionListFragment != null)
            {
                ParentViewModel.QuestionByItemViewModelHydrator = (QuestionByItemViewModel)_questionListFragment.ViewModel;
            }

            if (_itemListFragment != null)
            {
                ParentViewModel.QuestionByItemItemViewModelHydrator = (QuestionByItemItemViewModel)_itemListFragment.ViewModel;
            }

            if (_fileListFragment != null)
            {
                ParentViewModel.FileListViewModelHydrator = (FileListViewModel)_fileListFragment.ViewModel;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Audit subscriptions are added only on tablets, the only devices where Show hosts the
            // audit fragment; file subscriptions are added on every device.
            if (DeviceHelper.IsTabletIdiom)
            {
                AddAuditServiceSubscriptions();
            }

            AddFileServiceSubscriptions();
        }

        /// <summary>
        /// With a filter active, back shows the active-filter dialog and stays on the screen.
        /// Otherwise the view model is disposed and the activity finishes without calling
        /// base.OnBackPressed, so back-stack entries such as the related records holder are not
        /// popped one by one.
        /// </summary>
        public override void OnBackPressed()
        {
            if (ParentViewModel.IsFilterSet)
            {
                DisplayFilterActiveDialog();
                return;
            }

            ParentViewModel.Dispose();
            Finish();
        }
    }
}
