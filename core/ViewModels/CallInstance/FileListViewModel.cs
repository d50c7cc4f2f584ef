using System;
using System.IO;
using System.Linq;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;
using Zenvinex.Mobile.Fusion.Core.Utils;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance
{
    /// <summary>The files page of a call: the files under a folder of the device.</summary>
    public record FilesRequest(int CallId, string Root);

    /// <summary>A row of the files page: a web page the call links to, or a file (Target is its URL or path).</summary>
    public record FileListItem(string Name, string Target, bool IsLink);

    /// <summary>The call's links and the files under the folder; a row opens the link or the file in another app.</summary>
    public class FileListViewModel : MvxViewModel<FilesRequest>
    {
        private readonly LocalStore _store;

        public FileListViewModel(LocalStore store)
        {
            _store = store;
        }

        public MvxObservableCollection<FileListItem> Files { get; } = new MvxObservableCollection<FileListItem>();

        public IMvxCommand<FileListItem> OpenCommand => new MvxCommand<FileListItem>(item =>
        {
            var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            if (item.IsLink)
                messenger.Publish(new OpenLinkMessage(this)
                {
                    Link = item.Target,
                    LinkResolvedSuccessfully = Uri.TryCreate(item.Target, UriKind.Absolute, out var uri) && (uri.Scheme == "http" || uri.Scheme == "https")
                });
            else
                messenger.Publish(new OpenFileMessage(this, item.Target, File.Exists(item.Target), Constants.FILE_PROVIDER));
        });

        public override void Prepare(FilesRequest request)
        {
            var links = _store.ReadDataSet().Calls.FirstOrDefault(c => c.Id == request.CallId)?.Links.Select(l => new FileListItem(l.Name, l.Url, true));
            var files = Directory.Exists(request.Root)
                ? Directory.GetFiles(request.Root).OrderBy(f => f).Select(f => new FileListItem(Path.GetFileName(f), f, false))
                : Enumerable.Empty<FileListItem>();
            Files.ReplaceWith((links ?? Enumerable.Empty<FileListItem>()).Concat(files));
        }
    }
}
