// Stand-in for Android's Android.App.Dialog and AlertDialog: windows stacked over an activity; an AlertDialog's title, message and buttons are views the host prints and taps.
using System;
using Android.Content;
using Android.Host;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public partial class Dialog : Java.Lang.Object, IDialogInterface
    {
        public Dialog(Context context)
        {
            Context = context;
            Window = new Window(context);
        }

        public Context Context { get; }

        public Window Window { get; }

        public bool IsShowing { get; private set; }

        internal bool Cancelable { get; private set; } = true;

        public void SetContentView(int layoutResID)
        {
            Window.Content.RemoveAllViews();
            LayoutInflater.From(Context).Inflate(layoutResID, Window.Content, true);
        }

        public void SetContentView(View view)
        {
            Window.Content.RemoveAllViews();
            Window.Content.AddView(view);
        }

        public View FindViewById(int id) => Window.Content.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => Window.Content.FindViewById<T>(id);

        public void SetCancelable(bool flag) => Cancelable = flag;

        public virtual void Show()
        {
            if (IsShowing)
                return;
            IsShowing = true;
            AndroidHost.Current.ShowDialog(this);
        }

        public virtual void Dismiss()
        {
            if (!IsShowing)
                return;
            IsShowing = false;
            AndroidHost.Current.DismissDialog(this);
        }

        /// <summary>
        /// Cancel is only Dismiss here, whereas Android first sends the cancel to the dialog's
        /// cancel listener.
        /// </summary>
        public void Cancel() => Dismiss();
    }

    public partial class AlertDialog : Dialog
    {
        public const int ButtonPositive = -1;
        public const int ButtonNegative = -2;

        protected AlertDialog(Context context) : base(context)
        {
        }

        public partial class Builder : Java.Lang.Object
        {
            private readonly Context _context;
            private string _title;
            private string _message;
            private View _view;
            private bool _cancelable = true;
            private (string Text, EventHandler<DialogClickEventArgs> Handler)? _positive;
            private (string Text, EventHandler<DialogClickEventArgs> Handler)? _negative;

            public Builder(Context context)
            {
                _context = context;
            }

            public Builder SetTitle(string title)
            {
                _title = title;
                return this;
            }

            public Builder SetTitle(int titleId) => SetTitle(_context.GetString(titleId));

            public Builder SetMessage(string message)
            {
                _message = message;
                return this;
            }

            public Builder SetView(View view)
            {
                _view = view;
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                _cancelable = cancelable;
                return this;
            }

            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler)
            {
                _positive = (_context.GetString(textId), handler);
                return this;
            }

            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler)
            {
                _negative = (_context.GetString(textId), handler);
                return this;
            }

            // Lays the dialog out as views: title, message, the custom view, then the buttons (ids button1, button2).
            public AlertDialog Create()
            {
                var dialog = new AlertDialog(_context);
                dialog.SetCancelable(_cancelable);
                var panel = new LinearLayout(_context) { Orientation = Orientation.Vertical };
                if (_title != null)
                    panel.AddView(new TextView(_context) { Id = ResourceTable.TitleId, Text = _title });
                if (_message != null)
                    panel.AddView(new TextView(_context) { Id = ResourceTable.MessageId, Text = _message });
                if (_view != null)
                    panel.AddView(_view);
                AddButton(dialog, panel, ResourceTable.Button1Id, ButtonPositive, _positive);
                AddButton(dialog, panel, ResourceTable.Button2Id, ButtonNegative, _negative);
                // The views exist as soon as Create returns here, whereas Android builds the
                // alert's layout only when it is first shown, so lookups before Show find nothing
                // there.
                dialog.SetContentView(panel);
                return dialog;
            }

            private void AddButton(AlertDialog dialog, ViewGroup panel, int id, int which, (string Text, EventHandler<DialogClickEventArgs> Handler)? button)
            {
                if (button == null)
                    return;
                var view = new Button(_context) { Id = id, Text = button.Value.Text };
                view.Click += (sender, e) =>
                {
                    button.Value.Handler?.Invoke(dialog, new DialogClickEventArgs(which));
                    dialog.Dismiss();
                };
                // The buttons are stacked in the vertical panel, positive first, whereas Android
                // sets them side by side in a button bar.
                panel.AddView(view);
            }
        }
    }
}
