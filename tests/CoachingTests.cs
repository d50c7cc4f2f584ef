/*
 * Exercises the coaching master list: the conversation, topic forms, the topic picker, session
 * planning and the wrap-up upload. Master opens a coaching row on a fresh signed-in session, and
 * that creates the activity file in the store. Later steps persist what is typed into that file,
 * so tests can check it after leaving the screen. CoachingUploads looks at what reached the
 * server, which lets upload tests check more than the screen.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Zenvinex.Mobile.Fusion.Tests
{
    /// <summary>Coaching from the assessment landing page's coaching row (Ben Carter, anna's synced data set), on a tablet unless said.</summary>
    public class CoachingTests
    {
        /// <summary>
        /// Store file for the coaching activity. It exists while the activity is open and is
        /// deleted once the wrap-up uploads.
        /// </summary>
        private const string ActivityFile = "coaching-activity-801.json";

        /// <summary>
        /// Signs in, opens drawer entry 4 and then row 3 of the assessment landing page. Unlike the
        /// other helpers, it defaults to the tablet layout.
        /// </summary>
        private static AppSession Master(bool tablet = true, bool licenceValid = false)
        {
            var app = new AppSession(tablet, licenceValid, syncedUser: "anna");
            app.SignIn("anna", "anna-pass-1");
            app.Run("tap menuButton", "item navigationMenuList 4", "item assessmentLandingPage 3");
            return app;
        }

        /// <summary>
        /// Counts uploaded assessment files, searching subfolders, whose text contains the coaching
        /// key. It returns zero when no uploads folder exists yet, so tests without uploads do not
        /// throw.
        /// </summary>
        private static int CoachingUploads(AppSession app) => Directory.Exists(app.State.UploadsDir)
            ? Directory.GetFiles(app.State.UploadsDir, "assessment-*.json", SearchOption.AllDirectories).Count(f => File.ReadAllText(f).Contains("\"coaching\""))
            : 0;

        [Theory]
        [InlineData(false, "#2: Wrap-up")]
        [InlineData(true, "coachingConversation EditText \"\" hint \"The conversation\"")]
        public void SettingUpAnActivityShowsItsMasterAndFirstItem(bool tablet, string expected)
        {
            // A phone lists the whole master, down to the wrap-up row. A tablet shows the master
            // beside the first item's empty conversation field.
            using var app = Master(tablet);
            var master = app.Screen();
            Assert.Contains("#0: Conversation", master);
            Assert.Contains("#1: Opening the call", master);
            Assert.Contains(expected, master);
            Assert.True(File.Exists(app.StorePath(ActivityFile)));
        }

        [Fact]
        public void FinishedConversationIsReadBackReadOnly()
        {
            using var app = Master();
            // Finishes the conversation on row 3, then opens landing row 8 and types there without
            // finishing.
            app.Run("type coachingConversation Agreed to greet by name", "tap coachingFinishConversation", "back", "item assessmentLandingPage 8", "type coachingConversation Asks for the order");
            // Reopening row 3 shows the finished text as read-only with no finish button. Row 8
            // still holds its unfinished text as editable.
            var again = app.Run("back", "item assessmentLandingPage 3", "screen");
            Assert.Contains("coachingConversation TextView \"Agreed to greet by name\"", again);
            Assert.DoesNotContain("coachingFinishConversation", again);
            Assert.Contains("coachingConversation EditText \"Asks for the order\"", app.Run("back", "item assessmentLandingPage 8", "screen"));
        }

        [Fact]
        public void TopicFormIsKept()
        {
            using var app = Master();
            // Fills the three topic fields for master row 1, then moves to row 0 and back.
            app.Run("item coachingMasterList 1", "type topicFormText Greeting", "type topicFormPosNote Warm tone", "type topicFormDevNote Ask more");
            var form = app.Run("item coachingMasterList 0", "item coachingMasterList 1", "screen");
            Assert.Contains("topicFormPosNote EditText \"Warm tone\"", form);
            // The development note is written into the activity file as well as kept on screen.
            Assert.Contains("\"DevelopmentNote\": \"Ask more\"", File.ReadAllText(app.StorePath(ActivityFile)));
        }

        [Fact]
        public void OnAPhoneTheConversationAndTopicFormKeepWhatWasTyped()
        {
            using var app = Master(tablet: false);
            // On a phone each master row opens its own screen, and switching rows must keep what
            // was typed on each.
            app.Run("item coachingMasterList 0", "type coachingConversation Agreed to greet by name", "item coachingMasterList 1", "type topicFormText Greeting");
            Assert.Contains("coachingConversation EditText \"Agreed to greet by name\"", app.Run("item coachingMasterList 0", "screen"));
            Assert.Contains("topicFormText EditText \"Greeting\"", app.Run("item coachingMasterList 1", "screen"));
        }

        [Fact]
        public void PickedTopicJoinsTheMasterList()
        {
            using var app = Master();
            // The picker leaves out topics already on the master. Choosing its second entry
            // appends that topic after the existing two rows.
            var picker = app.Run("tap coachingPickTopic", "screen");
            Assert.Contains("#0: Handling objections", picker);
            Assert.DoesNotContain("Opening the call", picker);
            Assert.Contains("#2: Closing the sale", app.Run("item topicPickerList 1", "screen"));
        }

        [Fact]
        public void SessionTimeGoesOnTheSessionDate()
        {
            using var app = Master();
            var picker = app.Run("tap coachingPlanSession", "screen");
            // The picker opens on the session's stored minute.
            Assert.Contains("minute NumberPicker \"40\"", picker);
            // 14:37 is refused with an error, while 14:35 is accepted and saved onto the session's
            // existing day.
            Assert.Contains("error", app.Run("time 14:37"));
            app.Run("time 14:35", "tap sessionSave");
            Assert.Contains("coachingSession TextView \"Session: Tue 12 Jan 2027 14:35\"", app.Screen());
        }

        [Fact]
        public void PlannedSessionNearTheHourOpensOnTheNextHour()
        {
            // Builds the session by hand so the stored data set can be edited before sign-in.
            // Moving the planned time to 09:58 makes the picker open on the next full hour, 10:00,
            // and saving keeps that.
            using var app = new AppSession(tablet: true, syncedUser: "anna");
            // The replace matches only that exact stored timestamp; if the text differs, the data
            // set is left unchanged.
            File.WriteAllText(app.StorePath("dataset.json"), File.ReadAllText(app.StorePath("dataset.json")).Replace("2027-01-12T09:40:00", "2027-01-12T09:58:00"));
            app.SignIn("anna", "anna-pass-1");
            var picker = app.Run("tap menuButton", "item navigationMenuList 4", "item assessmentLandingPage 3", "tap coachingPlanSession", "screen");
            Assert.Contains("time_display TextView \"10:00 AM\"", picker);
            Assert.Contains("coachingSession TextView \"Session: Tue 12 Jan 2027 10:00\"", app.Run("tap sessionSave", "screen"));
        }

        [Fact]
        public void WrapUpIsUploadedAndTheActivityCloses()
        {
            // Uploading the wrap-up returns to the assessment landing page, sends one coaching
            // upload and deletes the activity file.
            using var app = Master(licenceValid: true);
            var landing = app.Run("item coachingMasterList 2", "type coachingWrapUpComment Good progress", "tap coachingUpload", "screen");
            Assert.Contains("AssessmentLandingPageView", landing);
            Assert.Equal(1, CoachingUploads(app));
            Assert.False(File.Exists(app.StorePath(ActivityFile)));
        }

        [Fact]
        public void RefusedUploadAsksToSignInAgainAfterPlanning()
        {
            // Without a valid licence, planning a session still saves, but the upload is refused
            // with the sign-in prompt and nothing reaches the server.
            using var app = Master();
            app.Run("tap coachingPlanSession", "tap sessionSave");
            var refused = app.Run("item coachingMasterList 2", "tap coachingUpload", "screen");
            Assert.Contains("reauth_sign_in_btn", refused);
            Assert.Equal(0, CoachingUploads(app));
        }
    }
}
