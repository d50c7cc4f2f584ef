using System;

namespace Zenvinex.Mobile.Fusion.Android
{
    /// <summary>
    /// The app's presenter as screens see it: a screen registers itself as the host of a view model type, and
    /// requests for that type go to it first. A later registration for the same type replaces the earlier one.
    /// </summary>
    public interface ICustomPresenter
    {
        void Register(Type viewModelType, IFragmentHost host);
    }
}
