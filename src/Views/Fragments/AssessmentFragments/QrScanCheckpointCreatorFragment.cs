/*
 * Shows a dialog whose view model asks for QR scans through an interaction, bound one way to the
 * Interaction property. Each request opens the ZXing scanner with a custom overlay. The scanned
 * text goes to the view model, and an empty result or an error is shown as a toast. When
 * DialogVisible turns false the dialog dismisses itself and disposes the view model; the handler
 * for this is removed in OnDestroyView.
 */
using Android.Views;
using Android.Runtime;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance.AssessmentActivityCheckpointCreation;
using Zenvinex.Mobile.Fusion.Core.ViewModels;
using Android.OS;
using System;
using MvvmCross.Binding.BindingContext;
using Zenvinex.Mobile.Fusion.Android.Utilities;
using MvvmCross.Base;
using MvvmCross.ViewModels;
using ZXing.Mobile;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments.AssessmentFragments
{
    [MvxFragmentPresentation(ViewModelType = typeof(QrScanCheckpointCreatorViewModel))]
    public class QrScanCheckpointCreatorFragment : MvxDialogFragment<QrScanCheckpointCreatorViewModel>
    {
        // Kept so that OnDestroyView can unhook it from the view model, which may outlive this view.
        private System.ComponentModel.PropertyChangedEventHandler _dialogVisibleChanged;
        private IMvxInteraction<ScannerInteraction> _interaction;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.fragment_qrscan_checkpoint_creator, null);

            //As stated in the adddialog style this has to be called to get rid of the annoying 
            //white boarder
            Dialog.Window.SetBackgroundDrawable(new global::Android.Graphics.Drawables.ColorDrawable(global::Android.Graphics.Color.Transparent));
            // Touches outside cannot cancel the dialog, so it closes only through DialogVisible or
            // OnCloseDialog.
            Dialog.SetCanceledOnTouchOutside(false);
            ViewModel.PropertyChanged += _dialogVisibleChanged = (sender, args) =>
            {
                // Only a change to false closes the dialog; setting DialogVisible to true or
                // raising other properties does nothing here.
                if (args.PropertyName == nameof(ViewModel.DialogVisible) && !ViewModel.DialogVisible)
                {
                    OnCloseDialog();
                }
            };

            SetBindings();

            return view;
        }

        public override void OnDestroyView()
        {
            ViewModel.PropertyChanged -= _dialogVisibleChanged;
            base.OnDestroyView();
        }

        public IMvxInteraction<ScannerInteraction> Interaction
        {
            get => _interaction;
            // Unsubscribes from the previous interaction before subscribing to the new one, so a
            // replaced interaction no longer triggers scans. A null value throws when subscribing.
            set
            {
                if (_interaction != null)
                    _interaction.Requested -= OnQrScanRequested;

                _interaction = value;
                _interaction.Requested += OnQrScanRequested;
            }
        }

        /// <summary>
        /// The method is async void, so its exceptions must be caught here. The catch turns any
        /// failure, including scanner errors, into a toast.
        /// </summary>
        private async void OnQrScanRequested(object sender, MvvmCross.Base.MvxValueEventArgs<ScannerInteraction> args)
        {
            try
            {
                // A new overlay and scanner are built for each request.
                var overlay = LayoutInflater.FromContext(Activity).Inflate(Resource.Layout.qrScan, null);
                var scanner = new MobileBarcodeScanner();
                
                scanner.UseCustomOverlay = true;
                scanner.CustomOverlay = overlay;

                var scanOptions = new MobileBarcodeScanningOptions
                {
                    AutoRotate = true,
                };

                var result = await scanner.Scan(scanOptions);
                // A null result is reported by toast; otherwise only the result's text is handed
                // to the view model.
                if (result != null)
                    ViewModel.ProcessScanResult(result.Text);
                else
                    Activity.RunOnUiThread(() =>
                    Toaster.LongToastString(Activity, "The result from the qr scan is empty"));
            }
            catch (Exception)
            {
                Activity.RunOnUiThread(() =>
                    Toaster.LongToastString(Activity, "There was a problem scanning the result"));
            }
        }

        private void SetBindings()
        {
            var bindingSet = this.CreateBindingSet<QrScanCheckpointCreatorFragment, QrScanCheckpointCreatorViewModel>();
            // The one-way binding copies the view model's Interaction into the property above
            // whenever it changes, and that is what hooks up scan requests.
            bindingSet.Bind(this)
                .For(view => view.Interaction)
                .To(viewModel => viewModel.Interaction)
                .OneWay();

            bindingSet.Apply();
        }

        public void OnCloseDialog()
        {
            // Dismiss runs before the view model is disposed, and the DialogVisible handler stays
            // attached until OnDestroyView.
            this.Dismiss();
            ViewModel.Dispose();
        }
    }
}
