/*
 * Displays a titled message in a dialog fragment whose one wired action, OK, dismisses it.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace Zenvinex.Mobile.Fusion.Android.Views.Dialogs.DialogFragments
{
    /// <summary>An information popup: a title, a message and OK, which closes it.</summary>
    public class PopUpDialog : DialogFragment
    {
        private readonly string _title;
        private readonly string _message;

        public PopUpDialog(Context context, string title, string message)
        {
            _title = title;
            _message = message;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The texts are set from the fields each time the view is created; a null title or
            // message leaves that text view empty.
            var view = inflater.Inflate(Resource.Layout.GenericResponseDialog, container, false);
            view.FindViewById<TextView>(Resource.Id.gp_dialog_title).Text = _title;
            view.FindViewById<TextView>(Resource.Id.generic_dialog_body_text).Text = _message;
            // Only OK is wired here; back and outside taps follow the dialog fragment's own
            // Cancelable setting.
            view.FindViewById<Button>(Resource.Id.btn_dialog_ok).Click += (sender, e) => Dismiss();
            return view;
        }
    }
}
