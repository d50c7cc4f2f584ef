/*
 * Checks sign-in against the test server: good credentials store a session token and move past the
 * login screen, while a wrong password or a stopped server shows a failure dialog and stores no
 * session. It also checks that the permissions dialog stays after a denial and goes away once
 * permission is allowed and retried.
 */
using System.IO;
using Xunit;

namespace Zenvinex.Mobile.Fusion.Tests
{
    public class SignInTests
    {
        [Fact]
        public void GoodCredentialsStoreTheSessionAndLeaveTheLoginScreen()
        {
            using var app = new AppSession();
            var screen = app.SignIn("anna", "anna-pass-1");
            // The file is lowercased so the token key matches whatever its casing.
            Assert.Contains("\"token\"", File.ReadAllText(app.StorePath("session.json")).ToLowerInvariant());
            Assert.Contains("over FirstTimeLoginView", screen);
        }

        [Fact]
        public void WrongPasswordShowsTheMappedFailure()
        {
            using var app = new AppSession();
            var screen = app.SignIn("anna", "wrong");
            Assert.Contains("Sign-in failed", screen);
            Assert.Contains("The user name or password is incorrect.", screen);
            // A failed sign-in must write no session file.
            Assert.False(File.Exists(app.StorePath("session.json")));
            // Dismissing the failure dialog returns to the login button.
            Assert.Contains("loginButton", app.Run("tap defaultDialogOKButton", "screen"));
        }

        [Fact]
        public void ServerDownShowsTheConnectionFailure()
        {
            using var app = new AppSession();
            // The server is stopped before signing in, so the request cannot connect.
            app.StopServer();
            var screen = app.SignIn("anna", "anna-pass-1");
            Assert.Contains("No connection", screen);
            Assert.False(File.Exists(app.StorePath("session.json")));
        }

        [Fact]
        public void PermissionsDialogStaysWhileDeniedAndGoesOnceAllowed()
        {
            using var app = new AppSession();
            Assert.Contains("Permissions required", app.Screen());
            // Denying and retrying keeps the dialog over the login view.
            var denied = app.Run("tap RetryButton", "deny", "screen");
            Assert.Contains("Dialog over LoginView", denied);
            Assert.Contains("RetryButton", denied);
            var allowed = app.Run("allow", "tap RetryButton", "screen");
            Assert.Contains("loginButton", allowed);
            Assert.DoesNotContain("RetryButton", allowed);
        }
    }
}
