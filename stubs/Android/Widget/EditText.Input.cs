// Stand-in for Android's EditText input settings (IME action, input type, single line) and their enums: kept, as the host's typing needs none of them.
namespace Android.Widget
{
    public partial class EditText
    {
        public Android.Views.InputMethods.ImeAction ImeOptions { get; set; }

        public Android.Text.InputTypes InputType { get; set; }

        public bool SingleLine { get; private set; }

        /// <summary>As on Android, the raw type replaces the input type without changing how the text is shown.</summary>
        public void SetRawInputType(Android.Text.InputTypes type) => InputType = type;

        public void SetSingleLine(bool singleLine) => SingleLine = singleLine;
    }
}

namespace Android.Text
{
    [System.Flags]
    public enum InputTypes
    {
        ClassText = 1,
        TextFlagCapSentences = 0x4000
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction
    {
        Done = 6
    }
}
