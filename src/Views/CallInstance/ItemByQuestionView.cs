/*
 * Hosts a two-pane grid screen: a side panel with an item list, and a main panel whose content or
 * dialogs change as view-model requests arrive through Show. OnCreate runs in a fixed order: set
 * the layout, resolve services, create the fragments and register this activity with the custom
 * presenter, wire the footer and the property-change handlers, then build the navigation drawer
 * from the call's feature list. Drawer items are dispatched by their title text, and exported
 * click handlers read a related-record id from a TextView in the tapped row and pass it to the
 * related-records holder's view model. ParentViewModel's filter state drives the filter button's
 * background, closes the filter dialog and blocks Back.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.DrawerLayout.Widget;
using AndroidX.Fragment.App;
using Zenvinex.Mobile.Fusion.Android.CustomView;
using Zenvinex.Mobile.Fusion.Android.Services.ExternalAppProvision;
using Zenvinex.Mobile.Fusion.Android.Utilities;
using Zenvinex.Mobile.Fusion.Android.Views.CallInstance.CallBackInterfaces;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.BaseFragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.AuditFragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.ObjectiveFragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.RelatedRecordContactFragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.RelatedRecordNoteFragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.SmartLinks;
using Zenvinex.Mobile.Fusion.Android.Views.RelatedRecordsFragments.ObjectiveFragments;
using Zenvinex.Mobile.Fusion.Android.Views.RelatedRecordsFragments.ObservationFragments;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message.RelatedRecords;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.Grid;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.Prompts;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordAudit;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordContacts;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordNotes;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordObservations;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordsObjectives;
using Zenvinex.Mobile.Fusion.Core.ViewModels.SmartLinks;
using Google.Android.Material.Navigation;
using Java.Interop;
using MvvmCross;
using MvvmCross.ViewModels;
using ZXing;
using ZXing.Mobile;
using static Google.Android.Material.Navigation.NavigationView;
using Constants = Zenvinex.Mobile.Fusion.Core.Utils.Constants;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace Zenvinex.Mobile.Fusion.Android.Views.CallInstance
{
    /// <summary>
    /// Because orientation and screen-size changes are declared as handled, rotation does not
    /// recreate the activity, so the fields below and the committed fragments survive it.
    /// AdjustResize shrinks the window when the soft keyboard opens.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class ItemByQuestionView : BaseQuesionnaireGridViewActivity, IFragmentHost, IOnNavigationItemSelectedListener, IFilterButtonClickListener
    {
        //Fragments:
        private ItemByQuestionItemListFragment _itemListFragment;
        /// <summary>
        /// Shown in the main panel for question requests. The instance is reused, and
        /// DisplayFragment calls CleanUp on its previous view model before assigning a new one.
        /// </summary>
        private ItemByQuestionQuestionListFragment _questionListFragment;
        private FragmentFileList _fileListFragment;
        /// <summary>
        /// Replaced with a fresh instance on every related-records holder request. The exported row
        /// handlers below call methods on its ViewModel, so they need such a request to have run
        /// first.
        /// </summary>
        private FragmentRelatedRecordsHolder _relatedRecordsHolderFragment;
        /// <summary>
        /// Dialog fragments from here to the note status field are created in LoadFragments.
        /// DisplayFragment checks IsAdded on the current instance so a second request does nothing
        /// while a dialog is open.
        /// </summary>
        private ObjectiveCreatorFragment _objectiveCreatorFragment;
        private RelatedRecordCommentsFragment _objectiveCommentsFragment;
        private ObjectiveStatusFragment _objectiveStatusFragment;
        private ObjectiveAmendFragment _objectiveAmendFragment;
        private NoteCreatorFragment _noteCreatorFragment;
        private NoteViewerFragment _noteViewerFragment;
        private NoteStatusFragment _noteStatusFragment;
        private FragmentPromptsList _promptsListFragment; 
        /// <summary>
        /// The contact dialogs and the smart link menu are not created in LoadFragments; they stay
        /// null until their first request, which is why DisplayFragment null-checks them.
        /// </summary>
        private FragmentContactCreator _contactCreatorFragment;
        private FragmentContactAmend _contactAmendFragment;
        private FragmentContactStatus _contactStatusFragment;
        private FragmentSmartLinkSelectionMenu _smartLinkSelectionMenuFragment;
        private FragmentAudit _auditFragment;
        /// <summary>
        /// Both photo-annotate fields are replaced with a new instance on each request and pushed
        /// on the back stack under a shared tag.
        /// </summary>
        private FragmentAuditLandscapePhotoAnnotate _auditLandscapePhotoAnnotateFragment;
        private FragmentAuditPortraitPhotoAnnotate _auditPortraitPhotoAnnotateFragment;
        private FragmentObservationsHolder _observationsHolderFragment;
        private FragmentObservationCreator _observationCreatorFragment;

        //Footers:
        private Toolbar _toolbarFooter;
        /// <summary>
        /// Footer back button. Its click goes through OnBackPressed, so the active-filter check
        /// applies to it as well as to the system Back key.
        /// </summary>
        private RelativeLayout _backBtn;

        /// <summary>
        /// Holds the view-model instance from the latest Show call. It is null when the request
        /// carries only a type and no instance.
        /// </summary>
        private IMvxViewModel _viewModel;
        /// <summary>
        /// Resolved in OnCreate and used only by the field-view drawer item.
        /// </summary>
        private IExternalAppInteractorService _externalAppInteractorService;

        /// <summary>
        /// Looked up in InitNavigationDrawer and again on each drawer selection. The menu button
        /// handler checks it for null before opening.
        /// </summary>
        private DrawerLayout _navigationDrawer;
        private NavigationView _navigationView;
        /// <summary>
        /// Created on the first scan and reused afterwards; its overlay is re-inflated on every
        /// scan.
        /// </summary>
        private MobileBarcodeScanner _scanner;

        /// <summary>
        /// Casts the base ViewModel on every access, so it throws InvalidCastException if the
        /// activity was bound to any other view-model type.
        /// </summary>
        public ItemByQuestionViewModel ParentViewModel => (ItemByQuestionViewModel)ViewModel;
        
        //EVENTS:
        
        protected override void OnCreate(Bundle bundle)
        {
            // SetContentView must come before the next three calls, because they look up
            // containers and views in this layout; FindViewById returns null before it is set.
            base.OnCreate(bundle);
            this.SetContentView(Resource.Layout.activity_grid_view_by_question);
            // Resolved before the drawer is built, so the field-view item always finds the
            // service.
            _externalAppInteractorService = Mvx.IoCProvider.Resolve<IExternalAppInteractorService>();
            // LoadFragments runs before SetUserInterface because the IsFilterSet handler reads
            // _itemListFragment. The menu button handler null-checks the drawer, so it does not
            // matter that the drawer is built later.
            LoadFragments();
            SetUserInterface();
            InitNavigationDrawer();

            //This needs to run last
            ParentViewModel.OnAndroidViewCreated();
        }
        
        //NAV DRAWER:

        private void InitNavigationDrawer()
        {
            // Both views come from the activity layout, so this needs SetContentView to have run.
            _navigationDrawer = FindViewById<DrawerLayout>(Resource.Id.layout_zenvinex_fusion_callinstance_navdrawer);
            _navigationView = FindViewById<NavigationView>(Resource.Id.layout_zenvinex_fusion_callinstance_navview);
            _navigationView.SetNavigationItemSelectedListener(this);
            
            // Each entry's Key becomes a menu title, and its Value is the name of a drawable
            // resource used as the icon.
            var featureSet = ParentViewModel.ActiveCallFeatureList();
            
            var menu = _navigationView.Menu;
            // GetItem(i) assumes the menu was empty before this loop, so the i-th added entry sits
            // at index i. Any item already in the menu would shift every icon and font by one
            // slot.
            for (int i = 0; i < featureSet.Count; i++)
            {
                var item = featureSet.ElementAt(i);
                menu.Add(item.Key);

                // GetIdentifier returns 0 when no drawable has that name.
                var iconId = Resources.GetIdentifier(item.Value, "drawable", PackageName);
                menu.GetItem(i).SetIcon(iconId); 
                
                // The typeface is loaded from the app's assets once per item, inside the loop.
                Typeface font = Typeface.CreateFromAsset(Assets, "fonts/Montserrat-Light.ttf"); 
                // The span changes only the typeface, so the title's ToString text stays equal to
                // the feature key, and OnNavigationItemSelected relies on that to match constants.
                var title = new SpannableString(menu.GetItem(i).TitleFormatted.ToString());
                // InclusiveInclusive with range 0 to Length covers the whole title. For example, a
                // 5-character title gets the span over indexes 0 to 5.
                title.SetSpan(new CustomTypefaceSpan("", font), 0, title.Length(), SpanTypes.InclusiveInclusive);
                menu.GetItem(i).SetTitle(title);

            }

            // Requests a redraw so the newly added items, icons and fonts appear.
            _navigationView.Invalidate();
        }

        /// <summary>
        /// Dispatches on the item's title text compared with Constants values, so a drawer key that
        /// matches no constant does nothing except close the drawer. The drive check is a separate
        /// if statement, and the remaining checks form one else-if chain.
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
            else if (menuItem.TitleFormatted.ToString() ==  Constants.RELATED_RECORD_FEATURE_OBJECTIVE)
            {
                ParentViewModel.OpenRelatedRecordTab(LocalRelatedRecordTypeIdentifier.RecordTypeVisitObjective);
            }
            else if (menuItem.TitleFormatted.ToString() ==  Constants.RELATED_RECORD_FEATURE_CONTACTS)
            {
                ParentViewModel.OpenRelatedRecordTab(LocalRelatedRecordTypeIdentifier.RecordTypeVisitContact);
            }
            else if (menuItem.TitleFormatted.ToString() == Constants.PROMPT_FEATURE)
            {
                DisplayPromptsScreen();
            }
            else if (menuItem.TitleFormatted.ToString() == Constants.FIELDVIEW_FEATURE)
            {
                // Passes this activity, the parent view model and its TargetId, so the dashboard
                // opens for the current target.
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
                // Passes false as a flag whose meaning is defined in the view model.
                ParentViewModel.ShowInternalFocusPlanViewModel(false);
            }

            // Looks the drawer up again by the same id used in InitNavigationDrawer, then closes
            // every open drawer whichever item was picked.
            _navigationDrawer = FindViewById<DrawerLayout>(Resource.Id.layout_zenvinex_fusion_callinstance_navdrawer);
            _navigationDrawer.CloseDrawers();
            
            // Returning true tells NavigationView the selection was handled, so the item shows as
            // selected.
            return true;
        }
        
        //SCAN:
        
        private void DisplayPromptsScreen()
        {
            // The view model issues the navigation itself; with PromptsListViewModel registered,
            // that request comes back through Show as the prompts list.
            ParentViewModel.DisplayPromptsScreen();
        }
        
        /// <summary>
        /// [Export] exposes the method to Java by name so a layout onClick attribute can call it.
        /// It is async void, so the try block is the only thing that catches a failure in the scan.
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

                // The custom overlay must be set on each scan because a fresh overlay view is
                // inflated every time.
                _scanner.UseCustomOverlay = true;
            
                // Inflated with a null root, so the overlay's own root layout parameters are not
                // applied against a parent.
                var customOverlay = LayoutInflater.FromContext(this).Inflate(Resource.Layout.include_barcode_viewfinder, null);
                _scanner.CustomOverlay = customOverlay;

                MobileBarcodeScanningOptions options = new MobileBarcodeScanningOptions()
                    { AutoRotate = true };
            
                // Waits until the scanner returns a result.
                var scanResult = await _scanner.Scan(options);

                // A null result or empty text leaves the grid filter unchanged; any other text is
                // used as the filter value.
                if (scanResult != null && !string.IsNullOrEmpty(scanResult.Text))
                {
                    ParentViewModel.FilterGridItemsFromBarcodeScan(scanResult.Text);
                }
            }
            catch (Exception ex)
            {
                // The error toast is posted to the UI thread and shows the exception message.
                RunOnUiThread(() =>
                {
                    Toast.MakeText(this, "Error scanning barcode - " + ex.Message, ToastLength.Short).Show();
                });
            }
        }
        
        //FRAGMENTS: 
        
        public void LoadFragments()
        {
            // Commits the item list into the side panel straight away. The remaining fragments are
            // only created here and are attached later by DisplayFragment.
            SetItemListFragment();
            _questionListFragment = new ItemByQuestionQuestionListFragment();
            _fileListFragment = new FragmentFileList();
            _questionListFragment = new ItemByQuestionQuestionListFragment();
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

            // Registration comes after the fragments exist, so a request routed to Show finds the
            // fragment it will display.
            RegisterForDetailRequests();
        }

        /// <summary>
        /// Creates the side-panel fragment only on the first call and then reuses it. Every call
        /// re-binds its listener and view model and replaces the side panel content with it.
        /// </summary>
        private void SetItemListFragment()
        {
            if (_itemListFragment == null)
            {
                _itemListFragment = new ItemByQuestionItemListFragment();
            }

            // Makes this activity the receiver of the filter and reset button callbacks
            // implemented below.
            _itemListFragment.FilterButtonClickListener = this;
            // Shares the activity's own view model with the side panel, so its filter flags are
            // the ones read by the handlers in SetUserInterface.
            _itemListFragment.ViewModel = ViewModel;
            
            var transaction = SupportFragmentManager.BeginTransaction();
            transaction.Replace(Resource.Id.zenvinex_fusion_fragment_framelayout_sidepanel, _itemListFragment);
            // Commit schedules the transaction rather than running it immediately, so the
            // fragment's views, including FilterButton, may not exist right after this call.
            transaction.Commit();
        }
        
        /// <summary>
        /// Registers this activity with the resolved presenter under each view-model type listed.
        /// Show has no branch for ItemByQuestionViewModel, so a request for that type, if the
        /// validator accepts it, returns true without changing any fragment.
        /// </summary>
        private void RegisterForDetailRequests()
        {
            var customPresenter = Mvx.IoCProvider.Resolve<ICustomPresenter>();

            customPresenter.Register(typeof(ItemByQuestionViewModel), this);
            customPresenter.Register(typeof(PromptsListViewModel), this);
            customPresenter.Register(typeof(ItemByQuestionQuestionViewModel), this);
            customPresenter.Register(typeof(FileListViewModel), this);
            customPresenter.Register(typeof(RelatedRecordsHolderViewModel), this);
            customPresenter.Register(typeof(ObjectiveCreatorViewModel), this);
            customPresenter.Register(typeof(RelatedRecordCommentsViewModel), this);
            customPresenter.Register(typeof(ObjectiveStatusViewModel), this);
            customPresenter.Register(typeof(NoteCreatorViewModel), this);
            customPresenter.Register(typeof(NoteViewerViewModel), this);
            customPresenter.Register(typeof(NoteStatusViewModel), this);
            customPresenter.Register(typeof(ObjectiveAmendViewModel), this);
            customPresenter.Register(typeof(AuditViewModel), this);
            customPresenter.Register(typeof(AuditLandscapePhotoAnnotateViewModel), this);
            customPresenter.Register(typeof(AuditPortraitPhotoAnnotateViewModel), this);
            customPresenter.Register(typeof(ObservationsHolderViewModel), this);
            customPresenter.Register(typeof(ObservationCreatorViewModel), this);
            customPresenter.Register(typeof(ContactCreatorViewModel), this);
            customPresenter.Register(typeof(ContactAmendViewModel), this);
            customPresenter.Register(typeof(ContactStatusViewModel), this);
            customPresenter.Register(typeof(SmartLinkSelectionMenuViewModel), this);
        }
        
        //SET UI
        
        public void SetUserInterface()
        {
             // The back button and the menu button are looked up inside the footer toolbar, not in
             // the whole activity.
             _toolbarFooter = FindViewById<Toolbar>(Resource.Id.zenvinex_fusion_callinstance_toolbar);
             _backBtn = _toolbarFooter.FindViewById<RelativeLayout>(Resource.Id.zenvinex_fusion_fragment_tabletive_backbtn);

             // Forced visible because this screen always offers a way out through OnBackPressed.
             _backBtn.Visibility = ViewStates.Visible;
             _backBtn.Click += delegate
             {
                 OnBackPressed();
             };

             // Opens the drawer only when both the drawer and the navigation view are set, so a
             // tap before InitNavigationDrawer has run does nothing.
             RelativeLayout menuButton = (RelativeLayout)_toolbarFooter.FindViewById(Resource.Id.zenvinex_fusion_fragment_tabletive_menubtn_active);
             menuButton.Click += (o, e) =>
             {
                 if (_navigationDrawer != null && _navigationView != null)
                 {
                     _navigationDrawer.OpenDrawer(_navigationView);
                 }
             };
             
             // Closes the filter dialog when the view model turns FilterDialogVisible off. Turning
             // it on is ignored here, because the dialog is opened from OnFilterButtonClicked.
             ParentViewModel.PropertyChanged += (sender, args) =>
             {
                 if (args.PropertyName == nameof(ParentViewModel.FilterDialogVisible))
                 {
                     if (ParentViewModel.FilterDialogVisible == false)
                     {
                         DismissFilterDialog();
                     }
                 }
             };
             
             // Keeps the filter button's background in step with IsFilterSet. When the fragment's
             // view is not created yet, FilterButton is null and that change is skipped.
             ParentViewModel.PropertyChanged += (sender, args) =>
             {
                 if (args.PropertyName == nameof(ParentViewModel.IsFilterSet))
                 {
                     if (ParentViewModel.IsFilterSet == true)
                     {
                         if (_itemListFragment?.FilterButton != null)
                         {
                             _itemListFragment.FilterButton.SetBackgroundResource(Resource.Drawable.active_filter_button_background);
                         }
                     }
                     else if (ParentViewModel.IsFilterSet == false)
                     {
                         if (_itemListFragment?.FilterButton != null)
                         {
                             _itemListFragment.FilterButton.SetBackgroundResource(Resource.Drawable.filter_button_background);
                         }
                     }
                 }
             };
        }
        
        /// <summary>
        /// Ignores the tap while a filter dialog is already showing, so the filter is not
        /// rehydrated and a second dialog is not stacked on the first. Otherwise hydration runs
        /// before the dialog is shown.
        /// </summary>
        public void OnFilterButtonClicked()
        {
            if (_attributeFilterDialog != null && _attributeFilterDialog.IsShowing)
            {
                return;
            }
            
            ParentViewModel.InitialFilterHydration();
            ShowAttributeFilterDialog();
        }

        /// <summary>
        /// Called by the item list fragment through the filter listener set in SetItemListFragment.
        /// </summary>
        public void OnResetFilterButtonClicked()
        { 
            ResetFilters();
        }

        /// <summary>
        /// Runs the view model's reset command with a null parameter. On a tablet, where the main
        /// panel is visible beside the list, it then shows the first list element.
        /// </summary>
        protected override void ResetFilters()
        {
            ParentViewModel.ResetCallFilterCommand.Execute(null);
            if(DeviceHelper.IsTabletIdiom)
            {
                ShowFirstListElement();
            }
        }
        
        /// <summary>
        /// Does nothing on phones, because this activity displays no main-panel content there.
        /// </summary>
        private void ShowFirstListElement() {
            if (DeviceHelper.IsTabletIdiom) {
                ParentViewModel.ShowFirstListElement();
            }
        }

        /// <summary>
        /// Passes the absolute path of the app's external files root, so the file list works inside
        /// that directory.
        /// </summary>
        private void OpenFilesPage()
        {
            string docsPath = GetExternalFilesDir(null).AbsolutePath;
            ParentViewModel.OpenFilesPage(docsPath);
        }
        
        /// <summary>
        /// Starts the default email app using ActionMain with the app-email category. When no app
        /// matches, StartActivity throws, and the catch shows a long toast instead.
        /// </summary>
        private void OpenEmail()
        {
            try
            {
                Intent intent = new Intent(Intent.ActionMain);
                intent.AddCategory(Intent.CategoryAppEmail);
                StartActivity(intent);
            }
            catch (Exception e)
            {
                Toast.MakeText(this, Resources.GetString(Resource.String.message_no_email), ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// GetLaunchIntentForPackage returns null when the named package is not installed or has no
        /// launch activity, and a toast is shown in that case.
        /// </summary>
        public void OpenGoogleDrive()
        {
            Intent intent = PackageManager.GetLaunchIntentForPackage("com.google.android.apps.docs");

            if(intent != null)
            {
                StartActivity(intent);
            }
            else
            {
                Toast.MakeText(this, Resources.GetString(Resource.String.message_no_drive), ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Same flow as OpenGoogleDrive for a different package; the failure toast here uses a
        /// literal string rather than a resource.
        /// </summary>
        public void OpenOneDrive()
        {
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
        
        //VIEW MODEL FRAGMENTS
        
          public bool Show(MvxViewModelRequest request)
        {
            // Reports the request as not handled when the validator rejects its type. Any
            // exception while displaying, such as a failed cast in DisplayFragment, is also caught
            // and reported as false.
            if (!ViewModelRequestTypeValidator.ValidGridViewViewModelType(request.ViewModelType))
            {
                return false;
            }
            
            try
            {
                // On phones this host handles nothing, so every request is returned as unhandled.
                if (DeviceHelper.IsPhoneIdiom)
                {
                    return false;
                }
                
                // The as-cast leaves _viewModel null for requests that are not instance requests,
                // and that null is then passed to DisplayFragment.
                _viewModel = (request as MvxViewModelInstanceRequest)?.ViewModelInstance;

                // The branches run in order and at most one matches. A type the validator accepts
                // but no branch names still returns true.
                if (request.ViewModelType == typeof(ItemByQuestionQuestionViewModel))
                {
                    // This field is set in LoadFragments, so the check only matters if
                    // LoadFragments has not run.
                    if (_questionListFragment != null)
                    {
                        DisplayFragment(FragmentType.QuestionListFragment, _viewModel);
                    }
                }
                
                else if (request.ViewModelType == typeof(FileListViewModel))
                {
                    if (_fileListFragment != null)
                    {
                        DisplayFragment(FragmentType.FileListFragment, _viewModel);
                    }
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
                else if (request.ViewModelType == typeof(NoteCreatorViewModel))
                {
                    DisplayFragment(FragmentType.NotesCreator, _viewModel);
                }
                else if (request.ViewModelType == typeof(NoteViewerViewModel))
                {
                    DisplayFragment(FragmentType.NotesViewer, _viewModel);
                }
                else if (request.ViewModelType == typeof(NoteStatusViewModel))
                {
                    DisplayFragment(FragmentType.NoteStatus, _viewModel);
                }
                else if (request.ViewModelType == typeof(AuditViewModel))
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
            catch (Exception e)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Has two display styles. Panel fragments are swapped into the main-panel container with
        /// transactions, while dialog fragments are shown over the screen and ignore a new request
        /// while their current instance is added.
        /// </summary>
        private void DisplayFragment(FragmentType fragmentType, IMvxViewModel viewModel)
        {
            switch(fragmentType)
            {
                case FragmentType.QuestionListFragment:
                    // Calls CleanUp on the previous question view model before the new one is
                    // assigned, so the old one is finished with first.
                    if (_questionListFragment != null)
                    {
                        if (_questionListFragment.ViewModel is ItemByQuestionQuestionViewModel)
                        {
                            (_questionListFragment.ViewModel as ItemByQuestionQuestionViewModel)?.CleanUp();
                        }
                    }
                    else
                    {
                        _questionListFragment = new ItemByQuestionQuestionListFragment();
                    }
                        
                    // The as-cast assigns null when the instance is some other type, rather than
                    // throwing.
                    _questionListFragment.ViewModel = viewModel as ItemByQuestionQuestionViewModel;
                    var questionListFragmentTransaction = SupportFragmentManager.BeginTransaction();
                    // Replace removes whatever else is in the main panel, such as the audit
                    // fragment, before adding this one.
                    questionListFragmentTransaction.Replace(Resource.Id.zenvinex_fusion_fragment_framelayout_mainpanel, _questionListFragment);
                    // The Audit case hides this fragment instead of removing it, and the hidden
                    // flag stays on the instance, so Show is needed to make it visible again.
                    if (_questionListFragment.IsHidden)
                    {
                        questionListFragmentTransaction.Show(_questionListFragment);
                    }

                    // CommitAllowingStateLoss does not throw when the activity's state has already
                    // been saved; the cost is that this change can be lost if the activity is
                    // later restored.
                    questionListFragmentTransaction.CommitAllowingStateLoss();
                    break;
                case FragmentType.FileListFragment:
                    // A direct cast, so an instance of another type throws here and Show returns
                    // false.
                    _fileListFragment.ViewModel = (FileListViewModel) viewModel;
                    var fileListTransaction = SupportFragmentManager.BeginTransaction();
                    fileListTransaction.Replace(Resource.Id.zenvinex_fusion_fragment_framelayout_mainpanel, _fileListFragment);
                    fileListTransaction.Commit();
                    break;
                case FragmentType.PromptsListFragment:
                    _promptsListFragment.ViewModel = (PromptsListViewModel) viewModel;
                    var promptsListTransaction = SupportFragmentManager.BeginTransaction();
                    promptsListTransaction.Replace(Resource.Id.zenvinex_fusion_fragment_framelayout_mainpanel, _promptsListFragment);
                    promptsListTransaction.Commit();
                    break;
                
                case FragmentType.ObjectivesHolder:
                    // A new holder is created on every request, so the exported row handlers
                    // always use the most recently shown holder.
                    _relatedRecordsHolderFragment = new FragmentRelatedRecordsHolder();
                    _relatedRecordsHolderFragment.ViewModel = (RelatedRecordsHolderViewModel) viewModel;
                    // The call id is set before the transaction commits, so it is in place when
                    // the holder builds its view.
                    _relatedRecordsHolderFragment.SetCallId(ParentViewModel.CallId);

                    // Added to the back stack with no name, so PopBackStack, which matches by
                    // name, never finds this entry by tag.
                    SupportFragmentManager.BeginTransaction().Replace(Resource.Id.zenvinex_fusion_fragment_framelayout_mainpanel, 
                        _relatedRecordsHolderFragment).AddToBackStack(null).Commit();
                    break;
                
                case FragmentType.ObjectiveCreator:
                    // Returns while the dialog is up, so the new view model is dropped. This
                    // instance and the comments dialog are reused, whereas most other dialogs
                    // below are created anew.
                    if (_objectiveCreatorFragment.IsAdded) return;
                    var objectiveCreatorVm = (ObjectiveCreatorViewModel)viewModel;
                    _objectiveCreatorFragment.ViewModel = objectiveCreatorVm;
                    // Non-cancelable dialogs ignore outside taps and Back, so they close only
                    // through their own buttons. The note viewer below is the exception
                    // because it is cancelable.
                    _objectiveCreatorFragment.Cancelable = false;
                    _objectiveCreatorFragment.Show(SupportFragmentManager, null);
                    // The parent view model is set after Show; Show only schedules a transaction,
                    // so the fragment's views are created afterwards.
                    _objectiveCreatorFragment.SetParentViewModel(objectiveCreatorVm);
                    break;
                
                case FragmentType.RelatedRecordComments:
                    // Cancelable is not set here, so this dialog keeps the DialogFragment default
                    // and can be dismissed by Back or an outside tap.
                    if (_objectiveCommentsFragment.IsAdded) return;
                    var objectiveCommentsViewModel = (RelatedRecordCommentsViewModel) viewModel;
                    _objectiveCommentsFragment.ViewModel = objectiveCommentsViewModel;
                    _objectiveCommentsFragment.Show(SupportFragmentManager, null);
                    break;
                
                case FragmentType.ObjectiveStatus:
                    // Checks IsAdded on the previous instance before replacing it with a new one,
                    // so an open dialog blocks a second one from opening.
                    if (_objectiveStatusFragment.IsAdded) return;
                    _objectiveStatusFragment = new ObjectiveStatusFragment();
                    var objectiveStatusViewModel = (ObjectiveStatusViewModel)viewModel;
                    _objectiveStatusFragment.ViewModel = objectiveStatusViewModel;
                    _objectiveStatusFragment.Cancelable = false;
                    _objectiveStatusFragment.Show(SupportFragmentManager, null);
                    _objectiveStatusFragment.SetParentViewModel(objectiveStatusViewModel);
                    break;
                
                case FragmentType.ObjectiveAmend:
                    if (_objectiveAmendFragment.IsAdded) return;
                    _objectiveAmendFragment = new ObjectiveAmendFragment();
                    var objectiveAmendViewModel = (ObjectiveAmendViewModel)viewModel;
                    _objectiveAmendFragment.ViewModel = objectiveAmendViewModel;
                
                    _objectiveAmendFragment.Cancelable = false;
                    _objectiveAmendFragment.Show(SupportFragmentManager, null);
                
                    _objectiveAmendFragment.SetParentViewModel(objectiveAmendViewModel);
                    break;
                
                case FragmentType.NotesCreator:
                    if (_noteCreatorFragment.IsAdded) return;
                    _noteCreatorFragment = new NoteCreatorFragment();
                    var noteCreatorVm = (NoteCreatorViewModel)viewModel;
                    _noteCreatorFragment.ViewModel = noteCreatorVm;
                    _noteCreatorFragment.Cancelable = false;
                    _noteCreatorFragment.Show(SupportFragmentManager, null);
                    _noteCreatorFragment.SetParentViewModel(noteCreatorVm);
                    break;
                
                case FragmentType.NotesViewer:
                    if (_noteViewerFragment.IsAdded) return;
                    _noteViewerFragment = new NoteViewerFragment();
                    var noteViewerVm = (NoteViewerViewModel)viewModel;
                    _noteViewerFragment.ViewModel = noteViewerVm;
                    _noteViewerFragment.Cancelable = true;
                    _noteViewerFragment.Show(SupportFragmentManager, null);
                    _noteViewerFragment.SetParentViewModel(noteViewerVm);
                    break;
                
                case FragmentType.NoteStatus:
                    if (_noteStatusFragment.IsAdded) return;
                    _noteStatusFragment = new NoteStatusFragment();
                    var noteStatusVm = (NoteStatusViewModel)viewModel;
                    _noteStatusFragment.ViewModel = noteStatusVm;
                    _noteStatusFragment.Cancelable = false;
                    _noteStatusFragment.Show(SupportFragmentManager, null);
                    _noteStatusFragment.SetParentViewModel(noteStatusVm);
                    break;
                
                case FragmentType.Audit:
                    // The audit fragment is added on top of the question list rather than
                    // replacing it, and the question list is only hidden, so the question list
                    // keeps its state while the audit screen is showing.
                    _auditFragment.ViewModel = (AuditViewModel) viewModel;
                    var auditTransaction = SupportFragmentManager.BeginTransaction();
                    if (!_auditFragment.IsAdded)
                    {
                        auditTransaction.Add(Resource.Id.zenvinex_fusion_fragment_framelayout_mainpanel, _auditFragment);
                    }
                    auditTransaction.Show(_auditFragment);
                    // IsAdded is checked because Hide works only on a fragment that is attached to
                    // this manager.
                    if (_questionListFragment.IsAdded)
                    {
                        auditTransaction.Hide(_questionListFragment);
                    }
                    auditTransaction.Commit();
                    break;
                
                case FragmentType.AuditPhotoAnnotateLandscape:
                    // Replace inside a back-stack transaction records what it removed from the
                    // main panel, typically the audit and question fragments. Popping this entry
                    // by PHOTO_ANNOTATE_FRAGMENT restores them.
                    _auditLandscapePhotoAnnotateFragment = new FragmentAuditLandscapePhotoAnnotate();
                    _auditLandscapePhotoAnnotateFragment.ViewModel = (AuditLandscapePhotoAnnotateViewModel) viewModel;
                    var transactionLandscapePA = SupportFragmentManager.BeginTransaction();
                    // AddToBackStack can come before Replace because both take effect together
                    // when the transaction commits.
                    transactionLandscapePA.AddToBackStack(Constants.PHOTO_ANNOTATE_FRAGMENT);
                    transactionLandscapePA.Replace(Resource.Id.zenvinex_fusion_fragment_framelayout_mainpanel, _auditLandscapePhotoAnnotateFragment);
                    transactionLandscapePA.CommitAllowingStateLoss();
                    break;
                
                case FragmentType.AuditPhotoAnnotatePortrait:
                    _auditPortraitPhotoAnnotateFragment = new FragmentAuditPortraitPhotoAnnotate();
                    _auditPortraitPhotoAnnotateFragment.ViewModel = (AuditPortraitPhotoAnnotateViewModel) viewModel;
                    var transactionPortraitPA = SupportFragmentManager.BeginTransaction();
                    transactionPortraitPA.AddToBackStack(Constants.PHOTO_ANNOTATE_FRAGMENT);
                    transactionPortraitPA.Replace(Resource.Id.zenvinex_fusion_fragment_framelayout_mainpanel,
                        _auditPortraitPhotoAnnotateFragment);
                    transactionPortraitPA.CommitAllowingStateLoss();
                    break;
                
                case FragmentType.ObservationHolder:
                    // The same instance is reused, so an earlier observation holder request's
                    // fragment is rebound to the new view model.
                    _observationsHolderFragment.ViewModel = (ObservationsHolderViewModel) viewModel;
                    var observationHolderTransaction = SupportFragmentManager.BeginTransaction();
                    observationHolderTransaction.Replace(Resource.Id.zenvinex_fusion_fragment_framelayout_mainpanel,
                        _observationsHolderFragment);
                    observationHolderTransaction.Commit();
                    break;
                
                case FragmentType.ObservationCreator:
                    _observationCreatorFragment.ViewModel = (ObservationCreatorViewModel) viewModel;
                    var observationCreatorTransaction = SupportFragmentManager.BeginTransaction();
                    observationCreatorTransaction.Replace(Resource.Id.zenvinex_fusion_fragment_framelayout_mainpanel,
                        _observationCreatorFragment);
                    observationCreatorTransaction.Commit();
                    break;
                
                case FragmentType.ContactCreator:
                    
                    // Created lazily because LoadFragments does not create it. Once created, the
                    // same instance is reused, unlike the amend and status dialogs.
                    if (_contactCreatorFragment == null)
                    {
                        _contactCreatorFragment = new FragmentContactCreator();
                    }
                    
                    if (_contactCreatorFragment.IsAdded) return;
                    var createContactVm = (ContactCreatorViewModel)viewModel;
                    _contactCreatorFragment.ViewModel = createContactVm;
                    _contactCreatorFragment.Cancelable = false;
                    _contactCreatorFragment.Show(SupportFragmentManager, null);
                    _contactCreatorFragment.SetParentViewModel(createContactVm);
                    break;
                
                case FragmentType.ContactAmend:
                    // The null check covers the first request, when no instance exists yet.
                    if (_contactAmendFragment != null && _contactAmendFragment.IsAdded) return;
                    _contactAmendFragment = new FragmentContactAmend();
                    var contactAmendVm = (ContactAmendViewModel) viewModel;
                    _contactAmendFragment.ViewModel = contactAmendVm;
                    _contactAmendFragment.Cancelable = false;
                    _contactAmendFragment.Show(SupportFragmentManager, null);
                    _contactAmendFragment.SetParentViewModel(contactAmendVm);
                    break;
                
                case FragmentType.ContactStatus:
                    if (_contactStatusFragment != null && _contactStatusFragment.IsAdded) return;
                    _contactStatusFragment = new FragmentContactStatus();
                    var contactStatusVm = (ContactStatusViewModel) viewModel;
                    _contactStatusFragment.ViewModel = contactStatusVm;
                    _contactStatusFragment.Cancelable = false;
                    _contactStatusFragment.Show(SupportFragmentManager, null);
                    _contactStatusFragment.SetParentViewModel(contactStatusVm);
                    break;
                case FragmentType.SmartLinkMenu:
                    if (_smartLinkSelectionMenuFragment != null && _smartLinkSelectionMenuFragment.IsAdded) return;
                    _smartLinkSelectionMenuFragment = new FragmentSmartLinkSelectionMenu();
                    var smartLinkSelectionMenuVm = (SmartLinkSelectionMenuViewModel) viewModel;
                    _smartLinkSelectionMenuFragment.ViewModel = smartLinkSelectionMenuVm;
                    // Unlike the other dialogs, the parent view model is set before Show.
                    _smartLinkSelectionMenuFragment.SetParentViewModel(smartLinkSelectionMenuVm);
                    _smartLinkSelectionMenuFragment.Cancelable = false;
                    _smartLinkSelectionMenuFragment.Show(SupportFragmentManager, null);
                    break;
            }
        }
        
        /// <summary>
        /// Pops the photo-annotate entry first, so the audit or observation fragment is back in the
        /// main panel before its photo sources refresh. Each refresh runs only if that fragment has
        /// a view model.
        /// </summary>
        public override void OnPhotoAnnotationChange(OnPhotoAnnotationChangeMessage photoAnnotationChangeMessage)
        {
            PopBackStack(photoAnnotationChangeMessage.FragmentTag);
            
            if (_auditFragment != null && _auditFragment.ViewModel != null)
            {
                (_auditFragment.ViewModel as AuditViewModel).RefreshPhotoTemplateSources();
            }
            
            if (_observationCreatorFragment != null && _observationCreatorFragment.ViewModel != null)
            {
                (_observationCreatorFragment.ViewModel as ObservationCreatorViewModel).RefreshPhotoTemplateSources();
            }
        }

        /// <summary>
        /// async void, so any exception from EnterItem is not returned to the sender. The question
        /// view model's audit annotations are refreshed before the item is entered.
        /// </summary>
        public override async void OnAnnotationChange(OnAnnotationChangeMessage annotationChangeMessage)
        {
            if (_questionListFragment != null && _questionListFragment.ViewModel != null)
            {
                var questionViewModel = _questionListFragment.ViewModel as ItemByQuestionQuestionViewModel;
                ParentViewModel.RefreshAuditAnnotations(questionViewModel, annotationChangeMessage.FormId, 
                        annotationChangeMessage.Questionid, annotationChangeMessage.ItemId, annotationChangeMessage.IsAudited);
            }

            // ItemId is nullable. Only a message that names an item moves the view to that item.
            if (annotationChangeMessage.ItemId != null)
            {
                await ParentViewModel.EnterItem((int) annotationChangeMessage.ItemId); 
            }

        }
        
        /// <summary>
        /// Scans from the oldest entry (index 0) and pops the first entry whose name matches,
        /// together with every entry above it. For example, with a stack [unnamed holder, photo
        /// annotate] and the photo tag, index 1 matches and only the annotate entry is popped. If
        /// no entry matches, nothing is popped.
        /// </summary>
        private void PopBackStack(string fragmentTag)
        {
            for (var i = 0; i < SupportFragmentManager.BackStackEntryCount; i++)
            {
                if (SupportFragmentManager.GetBackStackEntryAt(i).Name == fragmentTag)
                {
                    // The pop is asynchronous; the back stack changes after this method returns.
                    SupportFragmentManager.PopBackStack(SupportFragmentManager.GetBackStackEntryAt(i).Id,
                        (int) PopBackStackFlags.Inclusive);
                    break;
                }
            }
        }

        /// <summary>
        /// Passes the whole message to the view model, which decides what the audit screen shows;
        /// the request then comes back through Show as the Audit case.
        /// </summary>
        public override void OnAuditAnswer(OnAuditAnswerMessage onAuditAnswerMessage)
        {
            ParentViewModel.ShowAuditScreen(onAuditAnswerMessage);
        }
        
        /// <summary>
        /// Layout-bound handler. The tapped view must sit two RelativeLayout levels below the row
        /// that holds the id TextView, otherwise a cast throws.
        /// </summary>
        [Export]
        public void OnChangeNoteStatus(View v)
        {
            if (_relatedRecordsHolderFragment != null)
            {
                RelativeLayout parent = (RelativeLayout)v.Parent;
                RelativeLayout parentContent = (RelativeLayout)parent.Parent;
                
                var idView = parentContent.FindViewById<TextView>(Resource.Id.zenvinexfusion_activesection_id);
                var relatedRecordId = idView.Text;
                
                // int.Parse throws FormatException when the TextView text is not an integer, for
                // example an empty string.
                _relatedRecordsHolderFragment.ViewModel.ShowObjectiveNoteViewModel(int.Parse(relatedRecordId));
            }
        }
       
        
        [Export]
        public void OnViewNewNoteData(View v)
        {
            // Same two-level lookup as OnChangeNoteStatus, but without the holder null check.
            RelativeLayout parent = (RelativeLayout)v.Parent;
            RelativeLayout parentContent = (RelativeLayout)parent.Parent;
            
            ViewNote(parentContent, LocalRelatedRecordTypeIdentifier.NewDataNote);
        }
        
        [Export]
        public void OnViewCurrentNoteData(View v)
        {
            // Identical to OnViewNewNoteData except for the note type passed on.
            RelativeLayout parent = (RelativeLayout)v.Parent;
            RelativeLayout parentContent = (RelativeLayout)parent.Parent;
            
            ViewNote(parentContent, LocalRelatedRecordTypeIdentifier.CurrentDataNote);
        }

        /// <summary>
        /// Expects the row view that contains the id TextView. The holder fragment's ViewModel must
        /// already be set by an ObjectivesHolder request.
        /// </summary>
        private void ViewNote(View v, LocalRelatedRecordTypeIdentifier localRelatedRecordTypeIdentifier)
        {
            var idView = v.FindViewById<TextView>(Resource.Id.zenvinexfusion_activesection_id);
            var relatedRecordId = idView.Text;
            
            _relatedRecordsHolderFragment.ViewModel.ShowNoteViewerScreen(int.Parse(relatedRecordId), localRelatedRecordTypeIdentifier);
        }
        
        [Export]
        public void OnViewComments(View v)
        {
            // Looks only one level up, so the comments button must be a direct child of the row
            // that holds the id.
            var idView = ((RelativeLayout) v.Parent).FindViewById<TextView>(Resource.Id.zenvinexfusion_activesection_id);
            var relatedRecordId = idView.Text;
            
            _relatedRecordsHolderFragment.ViewModel.ShowObjectiveCommentsScreen(int.Parse(relatedRecordId));
        }

        [Export]
        public void OnChangeObjectiveStatus(View v)
        {
            // One-level lookup like OnViewComments, here opening the objective status dialog.
            var idView = ((RelativeLayout) v.Parent).FindViewById<TextView>(Resource.Id.zenvinexfusion_activesection_id);
            var relatedRecordId = idView.Text;
            
            _relatedRecordsHolderFragment.ViewModel.ShowObjectiveStatusViewModel(int.Parse(relatedRecordId));
        }

        [Export]
        public void EditCreatedObjective(View v)
        {
            // Row lookup and id parsing match OnChangeNoteStatus; the id opens the objective
            // creator in editing mode.
            if (_relatedRecordsHolderFragment != null)
            {
                RelativeLayout parent = (RelativeLayout)v.Parent;
                RelativeLayout parentContent = (RelativeLayout)parent.Parent;
            
                var idView = parentContent.FindViewById<TextView>(Resource.Id.zenvinexfusion_activesection_id);
                var relatedRecordId = idView.Text;
                
                _relatedRecordsHolderFragment.ViewModel.ShowEditorModeObjectivesCreatorScreen(int.Parse(relatedRecordId));
            }
        }
         
        [Export]
        public void EditCreatedContact(View v)
        {
            // Returns early instead of nesting; the rest matches the other two-level handlers.
            if (_relatedRecordsHolderFragment == null)
            {
                return;
            }
            
            RelativeLayout parent = (RelativeLayout)v.Parent;
            RelativeLayout parentContent = (RelativeLayout)parent.Parent;
            
            var idView = parentContent.FindViewById<TextView>(Resource.Id.zenvinexfusion_activesection_id);
            var relatedRecordId = idView.Text;
            
            _relatedRecordsHolderFragment.ViewModel.ShowEditorModeContactCreatorScreen(int.Parse(relatedRecordId));
        }
        
        [Export]
        public void AmendCurrentContact(View v)
        {
            // Same two-level lookup; the parsed id opens the contact amend dialog.
            if (_relatedRecordsHolderFragment == null)
            {
                return;
            }
            
            RelativeLayout parent = (RelativeLayout)v.Parent;
            RelativeLayout parentContent = (RelativeLayout)parent.Parent;
            
            var idView = parentContent.FindViewById<TextView>(Resource.Id.zenvinexfusion_activesection_id);
            var relatedRecordId = idView.Text;
            
            _relatedRecordsHolderFragment.ViewModel.ShowContactAmendScreen(int.Parse(relatedRecordId));
        }
        
        [Export]
        public void OnChangeContactStatus(View v)
        {
            // Same two-level lookup; the parsed id opens the contact status dialog.
            if (_relatedRecordsHolderFragment == null)
            {
                return;
            }

            RelativeLayout parent = (RelativeLayout)v.Parent;
            RelativeLayout parentContent = (RelativeLayout)parent.Parent;
            
            var idView = parentContent.FindViewById<TextView>(Resource.Id.zenvinexfusion_activesection_id);
            var relatedRecordId = idView.Text;
            
            _relatedRecordsHolderFragment.ViewModel.ShowContactStatusViewModel(int.Parse(relatedRecordId));
        }
        
        [Export]
        public void EditCreatedNote(View v)
        {
            // Same two-level lookup; the parsed id opens the note creator in editing mode.
            if (_relatedRecordsHolderFragment != null)
            {
                RelativeLayout parent = (RelativeLayout)v.Parent;
                RelativeLayout parentContent = (RelativeLayout)parent.Parent;
            
                var idView = parentContent.FindViewById<TextView>(Resource.Id.zenvinexfusion_activesection_id);
                var relatedRecordId = idView.Text;

                _relatedRecordsHolderFragment.ViewModel.ShowEditorModeNoteCreatorScreen(int.Parse(relatedRecordId));
            }
        }
        
        [Export]
        public void DeleteCreatedRelatedRecord(View v)
        {
            if (_relatedRecordsHolderFragment != null)
            {
                RelativeLayout parent = (RelativeLayout)v.Parent;
                RelativeLayout parentContent = (RelativeLayout)parent.Parent;

                // The id text is read now, but it is parsed only when Yes is pressed, so a bad
                // value fails inside the dialog's click handler.
                var idView = parentContent.FindViewById<TextView>(Resource.Id.zenvinexfusion_activesection_id);
                var relatedRecordId = idView.Text;
                var builder = new AlertDialog.Builder(this);
                var title = Resources.GetString(Resource.String.delete_dialog_title_are_you_sure);
                var message = Resources.GetString(Resource.String.delete_related_record_confirmation_message);
                builder.SetTitle(title);
                builder.SetMessage(message);
                // Non-cancelable, so the dialog closes only through Yes or Cancel.
                builder.SetCancelable(false);
                builder.SetPositiveButton(Resource.String.text_yes, (senderAlert, args) =>
                {
                    // Deletes through the holder's view model first, then asks the parent view
                    // model to broadcast a reload so other screens pick up the change.
                    _relatedRecordsHolderFragment.ViewModel.DeleteNewRelatedRecordData(int.Parse(relatedRecordId));
                    ParentViewModel.BroadcastReloadNewRelatedRecordData();
                });
                builder.SetNegativeButton(Resource.String.text_cancel, DismissDialog);

                Dialog dialog = builder.Create();
                // A transparent window background leaves only the dialog's own layout visible.
                dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

                RunOnUiThread(() =>
                {
                    dialog.Show();
                });
            }
            else
            {
                Toaster.LongToastString(this, "Error deleting");
            }
        }
        
        /// <summary>
        /// Cancel callback for the delete dialog. The sender is the dialog itself, cast to Dialog
        /// so it can be dismissed.
        /// </summary>
        private void DismissDialog(object sender, DialogClickEventArgs e)
        {
            ((Dialog)sender).Dismiss();
        }
        
        /// <summary>
        /// Runs on each resume. Audit subscriptions are added only on tablets because Show displays
        /// no audit fragments on phones, while file subscriptions are added on every device.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            
            if(DeviceHelper.IsTabletIdiom)
            {
                AddAuditServiceSubscriptions();
            }
            
            AddFileServiceSubscriptions();
        }
        
        public override void OnBackPressed() {
            // With a filter active, Back shows the filter-active dialog and leaves the screen
            // unchanged.
            if (ParentViewModel.IsFilterSet) {
                DisplayFilterActiveDialog();
                return;
            }
            
            // base.OnBackPressed is not called, so Back closes the whole activity rather than
            // popping fragment back-stack entries; photo-annotate entries leave the stack through
            // PopBackStack. The view model is closed and disposed before Finish.
            ParentViewModel.Close();
            ParentViewModel.Dispose();
            Finish();
        }
    }
}
