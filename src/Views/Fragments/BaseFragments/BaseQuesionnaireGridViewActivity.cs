/*
 * Abstract activity base that offers two modal filter dialogs: an attribute-filter dialog kept in
 * a field so it can be closed later, and a warning that a filter is active whose okay button runs
 * the subclass's ResetFilters. Both dialogs are non-cancelable, so they close only through their
 * buttons or, for the attribute dialog, DismissFilterDialog.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments.BaseFragments
{
    /// <summary>
    /// Orientation and screen-size changes are handled without recreating the activity, so open
    /// dialogs are not torn down on rotation.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.AdjustPan)]
    public abstract class BaseQuesionnaireGridViewActivity : BaseActivity
    {
        /// <summary>
        /// Replaced on every ShowAttributeFilterDialog call, so DismissFilterDialog affects only
        /// the most recent dialog.
        /// </summary>
        protected Dialog _attributeFilterDialog;

        /// <summary>
        /// Invoked from the warning dialog's okay button, before that dialog is dismissed.
        /// </summary>
        protected abstract void ResetFilters();

        protected void ShowAttributeFilterDialog()
        {
            var view = this.BindingInflate(Resource.Layout.dialog_header_attribute_filter, null);

            _attributeFilterDialog = new Dialog(this);
            _attributeFilterDialog.SetContentView(view);
            // Back presses and outside touches do not close it; only the complete button does.
            _attributeFilterDialog.SetCancelable(false);
            _attributeFilterDialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

            // Show goes through RunOnUiThread so it runs on the UI thread.
            RunOnUiThread(() => _attributeFilterDialog.Show());

            var completedButton = (Button)view.FindViewById(Resource.Id.HeaderCompleteBtn);
            completedButton.Click += (s, arg) =>
            {
                _attributeFilterDialog.Dismiss();
            };
        }

        protected void DisplayFilterActiveDialog()
        {
            var dialog = new Dialog(this);
            var warning = this.Resources.GetString(Resource.String.dialog_dashboard_filter_active_warning);
            var title = this.Resources.GetString(Resource.String.dialog_dashboard_filter_active_title);

            dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            // Setting content from the layout id lets FindViewById on the dialog reach the title,
            // body and button views below.
            dialog.SetContentView(Resource.Layout.dialog_header_warning_message);

            var warningTitle = (TextView)dialog.FindViewById(Resource.Id.WarningTitle);
            warningTitle.Text = title;
            dialog.SetCancelable(false);

            var warningBody = (TextView)dialog.FindViewById(Resource.Id.WarningBody);
            warningBody.Text = warning;

            ((Button)dialog.FindViewById(Resource.Id.HeaderOkayButton)).Click += (b, e) =>
            {
                ResetFilters();
                dialog.Dismiss();
            };
            ((Button)dialog.FindViewById(Resource.Id.HeaderCompleteBtn)).Click += (b, e) =>
            {
                dialog.Dismiss();
            };

            RunOnUiThread(() => dialog.Show());
        }

        protected void DismissFilterDialog()
        {
            // Null until ShowAttributeFilterDialog has run at least once.
            if (_attributeFilterDialog != null)
            {
                _attributeFilterDialog.Dismiss();
            }
        }

    }
}
