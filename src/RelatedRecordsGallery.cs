/*
 * An activity that shows a view model's related-record images in a swipeable ViewPager. OnCreate
 * inflates the gallery layout, asks the view model for its image pages, and passes them as an
 * array to the pager adapter.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.ViewPager.Widget;
using Zenvinex.Mobile.Fusion.Android.Adapters;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords;
using MvvmCross.Platforms.Android.Views;
using System.Collections.Generic;

namespace Zenvinex.Mobile.Fusion.Android
{
    /// <summary>
    /// Screen-size and orientation changes are handled without recreating the activity, so OnCreate
    /// does not run again and rebuild the adapter on rotation. AdjustPan pans the window when the
    /// soft keyboard opens.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, WindowSoftInputMode = global::Android.Views.SoftInput.AdjustPan)]
    public class RelatedRecordsGallery : MvxActivity
    {
        RelatedRecordImageCatalog imageCatalog;
        /// <summary>
        /// The cast throws if the attached view model is of any other type.
        /// </summary>
        public RelatedRecordsGalleryViewModel ParentViewModel => (RelatedRecordsGalleryViewModel)ViewModel;

        protected override void OnCreate(Bundle bundle)
        {
            // This must run before ParentViewModel is read below, because MvxActivity's base setup
            // attaches the view model.
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.RelatedRecordsGalleryView);

            ViewPager imagePager = FindViewById<ViewPager>(Resource.Id.imagePager);

            imageCatalog = new RelatedRecordImageCatalog();

           
            // The list is copied into an array because the adapter constructor takes an array.
            List<ImagePage> imagePages = ParentViewModel.GetImageCatalog();

            imagePager.Adapter = new RelatedRecordImageAdpater(this, imagePages.ToArray());
           


        }
    }
}
