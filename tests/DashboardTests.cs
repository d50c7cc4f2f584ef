/*
 * Covers the home screen, its sync and upload buttons, linked apps, the system info tools and
 * smart links. Dashboard only signs in on a fresh synced session, so each test starts on the home
 * screen. Tests write open or closed calls straight into the store before tapping the button that
 * reads them. Server-side effects are read from app.State: its uploads folder and its diagnostic
 * sessions.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Zenvinex.Mobile.Fusion.Tests
{
    /// <summary>The dashboard and the screens it opens, from a synced state (the data set as the server serves it).</summary>
    public class DashboardTests
    {
        private static AppSession Dashboard(bool tablet = false, bool licenceValid = false)
        {
            var app = new AppSession(tablet, licenceValid, syncedUser: "anna");
            app.SignIn("anna", "anna-pass-1");
            return app;
        }

        [Fact]
        public void DrawerMenuItemsGiveTabsPerContentContainer()
        {
            using var app = Dashboard();
            // With the network off, the home screen shows the offline indicator, with the Home tab
            // selected and Apps not.
            var home = app.Run("network off", "screen");
            Assert.Contains("offlineIndicator", home);
            Assert.Contains("[x] \"Home\"", home);
            Assert.Contains("[ ] \"Apps\"", home);
            Assert.Contains("#1: My Performance", app.Run("tap menuButton", "screen"));
            // Each drawer entry opens its own container with its own tabs. The second entry's
            // first tab compares calls made with calls planned.
            var performance = app.Run("item navigationMenuList 1", "screen");
            Assert.Contains("toolbarTitle TextView \"My Performance\"", performance);
            Assert.Contains("#0: Calls made | 12 of 15 planned", performance);
            Assert.Contains("#0: Spring range", app.Run("tab 1", "screen"));
        }

        [Fact]
        public void FullSyncFromHomeUploadsTheClosedCallsAndReportsTheCounts()
        {
            using var app = Dashboard(licenceValid: true);
            // One seeded closed call is counted in the sync prompt. Confirming uploads it as
            // exactly one calls file and removes the closed-calls file.
            File.WriteAllText(app.StorePath("closed-calls.json"), "[{\"callId\":5002,\"answers\":[{\"question\":1,\"value\":\"yes\"}]}]");
            Assert.Contains("This will initiate an upload of 1 closed calls", app.Run("tap image_start_dataSync", "screen"));
            var result = app.Run("tap generic_dialog_positive_btn", "screen");
            Assert.Contains("Sync Complete", result);
            Assert.Contains("1 call uploaded", result);
            Assert.Single(Directory.GetFiles(app.State.UploadsDir, "calls-*.json", SearchOption.AllDirectories));
            Assert.False(File.Exists(app.StorePath("closed-calls.json")));
        }

        [Theory]
        [InlineData(5002, "Calls in progress")]
        [InlineData(5001, "This will sync your data from the server.")]
        public void OnlyOpenCallsThatHaveNotExpiredBlockTheFullSync(int callId, string answer)
        {
            using var app = Dashboard(licenceValid: true);
            // An open-calls file naming 5002, the call the calls tests start, blocks the full
            // sync. Naming 5001 lets the normal sync prompt open.
            File.WriteAllText(app.StorePath("open-calls.json"), "[{\"callId\":" + callId + "}]");
            Assert.Contains(answer, app.Run("tap image_start_dataSync", "screen"));
        }

        [Fact]
        public void RefusedLicenceOnHomeAsksToSignInAgain()
        {
            using var app = Dashboard();
            // Without a valid licence the sync asks to sign in again. Cancelling, visiting another
            // drawer entry and coming back does not change that.
            Assert.Contains("reauth_sign_in_btn", app.Run("tap image_start_dataSync", "screen"));
            Assert.Contains("reauth_sign_in_btn", app.Run("tap reauth_cancel_btn", "tap menuButton", "item navigationMenuList 4", "back", "tap image_start_dataSync", "screen"));
        }

        [Fact]
        public void UploadOnlyWithNothingClosedSaysSo()
        {
            using var app = Dashboard(licenceValid: true);
            // With no closed calls, upload-only answers with a dialog saying there is nothing to
            // upload.
            var screen = app.Run("tap image_start_upload_required", "screen");
            Assert.Contains("No calls to upload", screen);
            Assert.Contains("There are no closed calls left to upload.", screen);
        }

        [Fact]
        public void LinkedAppLaunchesOnlyOnceInstalled()
        {
            using var app = Dashboard();
            // A linked app gives a toast until its package is installed; after that, the same tile
            // sends a launch intent.
            Assert.Contains("toast: No app found for FieldView", app.Run("tab 1", "item gridview 0"));
            Assert.Contains("intent: android.intent.action.MAIN com.stayinfront.touch", app.Run("install com.stayinfront.touch", "item gridview 0"));
        }

        [Fact]
        public void TabletHomeGridSaysWhenAnAppCannotBeFound()
        {
            using var app = Dashboard(tablet: true);
            // The tablet home has no Apps tab, and its launcher grid reports an app it cannot find
            // with a toast.
            Assert.DoesNotContain("\"Apps\"", app.Screen());
            Assert.Contains("toast: Cannot locate Email", app.Run("item gridViewLauncher 1"));
        }

        [Fact]
        public void SystemInfoShowsTheDeviceAndBackReturnsToTheDashboard()
        {
            using var app = Dashboard();
            // Row 2 of the apps grid opens system info, which shows the platform version and the
            // app build.
            var info = app.Run("tab 1", "item gridview 2", "screen");
            Assert.Contains("system_info_android_version TextView \"Android 14\"", info);
            Assert.Contains("system_info_app_build TextView \"1.0.0\"", info);
            Assert.StartsWith("DashboardContentHolderView", app.Run("back", "screen"));
        }

        [Fact]
        public void DeletingACallWarnsAboutItsAnswersAndRemovesIt()
        {
            using var app = Dashboard();
            // Seeds an open call that has an answer. Deleting asks for the call id, warns that its
            // answers will be lost, and on the second confirm removes the id from both the data
            // set and the open calls.
            File.WriteAllText(app.StorePath("open-calls.json"), "[{\"callId\":5003,\"answers\":[{\"question\":1,\"value\":\"no\"}]}]");
            app.Run("tab 1", "item gridview 2", "tap btn_delete_call", "type edit_call_delete_id 5003");
            Assert.Contains("This call has answers that will be lost.", app.Run("tap button1", "screen"));
            Assert.Contains("toast: Call deleted", app.Run("tap button1"));
            Assert.DoesNotContain("5003", File.ReadAllText(app.StorePath("dataset.json")));
            Assert.DoesNotContain("5003", File.ReadAllText(app.StorePath("open-calls.json")));
        }

        [Fact]
        public void DiagnosticsAreSentOnlyWithTheSessionsSupportCode()
        {
            using var app = Dashboard();
            Assert.Contains("Diagnostic session started", app.Run("tab 1", "item gridview 2", "tap btn_start_diagnostics", "screen"));
            // Starting diagnostics creates exactly one server-side session. Its display code is
            // shown to the user, and its support code is the one the form accepts.
            var session = app.State.DiagnosticSessions.Single();
            Assert.Contains(session.DisplayCode, app.Run("tap btn_dialog_ok", "tap btn_start_diagnostics", "screen"));
            // A code that is not the session's support code is rejected.
            Assert.Contains("Invalid support code", app.Run("type edit_support_code_entry 000000", "tap button1", "screen"));
            var sent = app.Run("tap btn_dialog_ok", "tap btn_start_diagnostics", "type edit_support_code_entry " + session.SupportCode, "tap button1", "screen");
            Assert.Contains("Diagnostics sent", sent);
            // Sending writes files under that session's own folder in the diagnostics uploads.
            Assert.NotEmpty(Directory.GetFiles(Path.Combine(app.State.UploadsDir, "diagnostics", session.SessionId)));
        }

        [Theory]
        [InlineData(false, "SmartLinkSelectionMenuView")]
        [InlineData(true, "over DashboardContentHolderView")]
        public void SmartLinkOpensItsAppOnPhoneAndTablet(bool tablet, string menu)
        {
            // A phone opens the smart-link menu as its own view, and a tablet shows it over the
            // dashboard. Either way, the dashboard is in front again once a link is chosen.
            using var app = Dashboard(tablet);
            Assert.Contains(menu, app.Run("tap smartLinksButton", "screen"));
            Assert.Contains("toast: Maps is not installed on this device", app.Run("item smartLinkList 0"));
            Assert.Contains("intent: android.intent.action.MAIN com.google.android.apps.maps", app.Run("install com.google.android.apps.maps", "item smartLinkList 0"));
            Assert.StartsWith("DashboardContentHolderView", app.Screen());
        }
    }
}
