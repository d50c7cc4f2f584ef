/*
 * Each method uses an event, property or method of a widget or binding interface. These are
 * members that MvvmCross bindings reach by reflection, so the static reference keeps the linker
 * from trimming them. The handler bodies only need to name the members, and none of them runs
 * binding logic. Overloads are chosen by parameter type, with one method per platform type.
 */
using Android.App;
using Android.Graphics;
using Android.Widget;
using MvvmCross.DroidX.RecyclerView;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using AndroidX.RecyclerView.Widget;
using System.Dynamic;
using System.Windows.Input;
using Android.Text;
using Android.Views;

namespace Zenvinex.Mobile.Fusion.Android
{
    public class LinkerPleaseInclude
    {
        public void Include(Switch @switch)
        {
            // Subscribing to the event and reading and writing Checked keeps the event and both
            // property accessors.
            @switch.CheckedChange += (sender, args) => { @switch.Checked = !@switch.Checked; };
        }

        public void Include(Button button)
        {
            button.Click += (s, e) => { button.Text = button.Text ?? ""; };
        }

        public void Include(global::Android.Widget.CheckBox checkBox)
        {
            checkBox.CheckedChange += (sender, args) => { checkBox.Checked = !checkBox.Checked; };
        }

        public void Include(global::Android.Views.View view)
        {
            view.Click += (s, e) => { view.ContentDescription = view.ContentDescription ?? ""; };
        }

        public void Include(global::Android.Widget.TextView text)
        {
            text.AfterTextChanged += (sender, args) => { text.Text = text.Text ?? ""; };
            // Hint is read and written outside the handler, so both of its accessors are
            // referenced together with AfterTextChanged.
            text.Hint = text.Hint ?? "";
        }

        public void Include(global::Android.Widget.CompoundButton cb)
        {
            cb.CheckedChange += (sender, args) => { cb.Checked = !cb.Checked; };
        }

        public void Include(SeekBar sb)
        {
            sb.ProgressChanged += (sender, args) => { sb.Progress = sb.Progress + 1; };
        }

        public void Include(INotifyCollectionChanged changed)
        {
            changed.CollectionChanged += (s, e) =>
            {
                // The string is built only to read every event-argument property that collection
                // bindings use: the action, the items and the indexes.
                var x = $"{e.Action}{e.NewItems}{e.NewStartingIndex}{e.OldItems}{e.OldStartingIndex}";
            };
        }

        public void Include(ICommand command)
        {
            command.CanExecuteChanged += (s, e) =>
            {
                // Refers to CanExecuteChanged, CanExecute and Execute, the three members that
                // command bindings call.
                if (command.CanExecute(null))
                    command.Execute(null);
            };
        }

        public void Include(RadioGroup radioGroup)
        {
            // Refers to the CheckedChange event, the CheckedId argument and Check.
            radioGroup.CheckedChange += (sender, args) => { radioGroup.Check(args.CheckedId); };
        }

        public void Include(RadioButton radioButton)
        {
            radioButton.CheckedChange += (sender, args) => { radioButton.Checked = args.IsChecked; };
        }

        public void Include(Activity act)
        {
            act.Title = act.Title ?? "";
        }

        public void Include(INotifyPropertyChanged changed)
        {
            // Reads PropertyName so that the event-argument property is referenced as well as the
            // event.
            changed.PropertyChanged += (sender, e) => { var x = e.PropertyName; };
        }

        public void Include(CheckedTextView text)
        {
            text.TextChanged += (sender, args) => { text.Text = text.Text ?? ""; };
            text.Hint = text.Hint ?? "";
        }

        /// <summary>
        /// Covers the item-view click and long-click events, the list's ItemsSource setter and its
        /// Click event, which the recycler view bindings use.
        /// </summary>
        public void Include(RecyclerView.ViewHolder vh, MvxRecyclerView list)
        {
            vh.ItemView.Click += (sender, args) => { };
            vh.ItemView.LongClick += (sender, args) => { };
            list.ItemsSource = null;
            list.Click += (sender, args) => { };
        }

        public void Include(ImageView imageView)
        {
            // Calls SetColorFilter with a Color so that the overload used for tint binding is
            // kept.
            imageView.SetColorFilter(Color.Magenta);
        }
    }
}
