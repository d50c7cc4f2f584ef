/*
 * Drives the assessment screens end to end from anna's synced data. Landing signs in and opens
 * drawer row 4, and Master opens a landing row and starts its activity. Each test then taps, types
 * and picks items by widget id and checks the text dump of the screen. Results are also checked on
 * disk: the activity kept as assessment-activity-701.json in the store, and the assessment-*.json
 * files the server writes under its uploads folder. The session's licence flag decides whether the
 * server takes an upload.
 */
using System.IO;
using Xunit;

namespace Zenvinex.Mobile.Fusion.Tests
{
    /// <summary>Assessments from the dashboard's drawer, from a synced state (anna's data set), on a tablet unless said.</summary>
    public class AssessmentTests
    {
        private static AppSession Landing(bool tablet = true, bool licenceValid = false)
        {
            var app = new AppSession(tablet, licenceValid, syncedUser: "anna");
            app.SignIn("anna", "anna-pass-1");
            app.Run("tap menuButton", "item navigationMenuList 4");
            return app;
        }

        /// <summary>The activity's master for the landing page's row (2: Ben's assessor assessment).</summary>
        private static string Master(AppSession app, int row = 2) => app.Run("item assessmentLandingPage " + row, "tap overviewStartButton", "screen");

        /// <summary>
        /// Searches subfolders too, and gives 0 while the server has not yet made its uploads
        /// folder.
        /// </summary>
        private static int Uploads(AppSession app) => Directory.Exists(app.State.UploadsDir) ? Directory.GetFiles(app.State.UploadsDir, "assessment-*.json", SearchOption.AllDirectories).Length : 0;

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void LandingPageListsTheWorkBySection(bool tablet)
        {
            // Both form factors list the same rows: section headers at 0 and 1, then one row per
            // assessment with assessee, growth map and status; back returns to the dashboard.
            using var app = Landing(tablet);
            var landing = app.Screen();
            Assert.Contains("#0: Assessments I carry out", landing);
            Assert.Contains("#1: North team", landing);
            Assert.Contains("#2: Ben Carter | Field Sales Level 2 | InProgress", landing);
            Assert.Contains("#3: Ben Carter | Coaching | Opening the call", landing);
            Assert.Contains("#6: Anna Smith | Field Sales Level 3 | ReAssessmentRequired", landing);
            Assert.Contains("DashboardContentHolderView", app.Run("back", "screen"));
        }

        [Fact]
        public void OverviewRollsUpTheScoresAndIsConfirmed()
        {
            // The licence is valid here, so confirming the overview is accepted and lands as
            // exactly one uploaded file.
            using var app = Landing(licenceValid: true);
            var overview = app.Run("item assessmentLandingPage 2", "screen");
            Assert.Contains("#1: Practical | 2.5", overview);
            Assert.Contains("#3: Overall average | 3.0", overview);
            Assert.Contains("#4: Store walk | Planned", overview);
            Assert.Contains("Overview confirmed", app.Run("tap overviewConfirmButton", "screen"));
            Assert.Equal(1, Uploads(app));
        }

        [Fact]
        public void SettingUpAnActivityShowsItsMasterAndOverview()
        {
            using var app = Landing();
            // Starting the activity already writes it to the store, before anything is answered.
            var master = Master(app);
            Assert.Contains("#6: Wrap-up", master);
            Assert.Contains("Abandon this assessment", master);
            Assert.True(File.Exists(app.StorePath("assessment-activity-701.json")));
        }

        [Theory]
        [InlineData(1, "objectiveObservation EditText")]
        [InlineData(3, "objectiveObservation TextView")]
        [InlineData(4, "Walks the store in 20 minutes")]
        [InlineData(5, "checkpointManual Button")]
        public void MasterRowsOpenTheirDetailPane(int row, string expected)
        {
            // Rows 1 and 3 open the same objective pane, editable for one and read-only for the
            // other; row 4 shows a description and row 5 the checkpoint pane.
            using var app = Landing();
            Master(app);
            Assert.Contains(expected, app.Run("item assessmentMasterList " + row, "screen"));
        }

        [Fact]
        public void PickedScoreGoesIntoTheRollUps()
        {
            using var app = Landing();
            Master(app);
            // On a tablet the score list sits beside the objective; its item 2 is the score 3
            // Established, which moves Practical from 2.5 to 3.0.
            app.Run("item assessmentMasterList 1", "tap objectivePickScore");
            Assert.Contains("objectiveScore TextView \"3 Established\"", app.Run("item growthMapScores 2", "screen"));
            Assert.Contains("#1: Practical | 3.0", app.Run("item assessmentMasterList 0", "screen"));
            // Opens and starts another assessment (landing row 7) and comes back, so the last
            // check proves the picked score was kept across switching activities.
            app.Run("back", "tap menuButton", "item navigationMenuList 4", "item assessmentLandingPage 7", "tap overviewStartButton", "back", "tap menuButton", "item navigationMenuList 4");
            Master(app);
            Assert.Contains("objectiveScore TextView \"3 Established\"", app.Run("item assessmentMasterList 1", "screen"));
        }

        [Fact]
        public void OnAPhoneAPickedScoreClosesItsDialogAndGoesIntoTheRollUps()
        {
            using var app = Landing(tablet: false);
            Master(app);
            // On a phone the score list opens as a dialog; picking a score closes it and leaves
            // the master view on top.
            app.Run("item assessmentMasterList 1", "tap objectivePickScore", "item growthMapScores 2");
            var objective = app.Screen();
            Assert.StartsWith("AssessmentActivityMasterView", objective);
            Assert.Contains("objectiveScore TextView \"3 Established\"", objective);
            Assert.Contains("#1: Practical | 3.0", app.Run("item assessmentMasterList 0", "screen"));
        }

