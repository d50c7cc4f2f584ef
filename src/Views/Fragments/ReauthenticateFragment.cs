/*
 * Shows the reauthentication view model as a dialog with a transparent window, driven by that view
 * model's property changes. A caller passes the view model in through SetParentViewModel. After
 * that, a false DialogVisible closes the dialog and IsBusy decides whether the user may cancel it.
 * On dismissal the soft keyboard is hidden and the view model is disposed.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Zenvinex.Mobile.Fusion.Core.ViewModels;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using System.ComponentModel;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments
{
    [MvxFragmentPresentation(typeof(ReauthenticateViewModel))]
    public class ReauthenticateFragment : MvxDialogFragment
    {
        /// <summary>
        /// Set only through SetParentViewModel and null until then, which is why OnDismiss reaches
        /// it with a null-conditional call.
        /// </summary>
        private ReauthenticateViewModel _parentViewModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.fragment_reauthenticate, null);
            // Clearing the window background leaves only the inflated layout's own drawing
            // visible.
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

            return view;
        }

        public void SetParentViewModel(ReauthenticateViewModel parentViewModel)
        {
            _parentViewModel = parentViewModel;

            // Only these three cases react, and other property changes are ignored. While IsBusy
            // is true, the back button and outside taps cannot cancel the dialog. Once it turns
            // false, they can again.
            _parentViewModel.PropertyChanged += (object sender, PropertyChangedEventArgs args) =>
            {
                if (args.PropertyName == nameof(ReauthenticateViewModel.DialogVisible) && _parentViewModel.DialogVisible is false)
                {
                    Dismiss();
                }
                else if (args.PropertyName == nameof(ReauthenticateViewModel.IsBusy) && _parentViewModel.IsBusy is false)
                {
                    Cancelable = true;
                }
                else if (args.PropertyName == nameof(ReauthenticateViewModel.IsBusy) && _parentViewModel.IsBusy is true)
                {
                    Cancelable = false;
                };
            };
        }

        public override void OnDismiss(IDialogInterface dialog)
        {
            try
            {
                InputMethodManager inputMethodService = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);

                // With no focused view there is no window token to hand over, so the keyboard step
                // is skipped.
                if (Activity.CurrentFocus != null)
                {
                    inputMethodService.HideSoftInputFromWindow(Activity.CurrentFocus.WindowToken, HideSoftInputFlags.None);
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                // Runs in finally so base dismissal and disposal still happen if hiding the
                // keyboard throws, since the catch above swallows such exceptions.
                base.OnDismiss(dialog);

                _parentViewModel?.Dispose();
            }
        }
    }
}
