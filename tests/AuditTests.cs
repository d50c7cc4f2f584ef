using System.Collections.Generic;
using System.IO;
using System.Linq;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json.Linq;
using Xunit;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message.RelatedRecords;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordAudit;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordObservations;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.Templates;

namespace Zenvinex.Mobile.Fusion.Tests
{
    /// <summary>Audits, photo annotation, observations, the gallery and the audit history, on call 5003 until the call screens open them.</summary>
    public class AuditTests
    {
        private static AppSession Dashboard(bool licenceValid = false)
        {
            var app = new AppSession(licenceValid: licenceValid, syncedUser: "anna");
            app.SignIn("anna", "anna-pass-1");
            return app;
        }

        private static T Open<T>(AppSession app, int callId) where T : MvvmCross.ViewModels.MvxViewModel<int>
        {
            var viewModel = Mvx.IoCProvider.IoCConstruct<T>();
            viewModel.Prepare(callId);
            return viewModel;
        }

        private static void OnUi(AppSession app, System.Action action)
        {
            app.Host.Post(action);
            app.Host.RunQueue();
        }

        private static JObject Kept(AppSession app, string key) => (JObject)JArray.Parse(File.ReadAllText(app.StorePath("open-calls.json"))).Single()[key].Single();

        [Fact]
        public void AnsweredAuditMovesOnToProgressAndSummary()
        {
            using var app = Dashboard();
            var audit = Open<AuditViewModel>(app, 5003);
            OnUi(app, () => audit.SaveCommand.Execute(null));
            Assert.Equal("Shelf clean is required", audit.ErrorMessage);
            audit.Fields[0].Value = "Yes";
            audit.Fields[1].Value = "Dusty top shelf";
            OnUi(app, () => audit.SaveCommand.Execute(null));
            Assert.Contains("1 audit saved, 2 of 3 answers given", app.Screen());
            Assert.Contains("Remarks: Dusty top shelf", app.Run("tap audit_continue", "screen"));
            Assert.Equal("Yes", (string)Kept(app, "audits")["answers"]["Shelf clean"]);
        }

        [Fact]
        public void AnnotatedPhotoIsKeptWithTheAuditAndTellsTheHost()
        {
            using var app = Dashboard();
            var audit = Open<AuditViewModel>(app, 5003);
            var photo = audit.Fields.OfType<PhotoTemplateFieldViewModel>().Single();
            photo.Value = "/photos/shelf.jpg";
            var annotate = Mvx.IoCProvider.IoCConstruct<AuditPortraitPhotoAnnotateViewModel>();
            annotate.Prepare(photo);
            string tag = null;
            using var token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<OnPhotoAnnotationChangeMessage>(m => tag = m.FragmentTag, MvxReference.Strong);
            annotate.Annotation = "Gap on shelf 2";
            OnUi(app, () => annotate.SaveCommand.Execute(null));
            Assert.Equal("PhotoAnnotateFragment", tag);
            audit.Fields[0].Value = "No";
            OnUi(app, () => audit.SaveCommand.Execute(null));
            Assert.Equal("Gap on shelf 2", (string)Kept(app, "audits")["annotations"]["Shelf photo"]);
        }

        [Fact]
        public void CapturedObservationIsListed()
        {
            using var app = Dashboard();
            var holder = Open<ObservationsHolderViewModel>(app, 5003);
            var creator = Open<ObservationCreatorViewModel>(app, 5003);
            creator.Fields[0].Value = "BrandCo";
            creator.Fields[1].Value = "1.99";
            OnUi(app, () => creator.SaveCommand.Execute(null));
            Assert.EndsWith("BrandCo, 1.99", holder.Observations.Single());
            Assert.Equal("BrandCo", (string)Kept(app, "observations")["answers"]["Competitor"]);
        }

        [Fact]
        public void GalleryPagesThroughThePhotos()
        {
            using var app = Dashboard();
            var pages = new List<ImagePage> { new ImagePage { Path = "/p/a.jpg", Caption = "Front" }, new ImagePage { Path = "/p/b.jpg", Caption = "Back" } };
            OnUi(app, () => Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<RelatedRecordsGalleryViewModel, List<ImagePage>>(pages));
            Assert.Contains("1/2 Front (a.jpg)", app.Screen());
            var second = app.Run("page 1", "screen");
            Assert.Contains("2/2 Back (b.jpg)", second);
            Assert.DoesNotContain("Front", second);
        }

        [Fact]
        public void AuditHistoryListsTheUploadedAuditsAndTheirReport()
        {
            using var app = Dashboard(licenceValid: true);
            var folder = Path.Combine(app.State.UploadsDir, "anna");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "calls-1.json"),
                "[{\"callId\":5003,\"answers\":[],\"audits\":[{\"date\":\"2025-01-08 10:00\",\"answers\":{\"Shelf clean\":\"Yes\",\"Remarks\":\"\"}}]}]");
            Assert.Contains("2025-01-08 10:00  1 of 3 answered", app.Run("tap auditHistoryStatus", "screen"));
            Assert.Contains("Call 5003 at target 1003", app.Run("item audit_history_list 0", "screen"));
            Assert.Contains("1 recent audit", app.Run("back", "screen"));
        }

        [Fact]
        public void AuditHistoryOnARefusedLicenceAsksToSignInAgain()
        {
            using var app = Dashboard();
            Assert.Contains("reauth_sign_in_btn", app.Run("tap auditHistoryStatus", "screen"));
        }
    }
}
