using Android.Content;

namespace Zenvinex.Mobile.Fusion.Android.Views.Dialogs
{
    /// <summary>The call summary's loading dialog: a progress dialog with a title above its message.</summary>
    public class CallSummaryProgressDialog : GenericProgressDialog
    {
        public CallSummaryProgressDialog(Context context, string title, string message) : base(context, title + "\n" + message)
        {
        }
    }
}
