/*
 * Covers audits of call 5003, started by CallInstanceTests.Call on row 2. Audit opens the call on
 * a tablet and taps the audit control of the form shown beside the list; the phone test opens the
 * form first. Kept reads open-calls.json and takes the single entry under a key, so a check throws
 * if more than one call or entry was written. Photos come from a blank JPEG written to the data
 * folder, with a location set before taking.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Xunit;

namespace Zenvinex.Mobile.Fusion.Tests
{
    /// <summary>Audits, photo annotation, observations and the gallery beside call 5003's form on a tablet (and over it on a phone); the audit history.</summary>
    public class AuditTests
    {
        private static AppSession Dashboard(bool licenceValid = false)
        {
            var app = new AppSession(licenceValid: licenceValid, syncedUser: "anna");
            app.SignIn("anna", "anna-pass-1");
            return app;
        }

        /// <summary>Starts call 5003 on a tablet and audits the first answer of the form shown beside its form list.</summary>
        private static AppSession Audit()
        {
            var app = CallInstanceTests.Call(2, tablet: true);
            app.Run("tap control_audit");
            return app;
        }

        private static JObject Kept(AppSession app, string key) => (JObject)JArray.Parse(File.ReadAllText(app.StorePath("open-calls.json"))).Single()[key].Single();

        [Fact]
        public void AnsweredAuditMovesOnToProgressAndSummary()
        {
            using var app = Audit();
            // Saving with nothing answered names the required question and keeps the dialog open.
            Assert.Contains("Shelf clean is required", app.Run("tap dialog_save", "screen"));
            app.Run("type field_option Yes", "type field_text Dusty top shelf", "tap dialog_save");
            // Two of the three answers are given, and continuing shows the remarks in the summary.
            Assert.Contains("1 audit saved, 2 of 3 answers given", app.Screen());
            Assert.Contains("Remarks: Dusty top shelf", app.Run("tap audit_continue", "screen"));
            Assert.Equal("Yes", (string)Kept(app, "audits")["answers"]["Shelf clean"]);
            // Once the audit is saved, the call's answer entry is marked audited.
            Assert.True((bool)Kept(app, "answers")["audited"]);
        }

        [Theory]
        [InlineData(40, 30)]
        [InlineData(30, 40)]
        public void AnnotatedPhotoIsKeptWithTheAuditAndShownInTheGallery(int width, int height)
        {
            using var app = Audit();
            var camera = Path.Combine(app.DataDir, "camera.jpg");
            using (var image = new Image<Rgb24>(width, height))
                image.SaveAsJpeg(camera);
            // The annotate layout follows the photo's shape: 30x40 is taller than wide and opens
            // annotate_portrait, while 40x30 does not.
            Assert.Equal(height > width, app.Run("photo " + camera, "location 53.8 -1.55", "tap field_photo_take", "tap field_photo_annotate", "screen").Contains("annotate_portrait"));
            app.Run("type annotate_text Gap on shelf 2", "tap annotate_save");
            Assert.Contains("audit_observations", app.Screen());
            var gallery = app.Run("tap field_photo_gallery", "screen");
            // The photo is kept under the store's photos folder, named after the question.
            Assert.Contains("image ImageView picture " + app.StorePath("photos/Shelf-photo-"), gallery);
            Assert.Contains("1/1 Gap on shelf 2 (Shelf-photo-", gallery);
            app.Run("back", "type field_option No", "tap dialog_save");
            // The annotation text is stored with the audit under the photo question's name.
            Assert.Equal("Gap on shelf 2", (string)Kept(app, "audits")["annotations"]["Shelf photo"]);
        }

        [Fact]
        public void OnAPhoneTheAuditOpensOverTheSurveyAndItsAnnotatedPhotoIsKept()
        {
            using var app = CallInstanceTests.Call(2);
            var audit = app.Run("item form_list 0", "tap control_audit", "tap dialog_save", "screen");
            // On a phone the audit dialog opens over SurveyView, and its error shows inside the
            // dialog.
            Assert.Contains("SurveyView", audit);
            Assert.Contains("dialog_error TextView \"Shelf clean is required\"", audit);
            var camera = Path.Combine(app.DataDir, "camera.jpg");
            using (var image = new Image<Rgb24>(30, 40))
                image.SaveAsJpeg(camera);
            Assert.Contains("annotate_portrait", app.Run("photo " + camera, "location 53.8 -1.55", "tap field_photo_take", "tap field_photo_annotate", "screen"));
            Assert.Contains("audit_observations", app.Run("type annotate_text Gap on shelf 2", "tap annotate_save", "screen"));
            Assert.Contains("1 audit saved", app.Run("type field_option Yes", "tap dialog_save", "screen"));
            Assert.Equal("Gap on shelf 2", (string)Kept(app, "audits")["annotations"]["Shelf photo"]);
        }

        [Fact]
        public void CapturedObservationIsListed()
        {
            using var app = Audit();
            Assert.Contains("BrandCo, 1.99", app.Run("tap audit_observations", "tap observation_add", "type field_title BrandCo", "type field_text 1.99", "tap dialog_save", "screen"));
            // Observations are stored under their own key, apart from audits.
            Assert.Equal("BrandCo", (string)Kept(app, "observations")["answers"]["Competitor"]);
            Assert.Contains("BrandCo, 1.99", app.Run("item form_list 0", "tap control_audit", "tap audit_observations", "screen"));
            // Saving only an observation does not mark the call audited.
            Assert.DoesNotContain("audited", File.ReadAllText(app.StorePath("open-calls.json")));
        }

        [Fact]
        public void AuditHistoryListsTheUploadedAuditsAndTheirReport()
        {
            using var app = Dashboard(licenceValid: true);
            // Plants a calls file in anna's server folder, as an earlier upload would leave it.
            var folder = Path.Combine(app.State.UploadsDir, "anna");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "calls-1.json"),
                "[{\"callId\":5003,\"answers\":[],\"audits\":[{\"date\":\"2025-01-08 10:00\",\"answers\":{\"Shelf clean\":\"Yes\",\"Remarks\":\"\"}}]}]");
            // Only Shelf clean has a value, because Remarks is empty, so the entry reads 1 of 3
            // answered.
            Assert.Contains("2025-01-08 10:00  1 of 3 answered", app.Run("tap auditHistoryStatus", "screen"));
            Assert.Contains("Call 5003 at target 1003", app.Run("item audit_history_list 0", "screen"));
            // Back on the dashboard, the status counts the one audit.
            Assert.Contains("1 recent audit", app.Run("back", "screen"));
        }

        [Fact]
        public void AuditHistoryOnARefusedLicenceAsksToSignInAgain()
        {
            using var app = Dashboard();
            // With the licence refused, the history opens a dialog over its landing page instead
            // of listing audits.
            Assert.Contains("FragmentDialog over AuditHistoryLandingPageView", app.Run("tap auditHistoryStatus", "screen"));
        }
    }
}
