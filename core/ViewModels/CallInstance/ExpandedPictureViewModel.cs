/*
 * Shows one picture full screen: Prepare takes its file path, Name is that path's file name
 * without folders, and Close asks the navigation service to remove this view model.
 */
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance
{
    /// <summary>A picture full screen (the parameter is its file).</summary>
    public class ExpandedPictureViewModel : MvxViewModel<string>
    {
        public string Picture { get; private set; }

        public string Name => System.IO.Path.GetFileName(Picture);

        public override void Prepare(string picture) => Picture = picture;

        public void Close() => Mvx.IoCProvider.Resolve<IMvxNavigationService>().Close(this);
    }
}
