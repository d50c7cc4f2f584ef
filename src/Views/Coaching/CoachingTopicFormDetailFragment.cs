/*
 * Inflates the bound topic form and sets up its three note fields alike. The keyboard offers a
 * Done action, text input capitalises sentences, and each field can wrap across lines. A field
 * missing from the layout is skipped.
 */
using AndroidX.Fragment.App;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace Zenvinex.Mobile.Fusion.Android.Views.Coaching
{
  public class CoachingTopicFormDetailFragment : MvxFragment
  {
    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
      base.OnCreateView(inflater, container, savedInstanceState);

      var view = this.BindingInflate(Resource.Layout.CoachingTopicFormDetailFragment, null);

      // A lookup returns null when the layout lacks that id, so each field is configured only
      // inside its own null check.
      var textInput = view.FindViewById<EditText>(Resource.Id.topicFormText);
      if (textInput != null)
      {
        textInput.ImeOptions = global::Android.Views.InputMethods.ImeAction.Done;
        textInput.SetRawInputType(InputTypes.ClassText);
        // The text class is given again with the capitalise-sentences flag, as this replaces the raw type.
        textInput.InputType = InputTypes.ClassText | InputTypes.TextFlagCapSentences;
        // Turning single-line off lets the text wrap and grow over several lines.
        textInput.SetSingleLine(false);
      }

      // The positive and development notes get the same settings as the main text, in the same
      // order, because the later InputType assignment replaces the raw type.
      var positiveTextInput = view.FindViewById<EditText>(Resource.Id.topicFormPosNote);
      if (positiveTextInput != null)
      {
        positiveTextInput.ImeOptions = global::Android.Views.InputMethods.ImeAction.Done;
        positiveTextInput.SetRawInputType(InputTypes.ClassText);
        positiveTextInput.InputType = InputTypes.ClassText | InputTypes.TextFlagCapSentences;
        positiveTextInput.SetSingleLine(false);
      }

      var developTextInput = view.FindViewById<EditText>(Resource.Id.topicFormDevNote);
      if (developTextInput != null)
      {
        developTextInput.ImeOptions = global::Android.Views.InputMethods.ImeAction.Done;
        developTextInput.SetRawInputType(InputTypes.ClassText);
        developTextInput.InputType = InputTypes.ClassText | InputTypes.TextFlagCapSentences;
        developTextInput.SetSingleLine(false);
      }

      return view;
    }
  }
}
