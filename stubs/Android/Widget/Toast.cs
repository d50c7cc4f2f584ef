// Stand-in for Android's Android.Widget.Toast: Show() hands the text to the host, which prints it after the command.
using Android.Content;
using Android.Host;

namespace Android.Widget
{
    public partial class Toast : Java.Lang.Object
    {
        private Toast(string text)
        {
            Text = text;
        }

        internal string Text { get; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context.GetString(resId));

        public void Show() => AndroidHost.Current.ShowToast(this);
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }
}
