/*
 * Shows a dialog for changing an objective's status, with reset, save and close controls wired in
 * OnCreateView. Each action that changes data or may lose it first shows a confirmation built from
 * the shared alert layout. These are reset always, close only when the status changed, and save
 * only when a change exists and no comment is needed. After a confirmed reset or save, the view
 * model broadcasts a reload of related record data and the dialog dismisses itself. The caller
 * must supply the view model through SetParentViewModel before any button is used.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Zenvinex.Mobile.Fusion.Android.Utilities;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordsObjectives;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.ObjectiveFragments
{
    [MvxFragmentPresentation(ViewModelType = typeof(ObjectiveStatusViewModel))]
    public class ObjectiveStatusFragment : MvxDialogFragment
    {
        /// <summary>
        /// Set only by SetParentViewModel; every button handler reads it, so a click before that
        /// call would find it null.
        /// </summary>
        private ObjectiveStatusViewModel _parentViewModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.fragment_objective_status_dialog, null);

            Dialog?.Window?.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

            // The reset, save and close controls must exist in the layout, since their handlers
            // are attached without null checks.
            var reset = view.FindViewById<ImageView>(Resource.Id.objective_status_reset);
            reset.Click += (o, e) =>
            {
                OnResetObjectiveStatus();
            };

            var save = view.FindViewById<Button>(Resource.Id.objective_status_save);
            save.Click += (o, e) =>
            {
                OnSaveObjectiveStatus();
            };

            var close = view.FindViewById<Button>(Resource.Id.objective_status_close);
            close.Click += (o, e) =>
            {
                OnCloseObjectiveStatus();
            };

            return view;
        }

        private void OnResetObjectiveStatus()
        {
            // Each confirmation is a plain Dialog using the component_alert_dialog layout, with
            // the title, message and two buttons filled in by id.
            var alert = new Dialog(Activity);
            var title = "Reset objective status";
            var message = "This will delete your current note and reset the objective status";
            alert.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            alert.SetContentView(Resource.Layout.component_alert_dialog);
            alert.FindViewById<TextView>(Resource.Id.alert_dialog_title).Text = title;
            // Not cancelable, so back or an outside tap cannot close it; the user has to choose
            // one of the two buttons.
            alert.SetCancelable(false);
            alert.FindViewById<TextView>(Resource.Id.alert_dialog_message).Text = message;
            alert.FindViewById<Button>(Resource.Id.alert_dialog_positive_button).Click += (object sender,
                EventArgs e) => {
                    // The order is: reset in the view model, close the alert, broadcast the
                    // reload, then dismiss this dialog. A confirmed reset therefore always closes
                    // the status dialog too.
                    _parentViewModel.ResetObjectiveStatus();
                    alert.Dismiss();
                    _parentViewModel.BroadcastReloadNewRelatedRecordData();
                    Dismiss();
            };
            alert.FindViewById<Button>(Resource.Id.alert_dialog_negative_button).Click += (object o, EventArgs e) => {
                alert.Dismiss();
            };
            // Showing is posted to the UI thread, so the alert appears after the click handler
            // returns.
            Activity.RunOnUiThread(() =>
            {
                alert.Show();
            });
        }

        private void OnCloseObjectiveStatus()
        {
            // With no status change the dialog closes straight away; with a change the user must
            // confirm that changes will be lost.
            if (_parentViewModel.IsStatusChange())
            {
                var alert = new Dialog(Activity);
                var title = "Exit";
                var message = "Any changes will be lost. Are you sure?";
                alert.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
                alert.SetContentView(Resource.Layout.component_alert_dialog);
                alert.FindViewById<TextView>(Resource.Id.alert_dialog_title).Text = title;
                alert.SetCancelable(false);
                alert.FindViewById<TextView>(Resource.Id.alert_dialog_message).Text = message;
                alert.FindViewById<Button>(Resource.Id.alert_dialog_positive_button).Click += (object sender,
                    EventArgs e) =>
                {
                    alert.Dismiss();
                    Dismiss();
                };
                alert.FindViewById<Button>(Resource.Id.alert_dialog_negative_button).Click += (object o, EventArgs e)
                    =>
                {
                    alert.Dismiss();
                };
                Activity.RunOnUiThread(() =>
                {
                    alert.Show();
                });
            }
            else
            {
                Dismiss();
            }
        }

        private void OnSaveObjectiveStatus()
        {
            // The checks run in order: no change gives one toast, a required comment gives
            // another, and only when both pass is the update confirmation shown.
            if (!_parentViewModel.IsStatusChange())
            {
                Toaster.LongToastString(Activity, "No changes detected");
            }
            else if (_parentViewModel.CommentRequired)
            {
                Toaster.LongToastString(Activity, "You must enter a comment before saving");
            }
            else
            {
                var alert = new Dialog(Activity);
                var title = "Updating";
                var message = "Objective will be updated - are you sure?";
                alert.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
                alert.SetContentView(Resource.Layout.component_alert_dialog);
                alert.FindViewById<TextView>(Resource.Id.alert_dialog_title).Text = title;
                alert.SetCancelable(false);
                alert.FindViewById<TextView>(Resource.Id.alert_dialog_message).Text = message;
                alert.FindViewById<Button>(Resource.Id.alert_dialog_positive_button).Click += (object sender,
                    EventArgs e) =>
                {
                    // The update runs before the reload broadcast, so listeners reload after the
                    // new status is saved; then the alert and this dialog close.
                    _parentViewModel.UpdateObjectiveStatus();
                    _parentViewModel.BroadcastReloadNewRelatedRecordData();
                    alert.Dismiss();
                    Dismiss();
                };
                alert.FindViewById<Button>(Resource.Id.alert_dialog_negative_button).Click +=
                    (object o, EventArgs e) => {
                        alert.Dismiss();
                    };
                Activity.RunOnUiThread(() =>
                {
                    alert.Show();
                });
            }
        }

        public override void OnResume()
        {
            base.OnResume();

            DisplayMetrics displayMetrics = Resources.DisplayMetrics;
            int height = displayMetrics.HeightPixels;
            int width = displayMetrics.WidthPixels;

            // Tablets subtract a seventh of each side, so a 1400 by 2100 screen gives a 1200 by
            // 1800 window; phones subtract 40 pixels from the width and 60 from the height.
            if (DeviceHelper.IsTabletIdiom)
            {
                int heightMargin = height / 7;
                int widthMargin = width / 7;

                height -= heightMargin;
                width -= widthMargin;
            }
            else
            {
                height -= 60;
                width -= 40;
            }

            Dialog?.Window?.SetLayout(width, height);
        }

        /// <summary>
        /// Unlike the amend and creator fragments, this only stores the view model and subscribes
        /// to none of its property changes.
        /// </summary>
        public void SetParentViewModel(ObjectiveStatusViewModel parentViewModel)
        {
            _parentViewModel = parentViewModel;
        }
    }
}
