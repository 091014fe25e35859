// Part of the Android stand-in: Android.Text (spanned text, TextChangedEventArgs, Layout, TextPaint) and the names of Android.Text.Format and Android.Text.Util.
using System;
using System.Collections.Generic;
using Java.Lang;

namespace Android.Text
{
    [Flags]
    public enum SpanTypes
    {
        Mark = 1,
        MarkMark = 17,
        MarkPoint = 18,
        Point = 2,
        PointMark = 33,
        PointPoint = 34,
        Paragraph = 51,
        InclusiveExclusive = 17,
        InclusiveInclusive = 18,
        ExclusiveExclusive = 33,
        ExclusiveInclusive = 34,
        Composing = 256,
        Intermediate = 512,
        PointMarkMask = 51,
        PriorityShift = 16,
        Priority = 16711680,
        UserShift = 24,
        User = -16777216,
    }

    public interface ISpanned : ICharSequence
    {
        int GetSpanStart(Java.Lang.Object tag);

        int GetSpanEnd(Java.Lang.Object tag);

        SpanTypes GetSpanFlags(Java.Lang.Object tag);

        int NextSpanTransition(int start, int limit, Class type);
    }

    public interface ISpannable : ISpanned
    {
        void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags);

        void RemoveSpan(Java.Lang.Object what);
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

        public SpannableString(ICharSequence source) : this(source?.ToString())
        {
            if (source is SpannableString other)
            {
                spans.AddRange(other.spans);
            }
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
            RemoveSpan(what);
            spans.Add(new Entry { What = what, Start = start, End = end, Flags = flags });
        }

        bool ParagraphBoundary(int at) => at == 0 || at == text.Length || text[at - 1] == '\n';

        public void RemoveSpan(Java.Lang.Object what) => spans.RemoveAll(e => ReferenceEquals(e.What, what));

        Entry Find(Java.Lang.Object tag) => spans.Find(e => ReferenceEquals(e.What, tag));

        public int GetSpanStart(Java.Lang.Object tag) => Find(tag)?.Start ?? -1;

        public int GetSpanEnd(Java.Lang.Object tag) => Find(tag)?.End ?? -1;

        public SpanTypes GetSpanFlags(Java.Lang.Object tag) => Find(tag)?.Flags ?? 0;

        public int NextSpanTransition(int start, int limit, Class type)
        {
            foreach (var e in spans)
            {
                if (e.Start > start && e.Start < limit) limit = e.Start;
                if (e.End > start && e.End < limit) limit = e.End;
            }
            return limit;
        }

        public int Length() => text.Length;

        public char CharAt(int index) => text[index];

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

    public partial class TextPaint : Android.Graphics.Paint
    {
        public TextPaint() { }

        public TextPaint(Android.Graphics.PaintFlags flags) : base(flags) { }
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
