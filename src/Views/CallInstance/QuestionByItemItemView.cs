/*
 * Shows the question-by-item list for one item as a full activity, using the same list layout and
 * adapter as the fragment form. OnCreate inflates and binds the list, builds a navigation drawer
 * from the view model's active-call feature list, wires the footer buttons and then starts the
 * async control load. Drawer selections are matched by title text, and each one either calls the
 * view model or launches an external app such as email, Google Drive or OneDrive. The
 * related-prompts-collapsed subscription lives only between OnStart and OnStop, where it keeps the
 * list's first visible row in place. Audit and annotation messages from BaseActivity are passed on
 * to the view model.
 */
using AndroidX.AppCompat.Widget;
using AndroidX.DrawerLayout.Widget;
using Zenvinex.Mobile.Fusion.Android.CustomView;
using Zenvinex.Mobile.Fusion.Android.Services.ExternalAppProvision;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords;
using Google.Android.Material.Navigation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Zenvinex.Mobile.Fusion.Android.Utilities;
using Java.Lang;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message.RelatedRecords;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.Grid;
using MvvmCross;
using MvvmCross.Binding.Extensions;
using MvvmCross.Presenters;
using MvvmCross.Plugin.Messenger;
using Xamarin.Essentials;
using NavigationView = Google.Android.Material.Navigation.NavigationView;
using View = Android.Views.View;
using Zenvinex.Mobile.Fusion.Android.Views.CallInstance.CallBackInterfaces;
using Zenvinex.Mobile.Fusion.Android.Views.TemplateSelectors;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;


namespace Zenvinex.Mobile.Fusion.Android.Views.CallInstance
{
    /// <summary>
    /// AdjustPan pans the window to keep the focused field visible when the soft keyboard opens,
    /// instead of resizing the layout.
    /// </summary>
    [Activity(ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.AdjustPan)]
    public class QuestionByItemItemView : BaseActivity, NavigationView.IOnNavigationItemSelectedListener
    {
        private IExternalAppInteractorService _externalAppInteractorService;
        /// <summary>
        /// Found in InitNavigationDrawer and found again after each drawer selection.
        /// </summary>
        private DrawerLayout _navigationDrawer;
        private NavigationView _navigationView;
        /// <summary>
        /// Each instance of this activity keeps its own token, set in OnStart and cleared in OnStop.
        /// </summary>
        private MvxSubscriptionToken _relatedPromptsCollapsedToken;

        /// <summary>
        /// Index of the first visible row, captured when related prompts collapse.
        /// </summary>
        private int _listViewPosition;
        private ListView _itemListView;

        /// <summary>
        /// A direct cast of the bound view model, so it throws if the view model is of another
        /// type.
        /// </summary>
        public QuestionByItemItemViewModel ParentViewModel => (QuestionByItemItemViewModel)base.ViewModel;

        protected override async void OnCreate(global::Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            _externalAppInteractorService = Mvx.IoCProvider.Resolve<IExternalAppInteractorService>();

            var view = this.BindingInflate(Resource.Layout.fragment_call_instance_question_by_item_item_list, null);
            _itemListView = view.FindViewById<ListView>(Resource.Id.call_instance_question_by_item_list);

            var adapter = new QuestionControlAdapter();
            _itemListView.Adapter = adapter.Create(this, BindingContext);
            // The content view must be set before InitNavigationDrawer and SetUserInterface,
            // because both look up views on the activity.
            SetContentView(view);
            InitNavigationDrawer();
            SetUserInterface();
            // The load runs last, after the list, drawer and toolbar are in place.
            await ParentViewModel.LoadAndroidItemControlViewModelsAsync();
        }

        public override void OnAuditAnswer(OnAuditAnswerMessage onAuditAnswerMessage)
        {
            // Overrides a BaseActivity hook and hands the audit message to the view model to open
            // the audit screen.
            ParentViewModel.ShowAuditScreen(onAuditAnswerMessage);
        }

