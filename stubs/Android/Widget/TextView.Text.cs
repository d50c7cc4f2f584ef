// Stand-in for Android's TextView text setters beyond Text: SetText with a buffer type, and all-caps display (kept, not drawn).
namespace Android.Widget
{
    public partial class TextView
    {
        public bool AllCaps { get; private set; }

        public void SetAllCaps(bool allCaps) => AllCaps = allCaps;

        public void SetText(string text, BufferType type) => Text = text;

        public enum BufferType
        {
            Normal = 0,
            Spannable = 1,
            Editable = 2
        }
    }
}
