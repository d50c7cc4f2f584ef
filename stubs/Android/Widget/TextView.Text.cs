// Stand-in for Android's TextView text setters beyond Text: SetText with a buffer type, all-caps display and text size in a unit (kept, not drawn).
namespace Android.Widget
{
    public partial class TextView
    {
        public bool AllCaps { get; private set; }

        public void SetAllCaps(bool allCaps) => AllCaps = allCaps;

        public void SetText(string text, BufferType type) => Text = text;

        public void SetTextSize(Android.Util.ComplexUnitType unit, float size) => TextSize = size;

        public enum BufferType
        {
            Normal = 0,
            Spannable = 1,
            Editable = 2
        }
    }
}