        [Fact]
        public void ObjectiveCommentIsRemoved()
        {
            using var app = Landing();
            Master(app);
            // Typing alone saves: the comment is in the stored activity without any save tap.
            app.Run("item assessmentMasterList 2", "type objectiveComment Listens well");
            Assert.Contains("Listens well", File.ReadAllText(app.StorePath("assessment-activity-701.json")));
            // Removing asks first and names the objective; confirming clears both the field and
            // the stored text.
            Assert.Contains("Remove the comment on Customer rapport?", app.Run("tap objectiveRemoveComment", "screen"));
            Assert.Contains("objectiveComment EditText \"\"", app.Run("tap removeCommentConfirm", "screen"));
            Assert.DoesNotContain("Listens well", File.ReadAllText(app.StorePath("assessment-activity-701.json")));
        }

        [Fact]
        public void AbandonNeedsAComment()
        {
            using var app = Landing();
            Master(app);
            // Confirming with no comment is refused; with a comment the overview shows the reason
            // and the landing row turns Abandoned.
            Assert.Contains("A comment is required", app.Run("tap abandonButton", "tap abandonConfirm", "screen"));
            var overview = app.Run("type abandonComment Store closed", "tap abandonConfirm", "screen");
            Assert.Contains("Abandoned: Store closed", overview);
            Assert.Contains("Field Sales Level 2 | Abandoned", overview);
        }

        [Fact]
        public void CheckpointsAreMadeByHandByOptionAndByScanAndEdited()
        {
            using var app = Landing();
            Master(app);
            // Builds three checkpoints in turn: one from a typed title, one from option 1 of the
            // list, and one from a scan.
            app.Run("item assessmentMasterList 5", "tap checkpointManual", "type manualCheckpointTitle Fridge temperature", "tap manualCheckpointSave");
            app.Run("tap checkpointOptions", "item checkpointOptionList 1");
            // scan QR-4711 sets what the next scan returns, so it must come before tapping
            // qrScanButton; the scanned text becomes the checkpoint's title.
            var list = app.Run("scan QR-4711", "tap checkpointScan", "tap qrScanButton", "screen");
            Assert.Contains("#0: [ ] Fridge temperature (Manual)", list);
            Assert.Contains("#1: [ ] Back stock counted (Option)", list);
            Assert.Contains("#2: [ ] QR-4711 (QR)", list);
            // Editing the manual checkpoint adds a detail, shown after a bar, and ticks it;
            // editing the option checkpoint with option 0 also swaps its title to that option.
            app.Run("item checkpointList 0", "type editCheckpointDetail 4 degrees", "check editCheckpointChecked", "tap editCheckpointSave");
            app.Run("item checkpointList 1", "item editOptionList 0", "check editOptionChecked", "tap editOptionSave");
            list = app.Screen();
            Assert.Contains("#0: [x] Fridge temperature | 4 degrees (Manual)", list);
            Assert.Contains("#1: [x] Planogram checked (Option)", list);
        }

        [Fact]
        public void EmptyScanMakesNoCheckpoint()
        {
            using var app = Landing();
            Master(app);
            // scan with no value primes an empty result, so the app shows a toast and adds no QR
            // row.
            var answer = app.Run("scan", "item assessmentMasterList 5", "tap checkpointScan", "tap qrScanButton");
            Assert.Contains("toast: The result from the qr scan is empty", answer);
            Assert.DoesNotContain("(QR)", app.Run("tap qrScanClose", "screen"));
        }

        [Theory]
        [InlineData(2, 6, "wrapUpOutcomes")]
        [InlineData(6, 4, "A re-assessment is required")]
        [InlineData(7, 4, "Your reflection")]
        public void WrapUpLayoutFollowsTheStatusAndTheAssessor(int landingRow, int wrapUpRow, string expected)
        {
            // The wrap-up is master row 6 for landing row 2 but row 4 for rows 6 and 7, so its
            // place and its layout both depend on the activity.
            using var app = Landing();
            Master(app, landingRow);
            Assert.Contains(expected, app.Run("item assessmentMasterList " + wrapUpRow, "screen"));
        }

        [Fact]
        public void AddedObjectiveJoinsTheMasterList()
        {
            using var app = Landing();
            Master(app);
            // The add list offers Merchandising first, and picking it places it at master row 4.
            Assert.Contains("#0: Merchandising", app.Run("tap masterAddObjective", "screen"));
            Assert.Contains("#4: Merchandising", app.Run("item addObjectiveList 0", "screen"));
        }

        [Fact]
        public void ReviewUploadsTheActivityAndLeavesForTheDashboard()
        {
            using var app = Landing(licenceValid: true);
            Master(app);
            // Picks outcome 0, shown as Competent on the review next to the assessment's row.
            app.Run("item assessmentMasterList 6", "item wrapUpOutcomes 0");
            var review = app.Run("tap masterReview", "screen");
            Assert.Contains("Competent", review);
            Assert.Contains("#0: Ben Carter | Field Sales Level 2 | InProgress", review);
            // Uploading returns to the dashboard, writes one server file and deletes the local
            // activity.
            Assert.Contains("DashboardContentHolderView", app.Run("tap reviewUploadButton", "screen"));
            Assert.Equal(1, Uploads(app));
            Assert.False(File.Exists(app.StorePath("assessment-activity-701.json")));
        }

        [Fact]
        public void RefusedUploadAsksToSignInAgain()
        {
            using var app = Landing();
            Master(app);
            // With the licence flag false the upload ends at the sign-in-again prompt and the
            // server stores nothing.
            Assert.Contains("reauth_sign_in_btn", app.Run("tap masterReview", "tap reviewUploadButton", "screen"));
            Assert.Equal(0, Uploads(app));
        }
    }
}
