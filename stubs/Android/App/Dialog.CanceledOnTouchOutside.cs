// Stand-in for Android's Dialog.SetCanceledOnTouchOutside: whether a touch outside the window cancels the dialog.
namespace Android.App
{
    public partial class Dialog
    {
        internal bool CanceledOnTouchOutside { get; private set; } = true;

        public void SetCanceledOnTouchOutside(bool cancel) => CanceledOnTouchOutside = cancel;
    }
}
