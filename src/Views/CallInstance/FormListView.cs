/*
 * Activity for a single call's form list. OnCreate inflates the layout, creates the detail
 * fragments, binds the footer toolbar and builds a navigation drawer from the view model's active
 * feature list. On tablets it registers with the custom presenter for a fixed set of view model
 * types, and Show routes each matching request to DisplayFragment so the detail appears in this
 * screen's panes; on phones Show declines every request. Drawer items and footer buttons call back
 * into FormListViewModel, and SaveCall runs a fixed sequence of checks before showing a save
 * dialog. Related-record row buttons reach the [Export] handlers by layout click names; each reads
 * the record id from the row and passes it to the holder fragment's view model.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.DrawerLayout.Widget;
using AndroidX.Fragment.App;
using Zenvinex.Mobile.Fusion.Android.CustomView;
using Zenvinex.Mobile.Fusion.Android.Services.ExternalAppProvision;
using Zenvinex.Mobile.Fusion.Android.Utilities;
using Zenvinex.Mobile.Fusion.Android.Views.Dialogs.DialogFragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.AuditFragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.ObjectiveFragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.RelatedRecordContactFragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.RelatedRecordNoteFragments;
using Zenvinex.Mobile.Fusion.Android.Views.RelatedRecordsFragments.ObjectiveFragments;
using Zenvinex.Mobile.Fusion.Android.Views.RelatedRecordsFragments.ObservationFragments;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Calls;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Content.Prompts;
using Zenvinex.Mobile.Fusion.Core.Services.RelatedRecordsService;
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
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;


namespace Zenvinex.Mobile.Fusion.Android.Views.CallInstance
{
	/// <summary>
	/// Form list view.
	/// </summary>
	[Activity(
	ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation,
	WindowSoftInputMode = SoftInput.AdjustPan,
	Theme = "@style/AppTheme")]
	public partial class FormListView : BaseActivity, IFragmentHost, NavigationView.IOnNavigationItemSelectedListener
	{
		/// <summary>
		/// Detail fragments are created once per LoadFragments call and kept here, so later
		/// presenter requests and message handlers reuse the same instances.
		/// </summary>
		private FragmentSurvey _surveyViewFragment;
		private FragmentFormList _formListFragment;
		private GridItemLandingPageFragment _gridLandingPageFragment;
		private FragmentFileList _fileListFragment;
		private FragmentPromptsList _promptsListFragment;
		private FragmentRelatedRecordsHolder _relatedRecordsHolderFragment;
		private ObjectiveCreatorFragment _objectiveCreatorFragment;
		private RelatedRecordCommentsFragment _objectiveCommentsFragment;
		private ObjectiveStatusFragment _objectiveStatusFragment;
		private ObjectiveAmendFragment _objectiveAmendFragment;
		private NoteCreatorFragment _noteCreatorFragment;
		private Views.RelatedRecordsFragments.ObjectiveFragments.NoteViewerFragment _noteViewerFragment;
		private Views.RelatedRecordsFragments.ObjectiveFragments.NoteStatusFragment _noteStatusFragment;
		private FragmentContactCreator _contactCreatorFragment;
		private FragmentContactAmend _contactAmendFragment;
		private FragmentContactStatus _contactStatusFragment;
		private FragmentAudit _auditFragment;
		private FragmentAuditLandscapePhotoAnnotate _auditLandscapePhotoAnnotateFragment;
		private FragmentAuditPortraitPhotoAnnotate _auditPortraitPhotoAnnotateFragment;
		private FragmentObservationsHolder _observationsHolderFragment;
		private FragmentObservationCreator _observationCreatorFragment;
		private DrawerLayout _navigationDrawer;
		private NavigationView _navigationView;
		private Toolbar _toolbarFooter;
		/// <summary>
		/// Holds the view model instance taken from the most recent request handled by Show.
		/// </summary>
		private IMvxViewModel _viewModel;
		/// <summary>
		/// Resolved in OnCreate and used only when the drawer's external store dashboard item is
		/// chosen.
		/// </summary>
		private IExternalAppInteractorService _externalAppInteractorService;

		/// <summary>
		/// Casts the bound ViewModel directly, so an activity bound to any other view model type
		/// throws InvalidCastException on first access.
		/// </summary>
		public FormListViewModel ParentViewModel
		{
			get
			{
				return (FormListViewModel)ViewModel;
			}
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			// Resolved before the layout is set, so the service is ready before any drawer item
			// can be selected.
			_externalAppInteractorService = Mvx.IoCProvider.Resolve<IExternalAppInteractorService>();
			// Must come before every later step, because they look up views and fragment frames in
			// this layout.
			SetContentView(Resource.Layout.FormList);
			// Fragments are created and this activity is registered with the presenter before
			// either branch below asks the view model to show something, so tablet requests route
			// back to Show.
			LoadFragments();
			SetUserInterface();
			InitNavigationDrawer();

			// When the view model wants target prompts first, subscriptions are set up and the
			// call-level prompts view is shown for the current call's target, and the form and
			// tombstone logic below is skipped.
			if(ParentViewModel.DisplayTargetPrompts())
			{
				ParentViewModel.ManageSubscriptions();
				ParentViewModel.ShowPromptsView(PromptLevel.Call, ParentViewModel.CurrentCall.TargetId);
			}
			else
			{
				if (!ParentViewModel.IsTombstoneRestoreInProgress)
				{
					if (DeviceHelper.IsTabletIdiom)
					{
						// Only on tablets is the first form chosen at start, which fills the
						// detail pane next to the list.
						ParentViewModel.SetFirstFormCommand.Execute();
					}

					ParentViewModel.ManageSubscriptions();
				}
				else
				{
					// The flag is cleared before recreating; a view model that still carried it
					// would send the new OnCreate down this branch again.
					ParentViewModel.IsTombstoneRestoreInProgress = false;
					RecreateActivity();
				}
			}
		}

		/// <summary>
		/// Reuses the existing list fragment when there is one, rebinds it to this activity's view
		/// model, and puts it in the two-pane list frame with Replace, which removes any fragment
		/// already in that frame.
		/// </summary>
		private void SetFormListFragment()
		{
			if(_formListFragment == null)
			{
				_formListFragment = new FragmentFormList();
			}

			_formListFragment.ViewModel = (FormListViewModel)base.ViewModel;

			var ft = SupportFragmentManager.BeginTransaction();

			ft.Replace(Resource.Id.frame_for_list_view_in_two_pane, _formListFragment);
			ft.Commit();
		}

		public void RecreateActivity()
		{
			this.Recreate();
		}

		/// <summary>
		/// Each call makes new instances of the listed detail fragments and drops any earlier ones.
		/// It then places the list fragment and registers with the presenter.
		/// </summary>
		public void LoadFragments()
		{
			_gridLandingPageFragment = new GridItemLandingPageFragment();
			_fileListFragment = new FragmentFileList();
			_surveyViewFragment = new FragmentSurvey();
			_promptsListFragment = new FragmentPromptsList();
			_relatedRecordsHolderFragment = new FragmentRelatedRecordsHolder();
			_objectiveCreatorFragment = new ObjectiveCreatorFragment();
			_objectiveCommentsFragment = new RelatedRecordCommentsFragment();
			_objectiveStatusFragment = new ObjectiveStatusFragment();
			_noteCreatorFragment = new NoteCreatorFragment();
			_noteViewerFragment = new Views.RelatedRecordsFragments.ObjectiveFragments.NoteViewerFragment();
			_noteStatusFragment = new Views.RelatedRecordsFragments.ObjectiveFragments.NoteStatusFragment();
			_objectiveAmendFragment = new ObjectiveAmendFragment();
			_auditFragment = new FragmentAudit();
			_auditLandscapePhotoAnnotateFragment = new FragmentAuditLandscapePhotoAnnotate();
			_auditPortraitPhotoAnnotateFragment = new FragmentAuditPortraitPhotoAnnotate();
			_observationsHolderFragment = new FragmentObservationsHolder();
			_observationCreatorFragment = new FragmentObservationCreator();

			SetFormListFragment();
			RegisterForDetailRequests();
		}

		/// <summary>
		/// Adds one menu item per active feature, in the order the list gives. The key is the item
		/// title and the value is a drawable resource name looked up at runtime.
		/// </summary>
		private void InitNavigationDrawer()
		{
			_navigationDrawer = FindViewById<DrawerLayout>(Resource.Id.call_instance_drawer);
			_navigationView = FindViewById<NavigationView>(Resource.Id.nav_view_call_instance);
            
			// Setting the activity as listener sends every item tap to OnNavigationItemSelected.
			_navigationView.SetNavigationItemSelectedListener(this);
			
			var activeFeatures = ParentViewModel.ActiveCallFeatureList();
			var menu = _navigationView.Menu;

			// GetItem(i) assumes the menu started empty, so the item added on pass i sits at index
			// i; items already in the menu would put icons and fonts on the wrong entries.
			for(var i = 0; i < activeFeatures.Count; i++)
			{
				var featureItem = activeFeatures.ElementAt(i);
				menu.Add(featureItem.Key); 
                // For a value such as "ic_notes", GetIdentifier returns that drawable's id, or 0
                // when no drawable of that name exists in the package.
                var iconResourceId = Resources.GetIdentifier(featureItem.Value, "drawable", PackageName);
				menu.GetItem(i).SetIcon(iconResourceId);

				// The asset font is loaded once per item, inside the loop.
				Typeface font = Typeface.CreateFromAsset(Assets, "fonts/Montserrat-Light.ttf");
				var title = new SpannableString(menu.GetItem(i).TitleFormatted.ToString());
				// The span covers the whole title, from 0 to its length; ExclusiveExclusive keeps
				// text later inserted at either edge from taking the font.
				title.SetSpan(new CustomTypefaceSpan("", font), 0, title.Length(), SpanTypes.ExclusiveExclusive);
				menu.GetItem(i).SetTitle(title);

			}
			_navigationView.Invalidate();
		}

		/// <summary>
		/// Handles the selection of a navigation drawer item.
		/// </summary>
		/// <param name="menuItem">Menu item.</param>
		public bool OnNavigationItemSelected(IMenuItem menuItem)
		{
			// Dispatch compares the item's title text with feature constants, so the keys from
			// ActiveCallFeatureList must equal these constants exactly for a tap to do anything.
			if (menuItem.TitleFormatted.ToString() == Constants.DRIVE_FEATURE)
			{
				OpenGoogleDrive();
			} if (menuItem.TitleFormatted.ToString() == Constants.ONEDRIVE_FEATURE)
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
				// Shows the same call-level prompts view that OnCreate can open at start.
				ParentViewModel.ShowPromptsView(PromptLevel.Call, ParentViewModel.CurrentCall.TargetId);
			}
			else if (menuItem.TitleFormatted.ToString() == Constants.FIELDVIEW_FEATURE)
			{
				// Passes this activity as the context together with the view model and the call's
				// target id.
				_externalAppInteractorService.OpenFieldviewStoreDashboard(this, ParentViewModel, ParentViewModel.TargetId);
			}
			else if (menuItem.TitleFormatted.ToString() == Constants.USER_TARGET_REPORTS)
			{
				ParentViewModel.OnUserTargetReportButtonClick();
			}
			else if (menuItem.TitleFormatted.ToString() == Constants.CALL_SUMMARY)
			{
				ParentViewModel.OpenCallSummaryPageFromToolbar();
			}
			else if (menuItem.TitleFormatted.ToString() == Constants.CALL_FOCUS)
			{
				ParentViewModel.ShowInternalFocusPlanViewModel(false);
			}

			// The drawer closes after every selection, including titles that match no branch.
			// Returning true marks the item as handled.
			_navigationDrawer = FindViewById<DrawerLayout>(Resource.Id.call_instance_drawer);
			_navigationDrawer.CloseDrawers();
			return true;
		}

		/// <summary>
		/// Sets the user interface.
		/// </summary>
		private void SetUserInterface()
		{
			// The submit and features buttons are wired on all devices. The features handler
			// checks the drawer fields at click time, because InitNavigationDrawer runs after this
			// method.
			_toolbarFooter = FindViewById<Toolbar>(Resource.Id.footer_toolbar);
			((LinearLayout)_toolbarFooter.FindViewById(Resource.Id.submit_button)).Click += (o, e) =>
			{
				SaveCall();
			};
			((LinearLayout)_toolbarFooter.FindViewById(Resource.Id.features_button)).Click += (o, e) =>
			{
				if (_navigationDrawer != null && _navigationView != null)
				{
					_navigationDrawer.OpenDrawer(_navigationView);
				}
			};

			#region Related Records 

			// Phones keep the footer's related-record shortcuts as the layout defines them, with
			// no click handlers attached.
			if (DeviceHelper.IsPhoneIdiom)
			{
				return;
			}

			var activeFeatures = ParentViewModel.ActiveCallFeatureList();

			// With no feature list, the shortcuts stay visible but do nothing.
			if (activeFeatures == null)
			{
				return;
			}

			var addObjective = (LinearLayout)_toolbarFooter.FindViewById(Resource.Id.related_record_objectives);
			addObjective.Click += ((sender,e) =>
			{
				ParentViewModel.OpenRelatedRecordTab(LocalRelatedRecordTypeIdentifier.RecordTypeVisitObjective);
			});

			// Each shortcut is wired first and then hidden when its feature key is missing.
			if (!activeFeatures.ContainsKey(Constants.RELATED_RECORD_FEATURE_OBJECTIVE))
				addObjective.Visibility = ViewStates.Gone;

			var addNote = (LinearLayout)_toolbarFooter.FindViewById(Resource.Id.related_record_notes);
			addNote.Click += ((sender, e) =>
			{
				ParentViewModel.OpenRelatedRecordTab(LocalRelatedRecordTypeIdentifier.RecordTypeVisitNote);
			});
			
			if (!activeFeatures.ContainsKey(Constants.RELATED_RECORD_FEATURE_NOTE))
				addNote.Visibility = ViewStates.Gone;

			var addContact = (LinearLayout)_toolbarFooter.FindViewById(Resource.Id.related_record_contacts);
			addContact.Click += ((sender, e) =>
			{
				ParentViewModel.OpenRelatedRecordTab(LocalRelatedRecordTypeIdentifier.RecordTypeVisitContact);
			});
			if (!activeFeatures.ContainsKey(Constants.RELATED_RECORD_FEATURE_CONTACTS))
				addContact.Visibility = ViewStates.Gone;

			// The divider is hidden only when all three features are missing. For example, with
			// only the note feature active, objectives and contacts are hidden but the divider
			// stays.
			if (!activeFeatures.ContainsKey(Constants.RELATED_RECORD_FEATURE_OBJECTIVE)
			    && !activeFeatures.ContainsKey(Constants.RELATED_RECORD_FEATURE_NOTE)
			    && !activeFeatures.ContainsKey(Constants.RELATED_RECORD_FEATURE_CONTACTS))
			{
				var addDivider = (LinearLayout)_toolbarFooter.FindViewById(Resource.Id.related_record_dvider);
				addDivider.Visibility = ViewStates.Gone;
			}
			#endregion
		}

		/// <summary>
		/// Saves the forms.
		/// </summary>
		private void SaveCall()
		{
			// Checks run in a fixed order, and each blocking check returns after showing its
			// dialog. A retained call is refused before any objective or form check.
			if(ParentViewModel.InRetainedState())
			{
				const string title = "Saving not allowed";
				const string message = "The call could not be saved as it it currently in a retained state until an answer change is detected";
				var callSavePopupDialogFragment = new SaveCallPopupDialogFragment(this, title, message, ParentViewModel, false, false);
				callSavePopupDialogFragment.Show(SupportFragmentManager, null);
				return;
			}

			RelatedRecordsService.RelatedRecordUpdateState relatedRecordUpdateState;
			// Objectives are checked only when objective creation is on and the call is not a
			// quote.
			if (ParentViewModel.CurrentCall.EnableRelatedRecordObjectiveCreation
			    && ParentViewModel.CurrentCall.CallType != CallType.Quote)
			{
				relatedRecordUpdateState = ParentViewModel.RelatedRecordObjectivesUpdated(ParentViewModel.CurrentCall.TargetId, ParentViewModel.CurrentCall.ProjectId);
				// Both states block the save, and each gets its own message. Any other state lets
				// the save go on to the form check.
				if (relatedRecordUpdateState == RelatedRecordsService.RelatedRecordUpdateState.StatusUpdateNeeded
				    || relatedRecordUpdateState == RelatedRecordsService.RelatedRecordUpdateState.NoDataUpdated)
				{
					const string title = "Could not save";
					var message = relatedRecordUpdateState == RelatedRecordsService.RelatedRecordUpdateState.StatusUpdateNeeded
						? "The call could not be saved - an objective need to be updated. Please review"
						: "The call could not be saved - an objective is due and it is still open. Please review";
					var callSavePopupDialogFragment = new SaveCallPopupDialogFragment(this, title, message, ParentViewModel, false, false);
					callSavePopupDialogFragment.Show(SupportFragmentManager, null);
					return;
				}
			}

			// Only InProgressAllRequestedQuestionsAnswered passes true as the fifth dialog
			// argument. Every state other than the two named ones gets the incomplete-forms
			// message.
			var formState = ParentViewModel.FormsComplete();

			if(formState == FormListViewModel.FormState.Completed)
			{
				var title = Resources.GetString(Resource.String.dialog_title_done);
				var message = GetString(Resource.String.dialog_message_all_forms_completed);
				var callSavePopupDialogFragment = new SaveCallPopupDialogFragment(this, title, message , ParentViewModel, false, false);
				callSavePopupDialogFragment.Show(SupportFragmentManager, null);
			}
			else if(formState == FormListViewModel.FormState.InProgressAllRequestedQuestionsAnswered)
			{
				var title = Resources.GetString(Resource.String.dialog_title_requested_questions_answered);
				var message = Resources.GetString(Resource.String.message_all_requested_questions_answered);
				var callSavePopupDialogFragment = new SaveCallPopupDialogFragment(this, title, message, ParentViewModel, true, false);
				callSavePopupDialogFragment.Show(SupportFragmentManager, null);
			}
			else
			{
				var title = Resources.GetString(Resource.String.dialog_title_done);
				var message = Resources.GetString(Resource.String.message_forms_incomplete);
				var callSavePopupDialogFragment = new SaveCallPopupDialogFragment(this, title, message, ParentViewModel, false, false);
				callSavePopupDialogFragment.Show(SupportFragmentManager, null);
			}
		}

		/// <summary>
		/// Opens the files page.
		/// </summary>
		private void OpenFilesPage()
		{
			// Passing null asks for the root of the app's own external files directory, whose
			// absolute path is handed to the view model for the files page.
			var activityExternalFilesDir = GetExternalFilesDir(null);
			var directoryGeneratedForAppUse = activityExternalFilesDir.AbsolutePath;
			ParentViewModel.OpenFilesPage(directoryGeneratedForAppUse);
		}

		private void OpenEmail()
		{
			try
			{
				// ActionMain with CategoryAppEmail asks the system for the device's email app. Any
				// exception from StartActivity, such as no matching app, ends in a toast.
				var intent = new Intent(Intent.ActionMain);
				intent.AddCategory(Intent.CategoryAppEmail);
				StartActivity(intent);
			}
			catch(Exception)
			{
				Toaster.LongToast(this, Resource.String.email_feature_disabled_error);
			}
		}

		public void OpenGoogleDrive()
		{
			// GetLaunchIntentForPackage returns null when the package is not installed or has no
			// launchable activity, and that case shows a toast.
			var intent = this.PackageManager.GetLaunchIntentForPackage("com.google.android.apps.docs");
			if (intent != null)
			{
				// We found the activity now start the activity
				this.StartActivity(intent);
			}
			else
			{
				Toaster.LongToast(this, Resource.String.google_drive_failed_to_load_error);
			}
		}

		public void OpenOneDrive()
		{
			// Same pattern as OpenGoogleDrive, using a different package name.
			var intent = this.PackageManager.GetLaunchIntentForPackage("com.microsoft.skydrive");
			if (intent != null)
			{
				// We found the activity now start the activity
				this.StartActivity(intent);
			}
			else
			{
				Toaster.LongToastString(this, "One drive failed to open");
			}
		}

		/// <summary>
		/// Leaves the call as incomplete and returns to the dashboard.
		/// </summary>
		public override void OnBackPressed()
		{
			ParentViewModel.OnCallIncompleteDashboardHome();
		}

		/// <summary>
		/// Presenter callback. Returning false leaves the request unhandled by this host, which is
		/// always the case on phones and for types the validator rejects.
		/// </summary>
		public bool Show(MvvmCross.ViewModels.MvxViewModelRequest request)
		{
			if (DeviceHelper.IsPhoneIdiom)
			{
				return false;
			}

			if (!ViewModelRequestTypeValidator.ValidSurveyViewViewModelType(request.ViewModelType))
			{
				return false;
			}

			try
			{
				// The as cast gives null for a request that is not an instance request. The
				// dereference then throws, and the catch returns false.
				var instanceRequest = request as MvxViewModelInstanceRequest;
				_viewModel = instanceRequest.ViewModelInstance;
				// A type that passes the validator but has no branch here still returns true with
				// nothing displayed.
				if(request.ViewModelType == typeof(SurveyViewModel))
				{
					DisplayFragment(FragmentType.QuestionListFragment, _viewModel);
				}
				else if(request.ViewModelType == typeof(GridLandingPageViewModel))
				{
					DisplayFragment(FragmentType.GridLandingPagefragment, _viewModel);
				}
				else if(request.ViewModelType == typeof(FileListViewModel))
				{
					DisplayFragment(FragmentType.FileListFragment, _viewModel);
				}
				else if(request.ViewModelType == typeof(PromptsListViewModel))
				{
					DisplayFragment(FragmentType.PromptsListFragment, _viewModel);
				}
				else if (request.ViewModelType == typeof(RelatedRecordsHolderViewModel))
				{
					// The related-records holder view model maps to the ObjectivesHolder fragment
					// kind.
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
				else if(request.ViewModelType == typeof(AuditViewModel))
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
				else if(request.ViewModelType == typeof(ContactAmendViewModel))
				{
					DisplayFragment(FragmentType.ContactAmend, _viewModel);
				}
				else if(request.ViewModelType == typeof(ContactStatusViewModel))
				{
					DisplayFragment(FragmentType.ContactStatus, _viewModel);
				}
				else if (request.ViewModelType == typeof(SmartLinkSelectionMenuViewModel))
				{
					DisplayFragment(FragmentType.SmartLinkMenu, _viewModel);
				}
			}
			catch(Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Registers exactly the 21 view model types that Show has branches for. A new detail type
		/// needs a branch in Show, a Register call here and acceptance by the validator.
		/// </summary>
		private void RegisterForDetailRequests()
		{
			var customPresenter = Mvx.IoCProvider.Resolve<ICustomPresenter>();
			// Runs from LoadFragments and again on every OnResume, so the presenter points at the
			// activity instance that is currently resumed.
			customPresenter.Register(typeof(SurveyViewModel), this);
		    customPresenter.Register(typeof(GridLandingPageViewModel), this);
		    customPresenter.Register(typeof(FileListViewModel), this);
			customPresenter.Register(typeof(PromptsListViewModel), this);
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

		/// <summary>
		/// First removes the annotate fragment named in the message, then refreshes photo sources
		/// on the audit and observation creator view models if they are bound.
		/// </summary>
		public override void OnPhotoAnnotationChange(OnPhotoAnnotationChangeMessage photoAnnotationChangeMessage)
		{
			PopBackStack(photoAnnotationChangeMessage.FragmentTag);
			if(_auditFragment != null)
			{
				if(_auditFragment.ViewModel != null)
				{
					(_auditFragment.ViewModel as AuditViewModel).RefreshPhotoTemplateSources();
				}
			}
			if(_observationCreatorFragment != null)
			{
				if(_observationCreatorFragment.ViewModel != null)
				{
					(_observationCreatorFragment.ViewModel as ObservationCreatorViewModel).RefreshPhotoTemplateSources();
				}
			}
		}

		/// <summary>
		/// Annotations are refreshed only when the survey fragment has a view model, but the
		/// message's form is entered in every case.
		/// </summary>
		public override void OnAnnotationChange(OnAnnotationChangeMessage annotationChangeMessage)
		{
			if (_surveyViewFragment != null && _surveyViewFragment.ViewModel != null)
			{
				var surveyViewModel = (_surveyViewFragment.ViewModel as SurveyViewModel);
				ParentViewModel.RefreshAuditAnnotations(surveyViewModel, annotationChangeMessage.FormId, annotationChangeMessage.Questionid, annotationChangeMessage.IsAudited);
			}

			ParentViewModel.EnterForm(annotationChangeMessage.FormId);
		}

		public override void OnAuditAnswer(OnAuditAnswerMessage onAuditAnswerMessage)
		{
			ParentViewModel.ShowAuditScreen(onAuditAnswerMessage);
		}

		/// <summary>
		/// Scans the back stack so a pop is requested only when an entry with this name exists. A
		/// missing tag leaves the stack unchanged.
		/// </summary>
		private void PopBackStack(string fragmentTag)
		{
			for(var i = 0; i < SupportFragmentManager.BackStackEntryCount; i++)
			{
				if(SupportFragmentManager.GetBackStackEntryAt(i).Name == fragmentTag)
				{
					// An inclusive pop takes the named entry along with
					// everything above it.
					SupportFragmentManager.PopBackStack(fragmentTag, (int)PopBackStackFlags.Inclusive);
					break;
				}
			}
		}

		#region Related Records Functionality Code

		/// <summary>
		/// [Export] exposes the method to Java under this name, so a layout onClick attribute can
		/// call it. Renaming the method breaks that link.
		/// </summary>
		[Export]
		public void OnChangeNoteStatus(View v)
		{
			if (_relatedRecordsHolderFragment != null)
			{
				// The tapped view sits two RelativeLayouts below the row that holds the identifier
				// TextView. A different nesting breaks the casts, and the text must parse as an
				// Int32.
				var relatedRecordId = ((RelativeLayout)((RelativeLayout)v.Parent).Parent).FindViewById<TextView>(Resource.Id.textview_relatedrecord_identifier).Text;

				_relatedRecordsHolderFragment.ViewModel.ShowObjectiveNoteViewModel(Int32.Parse(relatedRecordId));
			}
		}

		[Export]
		public void OnViewNewNoteData(View v)
		{
			// Both note buttons climb to the same row and differ only in whether new or current
			// note data is shown.
			var row = (RelativeLayout)((RelativeLayout)v.Parent).Parent;
			ViewNote(row, LocalRelatedRecordTypeIdentifier.NewDataNote);
		}

		[Export]
		public void OnViewCurrentNoteData(View v)
		{
			var row = (RelativeLayout)((RelativeLayout)v.Parent).Parent;
			ViewNote(row, LocalRelatedRecordTypeIdentifier.CurrentDataNote);
		}

		private void ViewNote(View v, LocalRelatedRecordTypeIdentifier localRelatedRecordTypeIdentifier)
		{
			// Expects the row view and reads the record id from the identifier TextView inside it.
			var relatedRecordId = v.FindViewById<TextView>(Resource.Id.textview_relatedrecord_identifier).Text;
			_relatedRecordsHolderFragment.ViewModel.ShowNoteViewerScreen(Int32.Parse(relatedRecordId), localRelatedRecordTypeIdentifier);
		}

		[Export]
		public void OnViewComments(View v)
		{
			// This button is a direct child of the row, so only one parent level is climbed.
			var relatedRecordId = ((RelativeLayout)v.Parent).FindViewById<TextView>(Resource.Id.textview_relatedrecord_identifier).Text;
			_relatedRecordsHolderFragment.ViewModel.ShowObjectiveCommentsScreen(Int32.Parse(relatedRecordId));
		}

		[Export]
		public void OnChangeObjectiveStatus(View v)
		{
			// Same one-level lookup as OnViewComments, opening the objective status screen
			// instead.
			var relatedRecordId = ((RelativeLayout)v.Parent).FindViewById<TextView>(Resource.Id.textview_relatedrecord_identifier).Text;
			_relatedRecordsHolderFragment.ViewModel.ShowObjectiveStatusViewModel(Int32.Parse(relatedRecordId));
		}

		[Export]
		public void EditCreatedObjective(View v)
		{
			var relatedRecordId = ((RelativeLayout)((RelativeLayout)v.Parent).Parent).FindViewById<TextView>(Resource.Id.textview_relatedrecord_identifier).Text;
			// The ?. skips the screen call when the holder is null, but the id is still read and
			// parsed before that.
			_relatedRecordsHolderFragment?.ViewModel.ShowEditorModeObjectivesCreatorScreen(Int32.Parse(relatedRecordId));
		}

		[Export]
		public void EditCreatedContact(View v)
		{
			var relatedRecordId = ((RelativeLayout)((RelativeLayout)v.Parent).Parent).FindViewById<TextView>(Resource.Id.textview_relatedrecord_identifier).Text;
			_relatedRecordsHolderFragment?.ViewModel.ShowEditorModeContactCreatorScreen(Int32.Parse(relatedRecordId));
		}

		[Export]
		public void AmendCurrentContact(View v)
		{
			var relatedRecordId = ((RelativeLayout)((RelativeLayout)v.Parent).Parent).FindViewById<TextView>(Resource.Id.textview_relatedrecord_identifier).Text;
			_relatedRecordsHolderFragment?.ViewModel.ShowContactAmendScreen(Int32.Parse(relatedRecordId));
		}

		[Export]
		public void OnChangeContactStatus(View v)
		{
			var relatedRecordId = ((RelativeLayout)((RelativeLayout)v.Parent).Parent).FindViewById<TextView>(Resource.Id.textview_relatedrecord_identifier).Text;
			_relatedRecordsHolderFragment?.ViewModel.ShowContactStatusViewModel(Int32.Parse(relatedRecordId));
		}

		[Export]
		public void EditCreatedNote(View v)
		{
			if (_relatedRecordsHolderFragment != null)
			{
				var relatedRecordId = ((RelativeLayout)((RelativeLayout)v.Parent).Parent).FindViewById<TextView>(Resource.Id.textview_relatedrecord_identifier).Text;
				_relatedRecordsHolderFragment.ViewModel.ShowEditorModeNoteCreatorScreen(Int32.Parse(relatedRecordId));
			}
		}

		[Export]
		public void DeleteCreatedRelatedRecord(View v)
		{
			if (_relatedRecordsHolderFragment != null)
			{
				// The id text is read once, before the dialog opens, and the Yes handler uses that
				// captured string.
				var textView = ((RelativeLayout)((RelativeLayout)v.Parent).Parent).FindViewById<TextView>(Resource.Id.textview_relatedrecord_identifier);
				string relatedRecordId = textView.Text;

				var alert = new AlertDialog.Builder(this);
				var title = Resources.GetString(Resource.String.new_related_records_delete_dialog_title);
				var message = Resources.GetString(Resource.String.new_related_records_delete_dialog_message);
				alert.SetTitle(title);
				alert.SetMessage(message);
				// The dialog cannot be cancelled, so the user must choose Yes or No.
				alert.SetCancelable(false);

				//Listen for Yes
				alert.SetPositiveButton(Resource.String.generic_yes, (senderAlert, args) =>
				{
					//Delete
					_relatedRecordsHolderFragment.ViewModel.DeleteNewRelatedRecordData(Int32.Parse(relatedRecordId));

					// After the delete, the reload broadcast lets views showing new related-record
					// data update.
					ParentViewModel.BroadcastReloadNewRelatedRecordData();
				});

				//Listen for No
				alert.SetNegativeButton(Resource.String.generic_no, DismissDialog);

				var dialog = alert.Create();
				// The transparent background drawable shows only the dialog's own layout.
				dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

				// Show is posted to the UI thread.
				RunOnUiThread(() =>
				{
					dialog.Show();
				});
			}
			else
			{
				// With no holder fragment nothing is deleted, and a toast is shown.
				Toaster.LongToastString(this, "Error deleting");
			}
		}

		/// <summary>
		/// The sender is the dialog whose button was pressed, and it is closed without any other
		/// action.
		/// </summary>
		private void DismissDialog(object sender, DialogClickEventArgs e)
		{
			((AlertDialog)sender).Dismiss();
		}
        #endregion



        /// <summary>
        /// Disposes the view model. ParentViewModel should not be used after this.
        /// </summary>
        public void CleanUp()
        {
            ParentViewModel.Dispose();
        }


        protected override void OnResume()
        {
            base.OnResume();
            // Registers again on every resume, so presenter requests reach this instance after it
            // comes back to the front.
            RegisterForDetailRequests();
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Subscriptions are added on every start. Audit subscriptions are added only on
            // tablets, where Show displays the audit fragments.
            AddFileServiceSubscriptions();
            if (DeviceHelper.IsTabletIdiom)
            {
                AddAuditServiceSubscriptions();
            }
        }
	}
}
