/*
 * Drives a started call end to end. Call signs anna in from her synced data, and Start opens the
 * drawer's Call File row, picks a call and starts it; tests also use Start to reopen calls.
 * Results are checked in the screen dump and in the store's JSON files: open-calls.json holds
 * calls in progress and closed-calls.json holds saved calls waiting to upload. The server's
 * uploads folder is checked as well. Photos come from the blank JPEG written by Camera.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Xunit;

namespace Zenvinex.Mobile.Fusion.Tests
{
    /// <summary>A started call: its forms, prompts, files, focus plan, summary, reports, saving, leaving and upload.</summary>
    public class CallInstanceTests
    {
        /// <summary>Signs in from a synced state and starts the call on that row of the Call File list (anna: 1 is 5002, 2 is 5003).</summary>
        public static AppSession Call(int row, bool tablet = false, bool licenceValid = false)
        {
            var app = new AppSession(tablet, licenceValid, "anna");
            app.SignIn("anna", "anna-pass-1");
            Start(app, row);
            return app;
        }

        /// <summary>
        /// For ben the Call File list is drawer row 1, so the menu row can be passed.
        /// </summary>
        public static void Start(AppSession app, int row, int callFileMenuRow = 3) =>
            app.Run("tap menuButton", "item navigationMenuList " + callFileMenuRow, "item callList " + row, "tap startCallButton");

        /// <summary>A 40x30 photo for the device's camera to give.</summary>
        private static string Camera(AppSession app)
        {
            var camera = Path.Combine(app.DataDir, "camera.jpg");
            using (var image = new Image<Rgb24>(40, 30))
                image.SaveAsJpeg(camera);
            return camera;
        }

        private static JArray Calls(AppSession app, string file) =>
            File.Exists(app.StorePath(file)) ? JArray.Parse(File.ReadAllText(app.StorePath(file))) : new JArray();

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void FormListOpensAFormAndTabletsShowTheFirstBesideIt(bool tablet)
        {
            using var app = Call(1, tablet);
            var forms = app.Screen();
            // A phone shows only the list; a tablet also shows the first form's questions beside
            // it, so typing there moves the count from 0 to 1 of 11.
            Assert.Contains("#0: Store Survey | 0 of 11 answered", forms);
            Assert.Equal(tablet, forms.Contains("lstView_QuestionControls"));
            if (tablet)
                Assert.Contains("#0: Store Survey | 1 of 11 answered", app.Run("type control_text_answer Priya Shah", "screen"));
            // The smart link opens maps only once that package is installed.
            Assert.Contains("intent: android.intent.action.MAIN com.google.android.apps.maps", app.Run("install com.google.android.apps.maps", "tap smartLinksButton", "item smartLinkList 0"));
            var grid = app.Run("item form_list 1", "screen");
            // Form 1 opens a by-question grid, which on a tablet stays inside FormListView.
            Assert.Contains("landing_by_question", grid);
            Assert.Equal(tablet, grid.StartsWith("FormListView"));
        }

        [Theory]
        [InlineData(false, "PromptsListView")]
        [InlineData(true, "FormListView")]
        public void TargetPromptsOpenFirst(bool tablet, string screen)
        {
            // ben's call has prompts, which open first as their own screen on a phone and inside
            // the form list on a tablet.
            using var app = new AppSession(tablet, syncedUser: "ben");
            app.SignIn("ben", "ben-pass-2");
            Start(app, 0, 1);
            var prompts = app.Screen();
            Assert.StartsWith(screen, prompts);
            Assert.Contains("#1: Ask about the Easter order", prompts);
        }

        [Theory]
        [InlineData(1, "Forms incomplete")]
        [InlineData(2, "The call could not be saved - an objective is due and it is still open. Please review")]
        public void SaveIsRefusedWhileAChecksFails(int row, string message)
        {
            using var app = Call(row);
            // A failed check shows its message and no submit button, and cancel returns to the
            // form list.
            var dialog = app.Run("tap submit_button", "screen");
            Assert.Contains(message, dialog);
            Assert.DoesNotContain("save_call_submit", dialog);
            Assert.StartsWith("FormListView", app.Run("tap save_call_cancel", "screen"));
        }

        [Fact]
        public void ObjectivesHoldingUpTheSaveAreReviewed()
        {
            using var app = Call(2);
            // The review lists each blocking objective with its status and due date, marked
            // overdue.
            var review = app.Run("tap submit_button", "tap save_call_review", "back", "screen");
            Assert.Contains("Extend shelf space\"\n  - TextView \"Open, due 2025-03-01 (overdue)", review);
            Assert.StartsWith("FormListView", app.Run("tap review_objectives_done", "screen"));
        }

        [Fact]
        public void CallLeftIncompleteCantBeSavedUntilAnAnswerChanges()
        {
            using var app = Call(1);
            // Leaving an incomplete call keeps it in open-calls.json, marked retained.
            app.Run("item form_list 0", "type control_text_answer Priya Shah", "back");
            Assert.StartsWith("DashboardContentHolderView", app.Run("back", "screen"));
            Assert.NotNull(Calls(app, "open-calls.json").Single()["retained"]);
            Start(app, 1);
            // After reopening, saving is refused until an answer changes, here the numeric answer
            // 4.
            Assert.Contains("Saving not allowed", app.Run("tap submit_button", "screen"));
            app.Run("tap save_call_cancel", "item form_list 0", "type control_numeric_answer 4", "back");
            Assert.Contains("save_call_submit", app.Run("tap submit_button", "screen"));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SavedCallIsClosedAndUploadedFromHome(bool tablet)
        {
            using var app = Call(1, tablet, licenceValid: true);
            app.Run("item form_list 0", "type control_text_answer Priya Shah");
            // The tablet run also saves an audit with a photo, so the upload must carry that
            // photo.
            if (tablet)
                app.Run("tap control_audit", "photo " + Camera(app), "location 53.8 -1.55", "tap field_photo_take", "type field_option No", "tap dialog_save");
            app.Run("back");
            Assert.Contains("Requested questions answered", app.Run("tap submit_button", "screen"));
            Assert.StartsWith("DashboardContentHolderView", app.Run("tap save_call_submit", "screen"));
            Assert.Empty(Calls(app, "open-calls.json"));
            var closed = Calls(app, "closed-calls.json").Single();
            Assert.Equal("Priya Shah", (string)closed["answers"][0]["value"]);
            // The expected photos are the base64 bytes of the file named by the audit's answer;
            // the phone run expects none.
            var photos = tablet ? new[] { Convert.ToBase64String(File.ReadAllBytes((string)closed["audits"][0]["answers"]["Shelf photo"])) } : new string[0];
            // Uploading from home sends the closed call and deletes closed-calls.json.
            var uploaded = app.Run("tap image_start_upload_required", "tap upload_dialog_positive_btn", "screen");
            Assert.Contains("1 call uploaded", uploaded);
            var stored = Directory.GetFiles(app.State.UploadsDir, "calls-*.json", SearchOption.AllDirectories).Single();
            Assert.Contains("Priya Shah", File.ReadAllText(stored));
            Assert.Equal(photos, JArray.Parse(File.ReadAllText(stored)).Single()["photos"].Select(p => (string)p["data"]));
            Assert.False(File.Exists(app.StorePath("closed-calls.json")));
        }

        [Fact]
        public void FilesPageOpensTheCallsLinksAndTheDevicesFiles()
        {
            using var app = Call(1);
            // Files in the data folder's external/files are listed after the call's links.
            var files = Path.Combine(app.DataDir, "external", "files");
            Directory.CreateDirectory(files);
            File.WriteAllText(Path.Combine(files, "range.pdf"), "%PDF-1.4");
            var list = app.Run("tap features_button", "menu Files", "screen");
            Assert.Contains("#0: Spring range planogram", list);
            // With no handler for https the link gives a toast; after install it opens as a VIEW
            // intent.
            Assert.Contains("toast: Error could not open the given URL : (https://planograms.example.com/spring)", app.Run("item file_list 0"));
            Assert.Contains("intent: android.intent.action.VIEW https://planograms.example.com/spring", app.Run("install https", "item file_list 0"));
            Assert.Contains("range.pdf application/pdf", app.Run("install application/pdf", "item file_list 1"));
        }

        [Fact]
        public void FocusPlanKeepsTheProductsFoundInPlace()
        {
            using var app = Call(1);
            // Tapping item 1 marks it in place, and done stores only that product in the call's
            // focus list.
            var plan = app.Run("tap features_button", "menu Focus Plan", "item focus_plan_list 1", "back", "screen");
            Assert.Contains("#1: Orchard Cider 4x440ml | In place", plan);
            app.Run("tap focus_plan_done");
            Assert.Equal("Orchard Cider 4x440ml", (string)Calls(app, "open-calls.json").Single()["focus"].Single()["name"]);
        }

        [Fact]
        public void CompletionSummaryShowsTheCallsResults()
        {
            using var app = Call(1);
            // One numeric answer in the grid's first question makes Shelf Check 1 of 6.
            app.Run("item form_list 1", "tap landing_by_question", "item grid_questions 0", "type control_numeric_answer 4", "back", "back");
            var summary = app.Run("tap features_button", "menu Call Summary", "back", "screen");
            Assert.Contains("#1: Kirkgate Express | 3 Kirkgate, Wakefield", summary);
            Assert.Contains("#4: Shelf Check | 1 of 6 answered", summary);
            Assert.Contains("#7: [~] | Beer | 1 of 2 answered", summary);
            Assert.StartsWith("FormListView", app.Run("tap summary_done", "screen"));
        }

        [Fact]
        public void PhotoThumbnailOpensThePictureFullScreen()
        {
            using var app = Call(1);
            var picture = app.Run("item form_list 0", "photo " + Camera(app), "location 53.8 -1.55", "tap control_photo_take", "tap control_photo_thumbnail", "screen");
            // The 40x30 camera image is kept at 1152x864, the same 4:3 shape.
            var shown = "picture " + app.StorePath("photos/5002-1-10-.jpg") + " 1152x864";
            Assert.Contains("expanded_picture ImageView " + shown + "\nexpanded_picture_name TextView \"5002-1-10-.jpg\"", picture);
            var form = app.Run("back", "screen");
            Assert.StartsWith("SurveyView", form);
            Assert.Contains("#9: Photo of the display | Take photo | " + app.StorePath("photos/5002-1-10-.jpg") + " | " + shown, form);
        }

        [Theory]
        [InlineData(null, "toast: Unable to open the report , is a PDF viewer app installed on this device?")]
        [InlineData("application/pdf", "/reports/report-1002.pdf application/pdf")]
        public void TargetReportOpensInAPdfViewer(string viewer, string shown)
        {
            using var app = Call(1, licenceValid: true);
            // With no viewer a toast is shown; once one is installed, the report opens in it.
            if (viewer != null)
                app.Run("install " + viewer);
            Assert.Contains(shown, app.Run("tap features_button", "menu Target Reports"));
            // In both cases the report is downloaded to the store's reports folder.
            Assert.Equal("%PDF", File.ReadAllText(app.StorePath("reports/report-1002.pdf")).Substring(0, 4));
        }
    }
}
