/*
 * An Android activity that shows a call's questions in a bound list, with a side navigation drawer
 * whose entries come from the view model's active feature list and are handled by matching their
 * title text. OnCreate inflates and binds the layout, attaches the question adapter, sets the
 * content view, builds the drawer and toolbar handlers, and only then awaits loading of the
 * question control view models. Audit and annotation messages are passed to the view model. A
 * messenger subscription, held in a static token, is added in OnStart and removed in OnStop. When
 * that subscription reports collapsed related prompts, the list's first visible row is read and
 * selected again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.DrawerLayout.Widget;
using Zenvinex.Mobile.Fusion.Android.CustomView;
using Zenvinex.Mobile.Fusion.Android.Services.ExternalAppProvision;
using Zenvinex.Mobile.Fusion.Android.Views.TemplateSelectors;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message.RelatedRecords;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.Grid;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Android.Utilities;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords;
using Google.Android.Material.Navigation;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Plugin.Messenger;

namespace Zenvinex.Mobile.Fusion.Android.Views.CallInstance
{
    /// <summary>
    /// Orientation and screen size changes are handled by the running activity instead of
    /// recreating it, and AdjustPan pans the window rather than resizing it when the soft keyboard
    /// opens.
    /// </summary>
    [Activity(ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.AdjustPan)]
    public class ItemByQuestionQuestionView 
        : BaseActivity, NavigationView.IOnNavigationItemSelectedListener
    {
        /// <summary>
        /// Casts the bound view model, so an InvalidCastException is thrown if this activity is
        /// bound to any other view model type.
        /// </summary>
        public new ItemByQuestionQuestionViewModel ParentViewModel => (ItemByQuestionQuestionViewModel)ViewModel;

        private DrawerLayout _navigationDrawer;
        private NavigationView _navigationView;

        private ListView _questionListView;
        /// <summary>
        /// Index of the first visible list row, written by SaveListViewPosition and applied by
        /// RestoreListViewPosition.
        /// </summary>
        private int _listViewPosition;

        /// <summary>
        /// Static, so the token is shared by every instance of this activity; OnStart overwrites it
        /// and OnStop clears it.
        /// </summary>
        private static MvxSubscriptionToken _relatedPromptsCollapsedToken;

        private IExternalAppInteractorService _externalAppInteractorService;

        /// <summary>
        /// Drawer and toolbar are wired before the await, so they are ready while the question view
        /// models load; control returns to Android at the await.
        /// </summary>
        protected override async void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            var view = this.BindingInflate(Resource.Layout.item_by_questions, null);

            _externalAppInteractorService = Mvx.IoCProvider.Resolve<IExternalAppInteractorService>();

            _questionListView = view.FindViewById<ListView>(Resource.Id.list_questions);

            // Create receives the activity and its binding context and returns the adapter the
            // ListView uses.
            var adapter = new QuestionControlAdapter();
            _questionListView.Adapter = adapter.Create(this, BindingContext);

            // Must come before InitNavigationDrawer and SetUserInterface, because their
            // FindViewById calls search the content view set here.
            SetContentView(view);

            InitNavigationDrawer();
            SetUserInterface();

            await ParentViewModel.LoadAndroidQuestionControlViewModelsAsync();
        }
             


        public override void OnAuditAnswer(OnAuditAnswerMessage onAuditAnswerMessage)
        {
             ParentViewModel.ShowAuditScreen(onAuditAnswerMessage);
        }

        public override void OnAnnotationChange(OnAnnotationChangeMessage annotationChangeMessage)
        {

            ParentViewModel.RefreshAuditData(formId: annotationChangeMessage.FormId, questionId: annotationChangeMessage.Questionid, parentRecordId: annotationChangeMessage.ItemId, isAudited: annotationChangeMessage.IsAudited);
        }


        #region Navigation Drawer
        private void InitNavigationDrawer()
        {
            _navigationDrawer = FindViewById<DrawerLayout>(Resource.Id.navigation_drawer);
            _navigationView = FindViewById<NavigationView>(Resource.Id.nav_view);
            _navigationView.SetNavigationItemSelectedListener(this);

            // Each key becomes a menu title and is later compared in OnNavigationItemSelected;
            // each value is the name of a drawable resource.
            Dictionary<string, string> dashboardClickableFeatures = ParentViewModel.ActiveCallFeatureList();
            IMenu menu = _navigationView.Menu;
            int length = dashboardClickableFeatures.Count;

            for (int i = 0; i < length; i++)
            {
                // Entries are taken in dictionary enumeration order, and GetItem(i) refers to the
                // item just added when the menu starts empty.
                var feature = dashboardClickableFeatures.ElementAt(i);

                menu.Add(feature.Key);  
                // GetIdentifier returns 0 when no drawable with that name exists in this package.
                int resId = Resources.GetIdentifier(feature.Value, "drawable", PackageName);
                menu.GetItem(i).SetIcon(resId);

                Typeface font = Typeface.CreateFromAsset(Assets, "fonts/Montserrat-Light.ttf");
                SpannableString title = new SpannableString(menu.GetItem(i).TitleFormatted.ToString());
                // The span covers the whole title, from 0 to its length; InclusiveInclusive also
                // applies it to text inserted at either end.
                title.SetSpan(new CustomTypefaceSpan("", font), 0, title.Length(), SpanTypes.InclusiveInclusive);
                menu.GetItem(i).SetTitle(title);
            }
            _navigationView.Invalidate();
        }

        /// <summary>
        /// Items are told apart only by their title text, so a title that matches no constant just
        /// closes the drawer. The Drive check is a separate if placed ahead of the else-if chain.
        /// Returning true marks the item as handled.
        /// </summary>
        public bool OnNavigationItemSelected(IMenuItem menuItem)
        {
            if (menuItem.TitleFormatted.ToString() == Constants.DRIVE_FEATURE)
                OpenGoogleDrive();
            if (menuItem.TitleFormatted.ToString() == Constants.ONEDRIVE_FEATURE)
                OpenOneDrive();
            else if (menuItem.TitleFormatted.ToString() == Constants.EMAIL_FEATURE)
                OpenEmail();
            else if (menuItem.TitleFormatted.ToString() == Constants.FILES_FEATURE)
                OpenFilesPage();
            else if (menuItem.TitleFormatted.ToString() == Constants.RELATED_RECORD_FEATURE_NOTE)
                ParentViewModel.OpenRelatedRecordTab(LocalRelatedRecordTypeIdentifier.RecordTypeVisitNote);
            else if (menuItem.TitleFormatted.ToString() == Constants.RELATED_RECORD_FEATURE_OBJECTIVE)
                ParentViewModel.OpenRelatedRecordTab(LocalRelatedRecordTypeIdentifier.RecordTypeVisitObjective);
            else if (menuItem.TitleFormatted.ToString() == Constants.RELATED_RECORD_FEATURE_CONTACTS)
                ParentViewModel.OpenRelatedRecordTab(LocalRelatedRecordTypeIdentifier.RecordTypeVisitContact);
            else if (menuItem.TitleFormatted.ToString() == Constants.USER_TARGET_REPORTS)
                ParentViewModel.OnUserTargetReportButtonClick();
            else if (menuItem.TitleFormatted.ToString() == Constants.PROMPT_FEATURE)
                DisplayPromptsScreen();
            else if (menuItem.TitleFormatted.ToString() == Constants.FIELDVIEW_FEATURE)
                _externalAppInteractorService.OpenFieldviewStoreDashboard(this, ParentViewModel, ParentViewModel.TargetId);
            else if (menuItem.TitleFormatted.ToString() == Constants.CALL_SUMMARY)
                ParentViewModel.OpenCallSummaryPage();
            else if (menuItem.TitleFormatted.ToString() == Constants.CALL_FOCUS)
                ParentViewModel.ShowInternalFocusPlanViewModel(false);

            _navigationDrawer = FindViewById<DrawerLayout>(Resource.Id.navigation_drawer);
            _navigationDrawer.CloseDrawers();
            return true;
        }

        private void DisplayPromptsScreen()
        {
            ParentViewModel.DisplayPromptsScreen();
        }

        private void SetUserInterface()
        {
            var actionBar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);

            // The back arrow runs the same path as the system back button, which removes audit
            // subscriptions and finishes the activity.
            actionBar.FindViewById<RelativeLayout>(Resource.Id.relative_back_arrow).Click += (sender, args) =>
            {
                OnBackPressed();
            };

            ((RelativeLayout)actionBar.FindViewById(Resource.Id.relative_nav)).Click += (o, e) =>
            {
                // Guards against a click arriving before InitNavigationDrawer has set both fields.
                if (_navigationDrawer != null && _navigationView != null)
                {
                    _navigationDrawer.OpenDrawer(_navigationView);
                }
            };
        }


        #endregion

        #region Navigationbar feature functions
        private void OpenFilesPage()
        {
            // Passes the absolute path of the app-specific external files root to the view model.
            var fullFileName = GetExternalFilesDir(null).AbsolutePath;
            ParentViewModel.OpenFilesPage(fullFileName);
        }

        private void OpenEmail()
        {
            try
            {
                // ActionMain with CategoryAppEmail asks Android for the device's email app; if
                // none can handle it, StartActivity throws and the catch shows a toast.
                var intent = new Intent(Intent.ActionMain);
                intent.AddCategory(Intent.CategoryAppEmail);
                StartActivity(intent);
            }
            catch (Exception)
            {
                Toaster.LongToast(this, Resource.String.offline_email_app_failed_to_open);
            }
        }
        public void OpenGoogleDrive()
        {
            // GetLaunchIntentForPackage returns null when the package is not installed or has no
            // launchable activity, which leads to the toast branch.
            Intent intent = PackageManager.GetLaunchIntentForPackage("com.google.android.apps.docs");
            if (intent != null)
            {
                StartActivity(intent);
            }
            else
            {
                Toaster.LongToast(this, Resource.String.offline_drive_failed_to_open);
            }
        }
        public void OpenOneDrive()
        {
            Intent intent = PackageManager.GetLaunchIntentForPackage("com.microsoft.skydrive");

            if (intent != null)
            {
                StartActivity(intent);
            }
            else
            {
                // Unlike the other failure toasts, this one shows literal text instead of a string
                // resource.
                Toaster.LongToastString(this, "One drive failed to open");
            }
        }

        #endregion

        #region Messenger Events

        private void OnRelatedPromptsCollapsed(RelatedPromptsCollapsedMessage message)
        {
            SaveListViewPosition();
        }

        /// <summary>
        /// Reads the first visible row and immediately selects it again, keeping that row at the
        /// top after collapsed prompts change the list's row heights.
        /// </summary>
        private void SaveListViewPosition()
        {
            if(_questionListView != null)
            {
                _listViewPosition = _questionListView.FirstVisiblePosition;
                RestoreListViewPosition();
            }
        }

        private void RestoreListViewPosition()
        {
            _questionListView?.SetSelection(_listViewPosition);
        }

        #endregion

        #region Overrides
        /// <summary>
        /// Pairs with the unsubscribe in OnStop, so collapse messages are handled only between
        /// start and stop.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            _relatedPromptsCollapsedToken = Messenger().Subscribe<RelatedPromptsCollapsedMessage>(OnRelatedPromptsCollapsed);
        }

        protected override void OnStop()
        {
            base.OnStop();

            // The null check lets OnStop run when no subscription is held, and clearing the token
            // keeps a later stop from unsubscribing twice.
            if(_relatedPromptsCollapsedToken != null)
            {
                Messenger().Unsubscribe<RelatedPromptsCollapsedMessage>(_relatedPromptsCollapsedToken);
                _relatedPromptsCollapsedToken = null;
            }
        }

        /// <summary>
        /// File and audit subscriptions are added on every resume; audit subscriptions are removed
        /// only in OnBackPressed.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            AddFileServiceSubscriptions();
            AddAuditServiceSubscriptions();
        }

        /// <summary>
        /// The base implementation is not called; audit subscriptions are removed first, then
        /// Finish closes the activity directly.
        /// </summary>
        public override void OnBackPressed()
        {
            RemoveAuditServiceSubscriptions();
            Finish();
        }
        #endregion
    }
}
