/*
 * Captures call records from data set templates. TemplateCaptureViewModel builds field view models
 * in Prepare from the template named by Type and wires photo fields to the annotate screens and
 * gallery. On save it validates the fields, packs answers and annotations into a JSON entry, adds
 * that entry to the call's records under Key and then calls the subclass's Saved. AuditViewModel
 * goes on to BasicAuditProgressViewModel and then AuditSummaryViewModel, which read the same
 * entries back. PhotoAnnotateViewModel edits a photo field's annotation and announces the end by
 * message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Newtonsoft.Json.Linq;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message.RelatedRecords;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordObservations;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.Templates;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordAudit
{
    /// <summary>
    /// Template fields answered and kept in the call under a key (an audit, an observation); photo fields open
    /// the annotate screen and the gallery.
    /// </summary>
    public abstract class TemplateCaptureViewModel : MvxViewModel<int>
    {
        private string _errorMessage;

        /// <summary>
        /// Type picks the template and Key the list the entries go into; each subclass fixes both.
        /// </summary>
        protected TemplateCaptureViewModel(LocalStore store, IMvxNavigationService navigation, string type, string key)
        {
            Store = store;
            Navigation = navigation;
            Type = type;
            Key = key;
            SaveCommand = new MvxCommand(SaveFields);
        }

        protected LocalStore Store { get; }
        protected IMvxNavigationService Navigation { get; }
        protected string Type { get; }
        protected string Key { get; }
        /// <summary>
        /// CallId is set only in Prepare, which has to run before SaveCommand so the entry is filed
        /// under the right call.
        /// </summary>
        protected int CallId { get; private set; }

        public MvxObservableCollection<TemplateFieldViewModel> Fields { get; } = new MvxObservableCollection<TemplateFieldViewModel>();

        public string ErrorMessage
        {
            get => _errorMessage;
            private set => SetProperty(ref _errorMessage, value);
        }

        public IMvxCommand SaveCommand { get; }

        public override void Prepare(int callId)
        {
            CallId = callId;
            // AddRange appends, so a second Prepare on the same instance would list every field
            // twice.
            Fields.AddRange(RelatedRecordDialogViewModel.TemplateOf(Store, Type).Select(f => TemplateFieldViewModel.Create(f, null)));
            foreach (var photo in Fields.OfType<PhotoTemplateFieldViewModel>())
            {
                // The foreach variable is new on each pass, so each lambda captures its own photo
                // field.
                photo.AnnotateCommand = new MvxCommand(() => Annotate(photo));
                // Holder is what the annotate screen navigates back to on a phone.
                photo.Holder = this;
                // The photo list is built when the command runs, so it holds the files present at
                // that moment.
                photo.ViewPhotosCommand = new MvxCommand(() => Navigation.Navigate<RelatedRecordsGalleryViewModel, List<ImagePage>>(Photos()));
            }
        }

        /// <summary>The photo fields show their (annotated) files again.</summary>
        public void RefreshPhotoTemplateSources()
        {
            foreach (var photo in Fields.OfType<PhotoTemplateFieldViewModel>())
                photo.RefreshSource();
        }

        /// <summary>
        /// Saved runs only after the entry has been stored and decides where the screen goes next.
        /// </summary>
        protected abstract void Saved();

        private void Annotate(PhotoTemplateFieldViewModel photo)
        {
            // With no file, size stays default (0 by 0). That passes the test below, so the
            // landscape screen opens. For example, 800 wide by 600 high opens landscape, 600 by
            // 800 opens portrait, and a square opens landscape.
            var size = string.IsNullOrEmpty(photo.Value) ? default : MvvmCross.Mvx.IoCProvider.Resolve<Services.Image.IImageResizer>().GetSize(photo.Value);
            if (size.Height <= size.Width)
                Navigation.Navigate<AuditLandscapePhotoAnnotateViewModel, PhotoTemplateFieldViewModel>(photo);
            else
                Navigation.Navigate<AuditPortraitPhotoAnnotateViewModel, PhotoTemplateFieldViewModel>(photo);
        }

        /// <summary>
        /// Only photo fields that have a file are listed. The caption is the annotation, or the
        /// field's name when there is none.
        /// </summary>
        private List<ImagePage> Photos() => Fields.OfType<PhotoTemplateFieldViewModel>().Where(p => !string.IsNullOrEmpty(p.Value))
            .Select(p => new ImagePage { Path = p.Value, Caption = p.Annotation ?? p.Field.Name }).ToList();

        private void SaveFields()
        {
            // A non-null message stops the save, so nothing is stored until every field passes.
            ErrorMessage = TemplateFieldViewModel.FirstError(Fields);
            if (ErrorMessage != null)
                return;
            var answers = new JObject();
            var annotations = new JObject();
            foreach (var field in Fields)
            {
                // Values are trimmed and a null value stays null. If two fields share a name, the
                // later one wins because JObject keys are unique.
                answers[field.Field.Name] = field.Value?.Trim();
                // Only annotated photos get an entry, so annotations can be an empty object.
                if (field is PhotoTemplateFieldViewModel { Annotation: not null } photo)
                    annotations[field.Field.Name] = photo.Annotation;
            }
            // The date is local time to the minute with no zone. Every save calls Add with a fresh
            // entry, and the summary later reads the last one.
            LocalCallRecords.Add(Store, CallId, Key, new JObject { ["date"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm"), ["answers"] = answers, ["annotations"] = annotations });
            Saved();
        }
    }

    /// <summary>An audit answered from the "Audit" template; saving moves on to the audit progress.</summary>
    public class AuditViewModel : TemplateCaptureViewModel
    {
        public AuditViewModel(LocalStore store, IMvxNavigationService navigation) : base(store, navigation, "Audit", LocalCallRecords.Audits)
        {
        }

        /// <summary>Runs as the audit is saved, before the progress opens.</summary>
        public Action Audited { get; set; }

        protected override void Saved()
        {
            // Audited runs first; then the progress screen opens on the same call id.
            Audited?.Invoke();
            Navigation.Navigate<BasicAuditProgressViewModel, int>(CallId);
        }

        /// <summary>Opens the call's observations beside the audit.</summary>
        public IMvxCommand ObservationsCommand => new MvxCommand(() => Navigation.Navigate<ObservationsHolderViewModel, int>(CallId));
    }

    /// <summary>Annotates an audit photo; done (saved or cancelled) tells the host to pop the screen, and a phone shows the photo's holder again.</summary>
    public abstract class PhotoAnnotateViewModel : MvxViewModel<PhotoTemplateFieldViewModel>
    {
        private readonly IMvxMessenger _messenger;
        private PhotoTemplateFieldViewModel _photo;
        private string _annotation;

        protected PhotoAnnotateViewModel(IMvxMessenger messenger)
        {
            _messenger = messenger;
            SaveCommand = new MvxCommand(() =>
            {
                // Blank or whitespace-only text clears the annotation to null; otherwise it is
                // stored trimmed. The photo field is written only here, on save.
                _photo.Annotation = string.IsNullOrWhiteSpace(Annotation) ? null : Annotation.Trim();
                Done();
            });
            // Cancel skips the write, so the field keeps its earlier annotation.
            CancelCommand = new MvxCommand(Done);
        }

        public string PhotoPath => _photo.Value;

        public string Title => _photo.Field.Name;

        public string Annotation
        {
            get => _annotation;
            set => SetProperty(ref _annotation, value);
        }

        public IMvxCommand SaveCommand { get; }

        public IMvxCommand CancelCommand { get; }

        public override void Prepare(PhotoTemplateFieldViewModel photo)
        {
            _photo = photo;
            // The backing field is seeded directly, so no change notification is raised for the
            // starting text.
            _annotation = photo.Annotation;
        }

        private void Done()
        {
            // Save and cancel both publish, and the message carries the annotate fragment tag.
            _messenger.Publish(new OnPhotoAnnotationChangeMessage(this) { FragmentTag = Constants.PHOTO_ANNOTATE_FRAGMENT });
            // On a phone this navigates to the view model stored as Holder in Prepare; the
            // navigation task is not awaited.
            if (DeviceHelper.IsPhoneIdiom)
                _ = MvvmCross.Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate(_photo.Holder);
        }
    }

    /// <summary>
    /// Behaves like the base class; its own type lets Annotate open a landscape screen.
    /// </summary>
    public class AuditLandscapePhotoAnnotateViewModel : PhotoAnnotateViewModel
    {
        public AuditLandscapePhotoAnnotateViewModel(IMvxMessenger messenger) : base(messenger)
        {
        }
    }

    /// <summary>
    /// Behaves like the base class; its own type lets Annotate open a portrait screen.
    /// </summary>
    public class AuditPortraitPhotoAnnotateViewModel : PhotoAnnotateViewModel
    {
        public AuditPortraitPhotoAnnotateViewModel(IMvxMessenger messenger) : base(messenger)
        {
        }
    }

    /// <summary>How far the call's audits are answered; goes on to the summary.</summary>
    public class BasicAuditProgressViewModel : MvxViewModel<int>
    {
        private readonly LocalStore _store;
        private readonly IMvxNavigationService _navigation;
        private int _callId;

        public BasicAuditProgressViewModel(LocalStore store, IMvxNavigationService navigation)
        {
            _store = store;
            _navigation = navigation;
            ContinueCommand = new MvxCommand(() => _navigation.Navigate<AuditSummaryViewModel, int>(_callId));
        }

        public string Progress { get; private set; }

        public IMvxCommand ContinueCommand { get; }

        public override void Prepare(int callId)
        {
            _callId = callId;
            // Every entry carries an answers object, because SaveFields always writes one.
            var audits = LocalCallRecords.Items(_store, callId, LocalCallRecords.Audits);
            var answers = audits.SelectMany(a => ((JObject)a["answers"]).Properties()).ToList();
            // Every answer of every saved audit is counted, and an answer counts as given when its
            // value is neither null nor empty. For example, 2 audits of 5 fields with 7 filled
            // values give "2 audits saved, 7 of 10 answers given".
            Progress = audits.Count + (audits.Count == 1 ? " audit" : " audits") + " saved, "
                + answers.Count(p => !string.IsNullOrEmpty((string)p.Value)) + " of " + answers.Count + " answers given";
        }
    }

    /// <summary>The answers of the call's last audit.</summary>
    public class AuditSummaryViewModel : MvxViewModel<int>
    {
        private readonly LocalStore _store;

        public AuditSummaryViewModel(LocalStore store, IMvxNavigationService navigation)
        {
            _store = store;
            // The Close task is not awaited.
            DoneCommand = new MvxCommand(() => navigation.Close(this));
        }

        public List<string> Lines { get; private set; }

        public IMvxCommand DoneCommand { get; }

        public override void Prepare(int callId)
        {
            // Only the last entry Items returns is shown. With no entries the list holds a single
            // placeholder line.
            var audit = LocalCallRecords.Items(_store, callId, LocalCallRecords.Audits).LastOrDefault();
            // A null answer prints as nothing after the colon, e.g. "Name: ".
            Lines = audit == null ? new List<string> { "No audit saved" }
                : ((JObject)audit["answers"]).Properties().Select(p => p.Name + ": " + (string)p.Value).ToList();
        }
    }
}
