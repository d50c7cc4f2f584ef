/*
 * Calls BaseActivity's handlers directly on the host's top activity rather than through commands.
 * Opening a file goes through a file-provider content URI and needs an installed viewer for the
 * type. A signature pad shown over the screen publishes the drawing as a PNG, with the model id
 * from the button's row, on the MvvmCross messenger.
 */
using System.IO;
using System.Reflection;
using Android.Widget;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Xunit;
using Zenvinex.Mobile.Fusion.Android;
using Zenvinex.Mobile.Fusion.Android.Views;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message;

namespace Zenvinex.Mobile.Fusion.Tests
{
    /// <summary>What every screen offers through BaseActivity: opening saved attachments and capturing signatures.</summary>
    public class BaseActivityTests
    {
        [Fact]
        public void SavedAttachmentOpensInAViewerForItsType()
        {
            using var app = new AppSession();
            var screen = (BaseActivity)app.Host.TopActivity;
            var report = Path.Combine(app.DataDir, "report.pdf");
            File.WriteAllText(report, "%PDF-1.4");
            // No viewer is installed yet, so the app shows a toast with the launcher's error.
            screen.OnOpenFile(new OpenFileMessage(this, report, true, "com.zenvinex.mobile.fusion.fileprovider"));
            Assert.Contains("toast: Error opening attachment, please try again: No activity found", app.Screen());
            // install registers a viewer for the MIME type; the intent then carries the provider
            // authority, root and full path, with the type taken from the .pdf extension.
            app.Run("install application/pdf");
            screen.OnOpenFile(new OpenFileMessage(this, report, true, "com.zenvinex.mobile.fusion.fileprovider"));
            Assert.Contains("intent: android.intent.action.VIEW content://com.zenvinex.mobile.fusion.fileprovider/root" + report + " application/pdf", app.Screen());
            // A name with no extension gives no type, so the app shows a toast.
            screen.OnOpenFile(new OpenFileMessage(this, Path.Combine(app.DataDir, "report"), true, "com.zenvinex.mobile.fusion.fileprovider"));
            Assert.Contains("toast: Error opening attachment, please try again: Could not determine the attachment type", app.Screen());
        }

        [Fact]
        public void SignatureIsPublishedAsAPngForItsModel()
        {
            using var app = new AppSession();
            // Grants the app's permissions first, as SignIn does.
            app.Run("tap RetryButton", "allow");
            var screen = (BaseActivity)app.Host.TopActivity;
            var row = new LinearLayout(screen);
            // The model id is expected to come from a TextView with this id in the button's row,
            // so the row is built by hand.
            row.AddView(new TextView(screen) { Id = Resource.Id.ModelId, Text = "42" });
            var signHere = new Button(screen);
            row.AddView(signHere);
            SignatureCreatedMessage published = null;
            // A strong reference keeps the handler alive until the token is disposed at the end.
            var token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<SignatureCreatedMessage>(message => published = message, MvxReference.Strong);
            screen.DisplaySignaturePad(signHere);
            // The pad is added over the screen's content, the last of its views.
            var content = (FrameLayout)typeof(global::Android.Views.Window).GetProperty("Content", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen.Window);
            var pad = (Xamarin.Controls.SignaturePadView)content.GetChildAt(content.ChildCount - 1);
            var submit = (Button)pad.GetChildAt(0);
            submit.PerformClick();
            // An empty pad refuses to submit.
            Assert.Contains("Signature empty", app.Screen());
            // back dismisses the message, then sign draws on the pad.
            app.Run("back", "sign 10 10 120 60");
            submit.PerformClick();
            Assert.Equal("42", published.ModelId);
            // The payload decodes to bytes that begin with the PNG signature, 0x89 then PNG.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, System.Convert.FromBase64String(published.Base64Png)[..4]);
            token.Dispose();
        }
    }
}