        public override void OnAnnotationChange(OnAnnotationChangeMessage annotationChangeMessage)
        {
            // Passes the form, question and item identifiers and the audited flag to the view
            // model so it can refresh its audit data.
            ParentViewModel.RefreshAuditData(annotationChangeMessage.FormId, annotationChangeMessage.Questionid, annotationChangeMessage.ItemId, annotationChangeMessage.IsAudited);
        }

        private void InitNavigationDrawer()
        {
            _navigationDrawer = FindViewById<DrawerLayout>(Resource.Id.main_drawer_layout);
            _navigationView = FindViewById<NavigationView>(Resource.Id.main_drawer_navigation_view);
            _navigationView.SetNavigationItemSelectedListener(this);
            // Each entry's key becomes a menu title and its value names a drawable resource used
            // as that item's icon.
            var featureDict = ParentViewModel.ActiveCallFeatureList();

            var menu = _navigationView.Menu;

            // This relies on the menu starting empty, so that the item just added at index i is
            // the one GetItem(i) returns.
            for (int i = 0; i < featureDict.Count; i++)
            {
                var item = featureDict.ElementAt(i);
                menu.Add(item.Key);
                // GetIdentifier looks up the drawable by name in this package and returns 0 when
                // no drawable has that name.
                var resourceId = Resources.GetIdentifier(item.Value, "drawable", PackageName);
                menu.GetItem(i).SetIcon(resourceId);
                Typeface font = Typeface.CreateFromAsset(Assets, "fonts/Montserrat-Light.ttf");
                SpannableString title = new SpannableString(menu.GetItem(i).TitleFormatted.ToString());
                // The span covers the whole title. The title is rebuilt as a SpannableString so
                // that it can carry the custom typeface.
                title.SetSpan(new CustomTypefaceSpan("", font), 0, title.Length(), SpanTypes.InclusiveInclusive);
                menu.GetItem(i).SetTitle(title);
            }
            _navigationView.Invalidate();
        }

        public bool OnNavigationItemSelected(IMenuItem menuItem)
        {
            // Selections are matched by comparing the displayed title text with the Constants
            // values, so a menu title must equal its constant exactly.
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
            } else if (menuItem.TitleFormatted.ToString() == Constants.RELATED_RECORD_FEATURE_OBJECTIVE)
            {
                ParentViewModel.OpenRelatedRecordTab(LocalRelatedRecordTypeIdentifier.RecordTypeVisitObjective);
            } else if (menuItem.TitleFormatted.ToString() == Constants.RELATED_RECORD_FEATURE_CONTACTS)
            {
                ParentViewModel.OpenRelatedRecordTab(LocalRelatedRecordTypeIdentifier.RecordTypeVisitContact);
            }
            else if (menuItem.TitleFormatted.ToString() == Constants.USER_TARGET_REPORTS)
            {
                ParentViewModel.OnUserTargetReportButtonClick();
            } else if (menuItem.TitleFormatted.ToString() == Constants.PROMPT_FEATURE)
            {
                DisplayPromptsScreen();
            }
            else if (menuItem.TitleFormatted.ToString() == Constants.FIELDVIEW_FEATURE)
            {
                _externalAppInteractorService.OpenFieldviewStoreDashboard(this, ParentViewModel, ParentViewModel.TargetId);
            } else if (menuItem.TitleFormatted.ToString() == Constants.CALL_SUMMARY)
            {
                ParentViewModel.OpenCallSummaryPage();
            } else if (menuItem.TitleFormatted.ToString() == Constants.CALL_FOCUS)
            {
                ParentViewModel.ShowInternalFocusPlanViewModel(false);
            }
            // Every selection closes the drawers, even a title that matches no constant. Returning
            // true marks the item as handled.
            _navigationDrawer = FindViewById<DrawerLayout>(Resource.Id.main_drawer_layout);
            _navigationDrawer.CloseDrawers();

            return true;
        }

        private void DisplayPromptsScreen()
        {
            ParentViewModel.DisplayPromptsScreen();
        }

