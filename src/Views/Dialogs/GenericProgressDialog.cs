/*
 * Shows a non-cancelable dialog with a fixed message while Visible is true, creating the dialog on
 * the first show and reusing it afterwards.
 */
using Android.App;
using Android.Content;
using Android.Widget;

namespace Zenvinex.Mobile.Fusion.Android.Views.Dialogs
{
    /// <summary>
    /// A modal progress dialog with a fixed message, driven by a binding: Visible true shows it, false hides it.
    /// </summary>
    public class GenericProgressDialog
    {
        private readonly Context _context;
        private readonly string _message;
        private Dialog _dialog;
        private bool _visible;

        public GenericProgressDialog(Context context, string message)
        {
            _context = context;
            _message = message;
        }

        public bool Visible
        {
            get => _visible;
            set
            {
                // Setting the same value again does nothing, so repeated binding updates neither
                // stack Show calls nor dismiss a dialog twice.
                if (_visible == value)
                    return;
                _visible = value;
                if (value)
                    Show();
                else
                    _dialog?.Dismiss();
            }
        }

        private void Show()
        {
            // The dialog is built only once and kept in the field after Dismiss, so a later true
            // shows the same dialog again.
            if (_dialog == null)
            {
                _dialog = new Dialog(_context);
                _dialog.SetContentView(Resource.Layout.dialog_generic_progress);
                _dialog.FindViewById<TextView>(Resource.Id.generic_progress_msg).Text = _message;
                // Not cancelable, and the dialog is private to this class, so only setting Visible
                // to false hides it.
                _dialog.SetCancelable(false);
            }
            _dialog.Show();
        }
    }
}
