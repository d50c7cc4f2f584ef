using System.Collections.Generic;
using MvvmCross.ViewModels;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords
{
    /// <summary>A photo of the gallery: its file and what it shows.</summary>
    public class ImagePage
    {
        public string Path { get; set; }
        public string Caption { get; set; }
    }

    /// <summary>Pages through the photos of a record or audit.</summary>
    public class RelatedRecordsGalleryViewModel : MvxViewModel<List<ImagePage>>
    {
        private List<ImagePage> _pages = new List<ImagePage>();

        public override void Prepare(List<ImagePage> pages) => _pages = pages;

        public List<ImagePage> GetImageCatalog() => _pages;
    }
}
