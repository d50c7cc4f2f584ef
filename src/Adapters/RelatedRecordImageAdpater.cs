/*
 * Pages a ViewPager through photos: each page inflates the image item layout, captions the photo
 * and shows it decoded from its path. A page's view is added to the container when the pager asks
 * for it and removed when the pager lets it go. The view itself serves as the page's key, so
 * IsViewFromObject only has to compare the two.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords;

namespace Zenvinex.Mobile.Fusion.Android.Adapters
{
    /// <summary>The gallery's pages: one a photo, showing the photo and its caption.</summary>
    public class RelatedRecordImageAdpater : PagerAdapter
    {
        private readonly Context _context;
        private readonly ImagePage[] _pages;

        public RelatedRecordImageAdpater(Context context, ImagePage[] pages)
        {
            _context = context;
            _pages = pages;
        }

        public override int Count => _pages.Length;

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var page = LayoutInflater.From(_context).Inflate(Resource.Layout.item_related_record_image, container, false);
            // For the 2nd of 5 pages, with caption Front and path ending a.jpg, this reads "2/5
            // Front (a.jpg)".
            page.FindViewById<TextView>(Resource.Id.imageCaption).Text = (position + 1) + "/" + _pages.Length + " " + _pages[position].Caption + " (" + System.IO.Path.GetFileName(_pages[position].Path) + ")";
            // The file is decoded at full size each time the page is made; a missing or
            // undecodable file gives a null bitmap, which leaves the image empty.
            page.FindViewById<ImageView>(Resource.Id.image).SetImageBitmap(BitmapFactory.DecodeFile(_pages[position].Path));
            container.AddView(page);
            return page;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => container.RemoveView((View)@object);

        public override bool IsViewFromObject(View view, Java.Lang.Object @object) => view == @object;
    }

    /// <summary>The gallery's catalogue of photos (the pages come from the view model).</summary>
    public class RelatedRecordImageCatalog
    {
    }
}
