/*
 * Shows a bound commentary dialog for RelatedRecordCommentsViewModel that closes from its cross
 * button and is sized to the screen once its view exists. OnCreateView inflates the layout and
 * wires the button to OnCloseDialog. OnViewCreated then calls AdjustLayoutParameters, which takes
 * a margin off the display size and applies the result to the dialog window.
 */
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments
{
    [MvxFragmentPresentation(ViewModelType = typeof(RelatedRecordCommentsViewModel))]
	public class RelatedRecordCommentsFragment : MvxDialogFragment
	{
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            View view = this.BindingInflate(Resource.Layout.fragment_general_commentary, null);

            // The layout must contain this button id, because the lookup result is used without a
            // null check.
            view.FindViewById<Button>(Resource.Id.fragment_general_commentary_cross).Click += (o, e) =>
            {
                OnCloseDialog();
            };

            return view;
        }

        public void OnCloseDialog()
		{
			this.Dismiss();
		}

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            AdjustLayoutParameters();
        }

        void AdjustLayoutParameters()
        {
            // this block of code sizes the dialog box relative to the screen.
            DisplayMetrics outMetrics = this.Resources.DisplayMetrics;
            int height = outMetrics.HeightPixels;
            int width = outMetrics.WidthPixels;

            // On a tablet a seventh comes off each side with integer division, so 1600 x 2560
            // becomes 1372 x 2195. Otherwise a fixed 60 px of height and 40 px of width come off,
            // so 1920 x 1080 becomes 1860 x 1040.
            if (Core.Utils.DeviceHelper.IsTabletIdiom)
            {
                int heightMargin = height / 7;
                int widthMargin = width / 7;
                height = height - heightMargin;
                width = width - widthMargin;
            }
            else
            {
                height = height - 60;
                width = width - 40;
            }

            // View is only set once OnCreateView has returned a view, so the size is applied only
            // when content exists.
            if (View != null)
            {
                // The dialog lays its content out to fill its window, so the window takes the size.
                Dialog?.Window?.SetLayout(width, height);
            }
        }
    }
}
