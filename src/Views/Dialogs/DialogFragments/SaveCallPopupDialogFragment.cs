/*
 * Shows the outcome of a save attempt and offers the next step. Save and submit appears when the
 * view model can save the call, and Review objectives appears when its objectives block the save.
 * The remaining button reads Cancel or OK to match. Each action button dismisses the dialog before
 * calling into the view model.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance;

namespace Zenvinex.Mobile.Fusion.Android.Views.Dialogs.DialogFragments
{
    /// <summary>
    /// The outcome of saving a call: its title and message, and Save and submit when the call's checks let it
    /// be saved; Review objectives when the objectives hold it up; OK (Cancel beside Save) closes it.
    /// </summary>
    public class SaveCallPopupDialogFragment : DialogFragment
    {
        private readonly string _title;
        private readonly string _message;
        private readonly FormListViewModel _viewModel;

        public SaveCallPopupDialogFragment(Context context, string title, string message, FormListViewModel viewModel, bool allRequestedQuestionsAnswered, bool second)
        {
            _title = title;
            _message = message;
            _viewModel = viewModel;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.dialog_save_call, container, false);
            view.FindViewById<TextView>(Resource.Id.save_call_title).Text = _title;
            view.FindViewById<TextView>(Resource.Id.save_call_message).Text = _message;
            // Read once per view creation; this one value drives both the submit button's
            // visibility and the cancel button's label, so the two always agree.
            var canSave = _viewModel.CanSaveCall();
            var submit = view.FindViewById<Button>(Resource.Id.save_call_submit);
            submit.Visibility = canSave ? ViewStates.Visible : ViewStates.Gone;
            submit.Click += (sender, e) =>
            {
                // Dismiss comes before the view model call, so the dialog is gone whatever
                // SaveCall does next.
                Dismiss();
                _viewModel.SaveCall();
            };
            var review = view.FindViewById<Button>(Resource.Id.save_call_review);
            // Independent of canSave: both, either or neither of submit and review can be visible.
            review.Visibility = _viewModel.ObjectivesBlockSave() ? ViewStates.Visible : ViewStates.Gone;
            review.Click += (sender, e) =>
            {
                Dismiss();
                _viewModel.ShowReviewObjectives();
            };
            var cancel = view.FindViewById<Button>(Resource.Id.save_call_cancel);
            // When the call can't be saved and the objectives block it, only Review objectives and
            // OK show.
            cancel.Text = canSave ? "Cancel" : "OK";
            cancel.Click += (sender, e) => Dismiss();
            return view;
        }
    }
}
