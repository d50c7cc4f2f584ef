/*
 * Checks the first sign-in, when the data set is downloaded: a valid licence stores it as served,
 * a refused licence goes through reauthentication, and a stopped server offers a resync. These
 * sessions are created without a synced user, so sign-in itself runs the sync.
 */
using System.IO;
using Xunit;

namespace Zenvinex.Mobile.Fusion.Tests
{
    public class FirstSyncTests
    {
        [Fact]
        public void WithAValidLicenceTheDataSetIsStoredAsServedAndTheDashboardOpens()
        {
            using var app = new AppSession(licenceValid: true);
            var screen = app.SignIn("anna", "anna-pass-1");
            // Compares the stored text with the data file next to the test binaries, so any change
            // the app makes to the data set fails this check.
            Assert.Equal(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "data", "dataset-anna.json")), File.ReadAllText(app.StorePath("dataset.json")));
            Assert.Contains("DashboardContentHolderView", screen);
        }

        [Fact]
        public void RefusedLicenceAsksToSignInAgainAndReauthenticationRestartsTheSync()
        {
            using var app = new AppSession();
            Assert.Contains("reauth_sign_in_btn", app.SignIn("anna", "anna-pass-1"));
            // A wrong password is rejected first. The licence is then made valid, so the correct
            // password restarts the sync and stores the data set.
            Assert.Contains("The user name or password is incorrect.", app.Run("type reauth_password nope", "tap reauth_sign_in_btn", "screen"));
            app.State.LicenceValid = true;
            var screen = app.Run("type reauth_password anna-pass-1", "tap reauth_sign_in_btn", "screen");
            Assert.True(File.Exists(app.StorePath("dataset.json")));
            Assert.Contains("DashboardContentHolderView", screen);
        }

        [Fact]
        public void CancelledReauthenticationLeavesTheChoiceOnTheSyncScreen()
        {
            using var app = new AppSession();
            app.SignIn("anna", "anna-pass-1");
            // Cancelling reauthentication stays on the sync screen with a reauthenticate choice
            // and a cancel choice. Cancelling there returns to login and leaves no session file.
            Assert.Contains("You need to reauthticate to continue.", app.Run("tap reauth_cancel_btn", "screen"));
            Assert.Contains("reauth_sign_in_btn", app.Run("tap syncview_reauth_btn", "screen"));
            var login = app.Run("tap reauth_cancel_btn", "tap syncview_cancel_btn", "screen");
            Assert.Contains("loginButton", login);
            Assert.False(File.Exists(app.StorePath("session.json")));
        }

        [Fact]
        public void ServerDownFailsTheSyncWithRetry()
        {
            string dataDir;
            // A first session signs in and is disposed, leaving its data directory behind. The
            // second session reuses that directory with the server stopped.
            using (var first = new AppSession())
            {
                first.SignIn("anna", "anna-pass-1");
                dataDir = first.DataDir;
            }
            using var app = new AppSession(dataDir: dataDir);
            app.StopServer();
            // The retry goes through an allow step. With the server down, the sync fails with the
            // problem text, and resync returns to the same failure.
            var screen = app.Run("tap RetryButton", "allow", "screen");
            Assert.Contains("It looks like we had some problems syncing your data.", screen);
            Assert.Contains("syncview_resync_btn", screen);
            Assert.Contains("syncview_resync_btn", app.Run("tap syncview_resync_btn", "screen"));
        }
    }
}
