// Stand-in for AndroidX's AndroidX.Fragment.App.DialogFragment: a fragment shown in its own Dialog, a window stacked over the activity.
using Android.App;
using Android.Content;
using Android.Views;

namespace AndroidX.Fragment.App
{
    public partial class DialogFragment : Fragment
    {
        private bool _cancelable = true;
        /// <summary>
        /// Starts true, so a dialog fragment added by its own transaction rather than by Show
        /// counts as dismissed here: Dismiss and a cancel then leave it added, whereas AndroidX
        /// clears this flag on attach when Show was not used and removes the fragment.
        /// </summary>
        private bool _dismissed = true;

        public Dialog Dialog => FragmentDialog;

        public bool Cancelable
        {
            get => _cancelable;
            set
            {
                _cancelable = value;
                FragmentDialog?.SetCancelable(value);
            }
        }

        internal FragmentDialog FragmentDialog { get; private set; }

        public void Show(FragmentManager manager, string tag)
        {
            _dismissed = false;
            manager.BeginTransaction().Add(this, tag).Commit();
        }

        public void Dismiss() => DismissInternal(false, false);

        public void DismissAllowingStateLoss() => DismissInternal(true, false);

        // Called once whenever the dialog goes away: by Dismiss(), or cancelled by the user (`back`).
        public virtual void OnDismiss(IDialogInterface dialog)
        {
            if (!_dismissed)
                DismissInternal(true, true);
        }

        internal override LayoutInflater PerformGetLayoutInflater()
        {
            FragmentDialog = new FragmentDialog(Activity, this);
            FragmentDialog.SetCancelable(_cancelable);
            return base.PerformGetLayoutInflater();
        }

        internal override void PerformViewCreated()
        {
            if (View != null)
                FragmentDialog.SetContentView(View);
        }

        internal override void PerformStart()
        {
            base.PerformStart();
            FragmentDialog?.Show();
        }

        internal override void PerformDestroyView()
        {
            base.PerformDestroyView();
            var dialog = FragmentDialog;
            FragmentDialog = null;
            if (dialog == null)
                return;
            dialog.Detach();
            if (!_dismissed)
            {
                _dismissed = true;
                OnDismiss(dialog);
            }
        }

        // The dialog was dismissed by itself (cancelled): the fragment goes too.
        internal void DialogDismissed(Dialog dialog) => OnDismiss(dialog);

        private void DismissInternal(bool allowStateLoss, bool fromOnDismiss)
        {
            if (_dismissed)
                return;
            _dismissed = true;
            var dialog = FragmentDialog;
            if (dialog != null)
            {
                dialog.Detach();
                if (!fromOnDismiss)
                    OnDismiss(dialog);
            }
            if (ParentFragmentManager == null)
                return;
            var transaction = ParentFragmentManager.BeginTransaction().Remove(this);
            if (allowStateLoss)
                transaction.CommitAllowingStateLoss();
            else
                transaction.Commit();
        }
    }

    // The window of a dialog fragment; dismissing it (as `back` does when cancelable) dismisses the fragment.
    internal partial class FragmentDialog : Dialog
    {
        private DialogFragment _owner;

        public FragmentDialog(Context context, DialogFragment owner) : base(context)
        {
            _owner = owner;
        }

        public override void Dismiss()
        {
            var wasShowing = IsShowing;
            base.Dismiss();
            var owner = _owner;
            _owner = null;
            if (wasShowing && owner != null)
                owner.DialogDismissed(this);
        }

        // Closes the window without telling the fragment, which is already going.
        internal void Detach()
        {
            _owner = null;
            Dismiss();
        }
    }
}
