/*
 * Presents the smart link selection menu view model as a transparent-background dialog that closes
 * itself when the view model's DialogVisible becomes false. SetParentViewModel wires that
 * listener, and OnCloseDialog both dismisses the dialog and disposes the view model.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Zenvinex.Mobile.Fusion.Core.ViewModels.SmartLinks;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using System.ComponentModel;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments.SmartLinks
{
    [MvxFragmentPresentation(typeof(SmartLinkSelectionMenuViewModel))]
    public class FragmentSmartLinkSelectionMenu : MvxDialogFragment
    {
        private SmartLinkSelectionMenuViewModel _parentViewModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.fragment_smartlink_selection_menu, null);
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

            return view;
        }

        public void SetParentViewModel(SmartLinkSelectionMenuViewModel parentViewModel)
        {
            _parentViewModel = parentViewModel;

            _parentViewModel.PropertyChanged += (object sender, PropertyChangedEventArgs args) =>
            {
                // Only a change of DialogVisible to false reacts. A change to true, or to any
                // other property, does nothing here.
                if (args.PropertyName == nameof(SmartLinkSelectionMenuViewModel.DialogVisible) && _parentViewModel.DialogVisible is false)
                {
                    OnCloseDialog();
                }
            };
        }

        /// <summary>
        /// Expects SetParentViewModel to have run first, because _parentViewModel is used without a
        /// null check. Dismissal comes before disposal.
        /// </summary>
        public void OnCloseDialog()
        {
            Dismiss();
            _parentViewModel.Dispose();
        }
    }
}
