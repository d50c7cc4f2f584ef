/*
 * Shows Android toasts, short or long, from a resource id or a plain string. Callers off the UI
 * thread, as in the QR scan fragment, wrap these calls in RunOnUiThread.
 */
using Android.Content;
using Android.Widget;

namespace Zenvinex.Mobile.Fusion.Android.Utilities
{
    public class Toaster
    {
        public static void ShortToast(Context context, int messageId)
        {
            // An id with no string resource makes GetString throw Resources.NotFoundException.
            var message = context.Resources.GetString(messageId);
            Toast.MakeText(context, message, ToastLength.Short).Show();
        }

        public static void ShortToastString(Context context, string message)
        {
            Toast.MakeText(context, message, ToastLength.Short).Show();
        }

        public static void LongToast(Context context, int messageId)
        {
            var message = context.Resources.GetString(messageId);
            Toast.MakeText(context, message, ToastLength.Long).Show();
        }

        public static void LongToastString(Context context, string message)
        {
            Toast.MakeText(context, message, ToastLength.Long).Show();
        }
    }
}
