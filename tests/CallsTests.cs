/*
 * Drives the call list through AppSession command scripts and checks both the returned text and
 * the files in the app's store. Each test builds its own session with CallFile, so no state
 * carries over between tests. The tablet flag picks the layout, and the licence flag decides
 * whether a sync reaches the server. Steps in one Run are applied in order, and the assertions on
 * layout use runs that end in "screen".
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Zenvinex.Mobile.Fusion.Tests
{
    /// <summary>The Call File page, a call's landing page, planning and starting a call, from a synced state.</summary>
    public class CallsTests
    {
        /// <summary>
        /// Signs in the synced user and opens the drawer entry at index 3, which lands on the call
        /// list; every test starts here on a fresh session.
        /// </summary>
        private static AppSession CallFile(bool tablet = false, bool licenceValid = false)
        {
            var app = new AppSession(tablet, licenceValid, syncedUser: "anna");
            app.SignIn("anna", "anna-pass-1");
            app.Run("tap menuButton", "item navigationMenuList 3");
            return app;
        }

        [Fact]
        public void CallFileListsTheUsersCallsByPlannedDate()
        {
            using var app = CallFile();
            var list = app.Screen();
            // The "#n" prefix is the row's index in the list, so these checks pin the order by
            // planned date as well as the content.
            Assert.Contains("#0: Planned Mon 06 Jan 2025 | Northgate Superstore", list);
            Assert.Contains("#2: Planned Wed 08 Jan 2025 | Briggate Market", list);
        }

        [Fact]
        public void GroupingByStatusRegroupsTheList()
        {
            using var app = CallFile();
            // Grouping by status puts each call's status where the planned date was, and the same
            // calls stay at rows 0 and 2.
            var list = app.Run("tap sortImageView", "tap menu_group_status", "screen");
            Assert.Contains("#0: Planned | Northgate Superstore", list);
            Assert.Contains("#2: Visited | Briggate Market", list);
        }

        [Fact]
        public void AttributeFilterKeepsTheMatchingCallsUntilReset()
        {
            using var app = CallFile(tablet: true);
            // The attribute picker lists the attributes found on the synced calls.
            Assert.Contains("Convenience, Market, Supermarket", app.Run("tap attributeFilterButton", "screen"));
            var filtered = app.Run("type attributeFilterText market", "tap okbtn", "screen");
            // Only one of the three calls survives the filter, and the count label names the
            // filter text. The reset icon restores the unfiltered count of three.
            Assert.Contains("\"1 call with market\"", filtered);
            Assert.Contains("callTitle TextView \"Briggate Market\"", filtered);
            Assert.DoesNotContain("Northgate Superstore", filtered);
            Assert.Contains("\"3 calls\"", app.Run("tap resetFilterImageView", "screen"));
        }

        [Fact]
        public void FullSyncFromTheListDownloadsAndReportsTheCounts()
        {
            // A valid licence lets the full sync run. Nothing was closed locally beforehand, so
            // the uploaded count is zero.
            using var app = CallFile(licenceValid: true);
            Assert.Contains("This will sync your data from the server.", app.Run("tap full_sync", "screen"));
            var result = app.Run("tap download_sync", "screen");
            Assert.Contains("Sync Complete", result);
            // The two counts are matched as one string joined by a backslash-n sequence, not by a
            // real line break.
            Assert.Contains("0 callsheets uploaded successfully\\n0 new calls downloaded", result);
        }

        [Fact]
        public void UploadOnlyFromTheListSendsTheClosedCalls()
        {
            using var app = CallFile(licenceValid: true);
            // Seeds one closed call with one answer straight into the store; the upload-only
            // prompt counts it as a draft.
            File.WriteAllText(app.StorePath("closed-calls.json"), "[{\"callId\":5002,\"answers\":[{\"question\":1,\"value\":\"yes\"}]}]");
            Assert.Contains("Upload only 1 drafts", app.Run("tap uploadButtonFromDrafts", "screen"));
            Assert.Contains("1 call uploaded successfully", app.Run("tap upload_only", "screen"));
            // A successful upload removes the closed-calls file.
            Assert.False(File.Exists(app.StorePath("closed-calls.json")));
            // Writes a closed call again and stops the server. The run first taps okbtn on the
            // earlier result, then repeats the upload, which now fails and offers Retry.
            File.WriteAllText(app.StorePath("closed-calls.json"), "[{\"callId\":5002}]");
            app.StopServer();
            Assert.Contains("okbtn Button \"Retry\"", app.Run("tap okbtn", "tap uploadButtonFromDrafts", "tap upload_only", "screen"));
        }

        [Theory]
        [InlineData(false, "tap full_sync")]
        [InlineData(true, "tap imageUpload")]
        public void ExpiredSessionAsksToSignInAgain(bool tablet, string sync)
        {
            using var app = CallFile(tablet, licenceValid: true);
            var session = app.StorePath("session.json");
            // Rewrites only the token value in session.json and keeps the rest of the session. The
            // pattern expects the key, a colon and one space before the quoted value; if the file
            // is formatted otherwise, nothing is replaced.
            File.WriteAllText(session, Regex.Replace(File.ReadAllText(session), "\"Token\": \"[^\"]*\"", "\"Token\": \"expired\""));
            // A phone syncs from full_sync and a tablet from imageUpload, and both must meet the
            // expired token with the sign-in prompt.
            Assert.Contains("reauth_sign_in_btn", app.Run(sync, "screen"));
        }

        [Theory]
        [InlineData(false, "CallLandingPageView")]
        [InlineData(true, "DashboardContentHolderView")]
        public void ChoosingACallOpensItsLandingPage(bool tablet, string screen)
        {
            using var app = CallFile(tablet);
            // A phone opens the landing page as its own view. A tablet keeps the dashboard holder
            // and shows the call in it, with a longer focus tab label.
            var landing = app.Run("item callList 1", "screen");
            Assert.StartsWith(screen, landing);
            Assert.Contains("callTitle TextView \"Kirkgate Express\"", landing);
            Assert.Contains(tablet ? "\"Call Focus\"" : "\"Focus\"", landing);
            Assert.Contains("#1: Orchard Cider 4x440ml", app.Run("tab 1", "screen"));
        }

        [Fact]
        public void TargetDetailsAndTheObjectivesTabWithItsComments()
        {
            using var app = CallFile();
            // Call 0's target details show its address and the window of days in which the call
            // may be made.
            var details = app.Run("item callList 0", "screen");
            Assert.Contains("targetAddress TextView \"12 Northgate, Leeds\"", details);
            Assert.Contains("callDateRange TextView \"Between Wed 01 Jan 2025 and Fri 10 Jan 2025\"", details);
            Assert.Contains("#0: Spring range on end bay | Open", app.Run("tab 2", "screen"));
            // Choosing the first objective lists its comments.
            Assert.Contains("#1: Planogram sent.", app.Run("item targetRecordList 0", "screen"));
        }

        [Theory]
        [InlineData("2030-05-01", "Planned Wed 01 May 2030")]
        [InlineData("2024-12-01", "Planned Wed 01 Jan 2025")]
        public void PlannedDateStaysWithinTheCallsRange(string picked, string planned)
        {
            using var app = CallFile();
            // The first case keeps the picked day. The second picks a day earlier than the call
            // allows and expects a later day in its place. The button, the planned-start label and
            // the list after going back all show the result.
            var landing = app.Run("item callList 1", "tap planCallButton", "date " + picked, "tap okbtn", "screen");
            Assert.Contains("planCallButton Button \"" + planned + "\"", landing);
            Assert.Contains("callPlannedStart TextView \"" + planned + "\"", landing);
            Assert.Contains(planned, app.Run("back", "screen"));
        }

        [Fact]
        public void StartingACallOpensItOnTheDevice()
        {
            using var app = CallFile();
            // Starting the call writes its id into open-calls.json, and reopening the list shows
            // its status as in progress.
            app.Run("item callList 1", "tap startCallButton");
            Assert.Contains("\"callId\": 5002", File.ReadAllText(app.StorePath("open-calls.json")));
            Assert.Contains("#1: Planned Tue 07 Jan 2025 | Kirkgate Express | Planned Tue 07 Jan 2025 | In progress",
                app.Run("back", "tap menuButton", "item navigationMenuList 3", "screen"));
        }

        [Fact]
        public void AnExpiredCallCannotStart()
        {
            using var app = CallFile();
            // Call 0's window has ended, so the start is refused with an error that names the
            // expiry day. Closing the error goes back to the landing page, and no open-calls file
            // is created.
            var refused = app.Run("item callList 0", "tap startCallButton", "screen");
            Assert.Contains("The error message is - The call expired on Fri 10 Jan 2025.", refused);
            Assert.StartsWith("CallLandingPageView", app.Run("tap btn_Close", "screen"));
            Assert.False(File.Exists(app.StorePath("open-calls.json")));
        }
    }
}
