using MvvmCross.ViewModels;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance
{
    /// <summary>The call's files under a folder (the parameter); its list comes with the files screen.</summary>
    public class FileListViewModel : MvxViewModel<string>
    {
        public string Path { get; private set; }

        public override void Prepare(string path) => Path = path;
    }
}
