// Stand-in for Android's SpannableString and spans: text with styling spans laid over ranges of it; the text itself is unchanged.
using System.Collections.Generic;

namespace Android.Text
{
    public partial class SpannableString : Java.Lang.Object, Java.Lang.ICharSequence
    {
        private readonly string _text;

        public SpannableString(string text) => _text = text;

        public List<(Java.Lang.Object Span, int Start, int End)> Spans { get; } = new List<(Java.Lang.Object, int, int)>();

        public int Length() => _text.Length;

        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) => Spans.Add((what, start, end));

        public override string ToString() => _text;
    }

    public enum SpanTypes
    {
        InclusiveInclusive = 18,
        ExclusiveExclusive = 33
    }
}

namespace Android.Text.Style
{
    /// <summary>A span that changes how its text is measured and drawn (e.g. its typeface).</summary>
    public abstract partial class MetricAffectingSpan : Java.Lang.Object
    {
    }
}
