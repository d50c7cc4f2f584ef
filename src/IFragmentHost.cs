using MvvmCross.ViewModels;

namespace Zenvinex.Mobile.Fusion.Android
{
    /// <summary>
    /// A screen that can show some view models itself (a pane, a dialog fragment). Show returns true when it
    /// handled the request, false to let the default presentation (the view model's own activity) run.
    /// </summary>
    public interface IFragmentHost
    {
        bool Show(MvxViewModelRequest request);
    }
}
