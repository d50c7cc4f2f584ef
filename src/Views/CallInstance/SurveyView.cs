/*
 * Runs the survey screen of a call: a bound list of question controls plus a side drawer of call
 * features. OnCreate inflates the layout with bindings and sets the question adapter. It then
 * wires the toolbar and fills the drawer from the view model's active feature list before asking
 * the view model to load the question view models. Drawer selections are dispatched by item title
 * to the view model, to other installed apps or to the external app service. A related-prompts
 * subscription lives from OnStart to OnStop and keeps the list's top row in place after prompts
 * collapse. OnResume adds audit and file subscriptions, while back removes the audit ones and
 * finishes.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.DrawerLayout.Widget;
using AndroidX.ViewPager.Widget;
using Zenvinex.Mobile.Fusion.Android.Utilities;
using Zenvinex.Mobile.Fusion.Android.Views.TemplateSelectors;
using Zenvinex.Mobile.Fusion.Android.Services.ExternalAppProvision;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message.RelatedRecords;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance; 
using Google.Android.Material.Navigation;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Plugin.Messenger;
using ListView = Android.Widget.ListView;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using RelatedRecords = Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords;


namespace Zenvinex.Mobile.Fusion.Android.Views.CallInstance 
{
    /// <summary>
    /// AdjustPan pans the window to keep the focused field above the keyboard instead of resizing
    /// the layout.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.AdjustPan)]
    public class SurveyView : BaseActivity, NavigationView.IOnNavigationItemSelectedListener
    {
        public SurveyViewModel ParentViewModel => (SurveyViewModel) ViewModel;
        
        /// <summary>
        /// Resolved in OnCreate and used only for the field dashboard menu item.
        /// </summary>
        private IExternalAppInteractorService _externalAppInteractorService;
        private DrawerLayout _navigationDrawer; 
        private NavigationView _navigationView;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
  
            _externalAppInteractorService = Mvx.IoCProvider.Resolve<IExternalAppInteractorService>();  
           
            // BindingInflate ties the layout's bindings to this activity's binding context, and
            // the same view goes to SetContentView so the FindViewById calls in the setup methods
            // after it find their views.
            var view = this.BindingInflate(Resource.Layout.v3_call_instance_survey_container, null);   
             var listAdapter = new QuestionControlAdapter();
            _questionListView = view.FindViewById<ListView>(Resource.Id.questionListView);     
            _questionListView.Adapter =  listAdapter.Create(this,BindingContext);     
            SetContentView(view);
            SetUserInterface();
            InitNavigationDrawer();
            // Called last, once the adapter is in place to receive the question view models.
            ParentViewModel.LoadAndroidQuestionControlViewModelsAsync();
        }

        public override void OnAuditAnswer(OnAuditAnswerMessage onAuditAnswerMessage)
        {
            // Audit answer messages are handed straight to the view model to show the audit
            // screen.
            ParentViewModel.ShowAuditScreen(onAuditAnswerMessage);
        }

        public override void OnAnnotationChange(OnAnnotationChangeMessage annotationChangeMessage)
        {
            // Only the form id, question id and audited flag are taken from the message.
            ParentViewModel.RefreshAuditData(annotationChangeMessage.FormId, annotationChangeMessage.Questionid, annotationChangeMessage.IsAudited);
        }

        private void InitNavigationDrawer()
        {
            _navigationDrawer = FindViewById<DrawerLayout>(Resource.Id.activity_surveys_layout);
            _navigationView = FindViewById<NavigationView>(Resource.Id.nav_view);
            _navigationView.SetNavigationItemSelectedListener(this);

            // Each entry's Key becomes a menu title and its Value names a drawable resource;
            // OnNavigationItemSelected later matches these titles against the feature constants.
            var activeFeatures = ParentViewModel.ActiveCallFeatureList();
            var menu = _navigationView.Menu;
        
            for (var i = 0; i < activeFeatures.Count; i++)
            {
                var feature = activeFeatures.ElementAt(i);
                menu.Add(feature.Key);
                // GetIdentifier returns 0 when no drawable has that name.
                var imageId = Resources.GetIdentifier(feature.Value, "drawable", PackageName);
                 // Item i is the one just added only while the menu starts empty, since items are
                 // appended in loop order.
                 menu.GetItem(i).SetIcon(imageId);
            }
            _navigationView.Invalidate();
        }

        public bool OnNavigationItemSelected(IMenuItem menuItem)
        {
            // The Drive check stands apart from the else-if chain below; any title then also runs
            // through that chain.
            if (menuItem.TitleFormatted!.ToString() == Constants.DRIVE_FEATURE)
                OpenGoogleDrive();

            if (menuItem.TitleFormatted!.ToString() == Constants.ONEDRIVE_FEATURE)
                OpenOneDrive();
            else if (menuItem.TitleFormatted.ToString() == Constants.EMAIL_FEATURE)
                OpenEmail();
            else if (menuItem.TitleFormatted.ToString() == Constants.FILES_FEATURE)
                OpenFilesPage();
            else if (menuItem.TitleFormatted.ToString() == Constants.PROMPT_FEATURE)
                DisplayPromptsScreen();
            else if (menuItem.TitleFormatted.ToString() == Constants.RELATED_RECORD_FEATURE_NOTE)
                ParentViewModel.OpenRelatedRecordTab(RelatedRecords.LocalRelatedRecordTypeIdentifier.RecordTypeVisitNote);
            else if (menuItem.TitleFormatted.ToString() == Constants.RELATED_RECORD_FEATURE_OBJECTIVE)
                ParentViewModel.OpenRelatedRecordTab(RelatedRecords.LocalRelatedRecordTypeIdentifier.RecordTypeVisitObjective);
            else if (menuItem.TitleFormatted.ToString() == Constants.FIELDVIEW_FEATURE)
                _externalAppInteractorService.OpenFieldviewStoreDashboard(this, ParentViewModel, ParentViewModel.TargetId);   
            else if (menuItem.TitleFormatted.ToString() == Constants.RELATED_RECORD_FEATURE_CONTACTS)
                ParentViewModel.OpenRelatedRecordTab(RelatedRecords.LocalRelatedRecordTypeIdentifier.RecordTypeVisitContact);
            else if (menuItem.TitleFormatted.ToString() == Constants.USER_TARGET_REPORTS)
                ParentViewModel.OnUserTargetReportButtonClick();
            else if (menuItem.TitleFormatted.ToString() == Constants.CALL_SUMMARY)
                ParentViewModel.OpenCallSummaryPage();
            else if(menuItem.TitleFormatted.ToString() == Constants.CALL_FOCUS)
                ParentViewModel.ShowInternalFocusPlanViewModel(isScore: false);
            
            // The drawer is looked up again and closed after every selection, including titles
            // that match no feature; returning true shows the tapped item as selected.
            _navigationDrawer = FindViewById<DrawerLayout>(Resource.Id.activity_surveys_layout);
            _navigationDrawer.CloseDrawers();

            return true;
        }

        private void DisplayPromptsScreen()
        { 
            ParentViewModel.DisplayPromptsScreen();
        }
        
        private void SetUserInterface()
        {
            var appBar = FindViewById<Toolbar>(Resource.Id.appBar);
            // The close button goes through OnBackPressed, so it removes the audit subscriptions
            // and finishes just like the back key.
            appBar.FindViewById<RelativeLayout>(Resource.Id.close_call_button).Click += (sender,args)=>  OnBackPressed();
            appBar.FindViewById<RelativeLayout>(Resource.Id.navigation_button_layout).Click += (o, e)=> {
                // The null check keeps a click from acting before InitNavigationDrawer has set the
                // drawer and its view.
                if (_navigationDrawer != null && _navigationView != null)
                {
                    _navigationDrawer.OpenDrawer(_navigationView);
                }
            };
        }

        public void OpenGoogleDrive()
        {
            // GetLaunchIntentForPackage returns null when the app is not installed or has no
            // launch activity, which leads to the toast.
            var intent = PackageManager.GetLaunchIntentForPackage("com.google.android.apps.docs");
            if (intent != null)
            {
                StartActivity(intent);
            }
            else
            {
                Toaster.LongToast(this, Resource.String.drive_failed_open_text);
            }
        }
        
        public void OpenOneDrive()
        {
            var intent = PackageManager.GetLaunchIntentForPackage("com.microsoft.skydrive");
            if (intent != null)
            {
                StartActivity(intent);
            }
            else
            {
                Toaster.LongToastString(this,"One drive failed to open");
            }
        }
        
        private void OpenFilesPage()
        {
            // The path of the app-specific external files directory is what the view model
            // receives.
            var path = GetExternalFilesDir(null).AbsolutePath;
            ParentViewModel.OpenFilesPage(path);
        }

        private void OpenEmail()
        {
            try
            {
                // ActionMain with CategoryAppEmail opens the device's email app; StartActivity
                // throws when no app can handle it, and the catch turns that into a toast.
                var intent = new Intent(Intent.ActionMain);
                intent.AddCategory(Intent.CategoryAppEmail);
                StartActivity(intent);
            }
            catch (Exception  )
            {
                Toaster.LongToast(this, Resource.String.email_failed_open_text);
            }
        }

        private void OnRelatedPromptsCollapsed(RelatedPromptsCollapsedMessage message)
        { 
            SaveListViewPosition();
        }

        private void SaveListViewPosition()
        { 
            if (_questionListView != null)
            {
                // The first visible row is recorded and reapplied at once; for example, a first
                // visible position of 7 goes to SetSelection(7), putting row 7 back at the top
                // after the collapse changed the rows.
                _listViewPosition = _questionListView.FirstVisiblePosition;
                RestoreListViewPosition();
            }
        }

        private void RestoreListViewPosition()
        {
            _questionListView?.SetSelection(_listViewPosition);
        }
 
        
        private ListView _questionListView;
        /// <summary>
        /// Set only in SaveListViewPosition and starts at 0.
        /// </summary>
        private int _listViewPosition;
        /// <summary>
        /// Each instance of this screen keeps its own token; OnStop clears it so a later OnStart
        /// can subscribe again.
        /// </summary>
        private MvxSubscriptionToken _relatedPromptsCollapsedToken; 
        protected override void OnResume()
        {
            base.OnResume();
            // These run on each resume, not once in OnCreate.
            AddAuditServiceSubscriptions();
            AddFileServiceSubscriptions();
        }
        public override void OnBackPressed()
        {
            // The base handler is not called; the screen is left by Finish after the audit
            // subscriptions are removed.
            RemoveAuditServiceSubscriptions();
            Finish();

        }
        protected override void OnStart()
        { 
            base.OnStart();
            // The token is kept in a field because the MvvmCross messenger drops a subscription
            // once its token is disposed or collected.
            _relatedPromptsCollapsedToken =  Messenger().Subscribe<RelatedPromptsCollapsedMessage>(OnRelatedPromptsCollapsed); 
        }
        protected override void OnStop()
        {
            base.OnStop(); 
            // A stop with no stored token does nothing, and clearing the field keeps a second stop
            // from unsubscribing again.
            if (_relatedPromptsCollapsedToken != null)
            {
                Messenger().Unsubscribe<RelatedPromptsCollapsedMessage>(_relatedPromptsCollapsedToken);
                _relatedPromptsCollapsedToken = null;
            } 
        }
    }
}
