/*
 * Shows sync progress in a dialog fragment by copying the parent view model's SyncStatusMessage
 * into a text view. The parent view model must be set before the view is created. The
 * PropertyChanged subscription is made in OnCreateView and dropped in OnDestroyView, so each view
 * lifetime holds exactly one subscription.
 */
using System.ComponentModel;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Zenvinex.Mobile.Fusion.Core.ViewModels;

namespace Zenvinex.Mobile.Fusion.Android.Views.Dialogs
{
    /// <summary>The progress of a sync: shows the view model's SyncStatusMessage as it changes.</summary>
    public class SyncingDialog : DialogFragment
    {
        private DataSyncViewModel _parentViewModel;
        private TextView _message;

        /// <summary>
        /// Setting it after the view exists neither subscribes nor updates the text until the view
        /// is created again.
        /// </summary>
        public void SetParentViewModel(DataSyncViewModel parentViewModel)
        {
            _parentViewModel = parentViewModel;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.dialog_syncing, container, false);
            _message = view.FindViewById<TextView>(Resource.Id.syncing_dialog_msg);
            ShowMessage();
            if (_parentViewModel != null)
                _parentViewModel.PropertyChanged += OnParentViewModelChanged;
            return view;
        }

        public override void OnDestroyView()
        {
            // Unsubscribing here stops the view model from updating a destroyed view and from
            // keeping this fragment reachable through its handler.
            if (_parentViewModel != null)
                _parentViewModel.PropertyChanged -= OnParentViewModelChanged;
            base.OnDestroyView();
        }

        private void OnParentViewModelChanged(object sender, PropertyChangedEventArgs args)
        {
            // Any other property change is ignored.
            if (args.PropertyName == nameof(DataSyncViewModel.SyncStatusMessage))
                ShowMessage();
        }

        private void ShowMessage()
        {
            // Until the sync reports a step, the layout's text stays.
            if (_message != null && _parentViewModel?.SyncStatusMessage != null)
                _message.Text = _parentViewModel.SyncStatusMessage;
        }
    }
}