        private void SetUserInterface()
        {
            var toolbarFooter = FindViewById<Toolbar>(Resource.Id.toolbarFooter);
            var backBtn = toolbarFooter.FindViewById<RelativeLayout>(Resource.Id.zenranix_actionbar_back_btn);
            // The back button runs the OnBackPressed override below, which also removes the audit
            // subscriptions.
            backBtn.Click += (sender, args) => OnBackPressed();

            var featuresBtn = (RelativeLayout)toolbarFooter.FindViewById(Resource.Id.zenranix_actionbar_features_btn);
            featuresBtn.Click += (o, e) =>
            {
                // The null check stops a tap from doing anything if the drawer views were not
                // found.
                if (_navigationDrawer != null && _navigationView != null)
                {
                    _navigationDrawer.OpenDrawer(_navigationView);
                }
            };
        }

        private void OpenFilesPage() {
            // The view model receives the absolute path of this app's external files directory.
            var filesDir = GetExternalFilesDir(null).AbsolutePath;
            ParentViewModel.OpenFilesPage(filesDir);
        }

        private void OpenEmail()
        {
            try
            {
                // ActionMain with CategoryAppEmail asks Android to open the main screen of the
                // default email app. If no app handles it, StartActivity throws and the catch
                // shows a toast instead.
                var email = new global::Android.Content.Intent(global::Android.Content.Intent.ActionMain);
                email.AddCategory(global::Android.Content.Intent.CategoryAppEmail);
                StartActivity(email);
            }
            catch (System.Exception ex)
            {
                Toaster.LongToast(this, Resource.String.ToastUserWillSeeEmailMsg);
            }
        }

        public void OpenGoogleDrive()
        {
            // GetLaunchIntentForPackage returns null when the package is not installed or has no
            // launchable activity, and then a toast is shown.
            var appIntent = PackageManager.GetLaunchIntentForPackage("com.google.android.apps.docs");
            if (appIntent != null)
            {
                StartActivity(appIntent);
                return;
            }

            Toaster.LongToast(this, Resource.String.CAP_DRIVE_NOT_INSTALLED);
            return;
        }

        public void OpenOneDrive()
        {
            // The same launch-or-toast pattern as OpenGoogleDrive, using the OneDrive package name
            // and a literal message.
            var appIntent = PackageManager.GetLaunchIntentForPackage("com.microsoft.skydrive");
            if (appIntent != null)
            {
                StartActivity(appIntent);
                return;
            }

            Toaster.LongToastString(this, "One drive failed to open");
            return;
        }

        private void OnRelatedPromptsCollapsed(RelatedPromptsCollapsedMessage message)
        {
            SaveListViewPosition();
        }

        /// <summary>
        /// Reads the first visible row and selects it again at once, so the row at the top before
        /// the collapse stays at the top afterwards.
        /// </summary>
        private void SaveListViewPosition()
        {
            if (_itemListView != null)
            {
                _listViewPosition = _itemListView.FirstVisiblePosition;

                RestoreListViewPosition();
            }
        }

        private void RestoreListViewPosition()
        {
            _itemListView?.SetSelection(_listViewPosition);
        }
        
        protected override void OnStart()
        {
            base.OnStart();
            // A new token is stored on every start, so collapse messages are only handled while
            // the activity is started.
            _relatedPromptsCollapsedToken = Messenger().Subscribe<RelatedPromptsCollapsedMessage>(OnRelatedPromptsCollapsed);
        }

        protected override void OnStop()
        {
            base.OnStop();

            // This pairs with the OnStart subscription. Clearing the token means the next OnStart
            // starts fresh.
            if(_relatedPromptsCollapsedToken != null)
            {
                Messenger().Unsubscribe<RelatedPromptsCollapsedMessage>(_relatedPromptsCollapsedToken);
                _relatedPromptsCollapsedToken = null;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // File and audit subscriptions come from BaseActivity and are added on every resume.
            AddFileServiceSubscriptions();
            AddAuditServiceSubscriptions();
        }

        /// <summary>
        /// Back handling does not call the base method. It removes the audit subscriptions and then
        /// finishes this activity.
        /// </summary>
        public override void OnBackPressed()
        {
            RemoveAuditServiceSubscriptions();
            Finish();
        }
    }
}
