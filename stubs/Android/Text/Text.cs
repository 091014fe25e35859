// Part of the Android stand-in: Android.Text (spanned text, TextChangedEventArgs, Layout, TextPaint) and the names of Android.Text.Format and Android.Text.Util.
using System;
using System.Collections.Generic;
using Java.Lang;

namespace Android.Text
{
    [Flags]
    public enum SpanTypes
    {
        Paragraph = 51,
        ExclusiveExclusive = 33,
    }

    public interface ISpanned : ICharSequence
    {

    }

    public interface ISpannable : ISpanned
    {
    }

    /// <summary>Text with its spans kept in the order they were set.</summary>
    public partial class SpannableString : Java.Lang.Object, ISpannable
    {
        sealed class Entry
        {
            public Java.Lang.Object What;
            public int Start, End;
            public SpanTypes Flags;
        }

        readonly string text;
        readonly List<Entry> spans = new List<Entry>();

        public SpannableString(string source)
        {
            text = source ?? "";
        }

        /// <summary>Stand-in: the spans, in the order they were set.</summary>
        public IReadOnlyList<Java.Lang.Object> StandInSpans => spans.ConvertAll(e => e.What);

        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
            if (start < 0 || end < start || end > text.Length)
            {
                throw new IndexOutOfBoundsException("setSpan (" + start + " ... " + end + ") ends beyond length " + text.Length);
            }
            if ((flags & SpanTypes.Paragraph) == SpanTypes.Paragraph && (!ParagraphBoundary(start) || !ParagraphBoundary(end)))
            {
                throw new Java.Lang.RuntimeException("PARAGRAPH span must start and end at paragraph boundary");
            }
            // A span that is already set is taken out and added again at the end of the order
            // here; Android's SpannableString updates it where it stands.
            RemoveSpan(what);
            spans.Add(new Entry { What = what, Start = start, End = end, Flags = flags });
        }

        bool ParagraphBoundary(int at) => at == 0 || at == text.Length || text[at - 1] == '\n';

        public void RemoveSpan(Java.Lang.Object what) => spans.RemoveAll(e => ReferenceEquals(e.What, what));

        public override string ToString() => text;
    }

    public partial class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after)
        {
            Text = text;
            Start = start;
            BeforeCount = before;
            AfterCount = after;
        }

        public IEnumerable<char> Text { get; }

        public int Start { get; }

        public int BeforeCount { get; }

        public int AfterCount { get; }
    }

    public abstract partial class Layout : Java.Lang.Object
    {
    }
}

namespace Android.Text.Format
{
    public partial class DateUtils : Java.Lang.Object
    {
    }
}

namespace Android.Text.Util
{
    public partial class Linkify : Java.Lang.Object
    {
    }
}
