// Part of the Android stand-in: Android.Text.Style spans (they keep their values; ClickableSpan is clicked by the device's link command).
using System;
using Android.Graphics;
using Android.Views;

namespace Android.Text.Style
{
    public interface IParagraphStyle : Android.Runtime.IJavaObject
    {
    }

    public interface IUpdateAppearance : Android.Runtime.IJavaObject
    {
    }

    public interface ILeadingMarginSpan : IParagraphStyle
    {
        int GetLeadingMargin(bool first);

        void DrawLeadingMargin(Canvas c, Paint p, int x, int dir, int top, int baseline, int bottom, Java.Lang.ICharSequence text, int start, int end, bool first, Layout layout);
    }

    public interface ILineBackgroundSpan : IParagraphStyle
    {
        void DrawBackground(Canvas c, Paint p, int left, int right, int top, int baseline, int bottom, Java.Lang.ICharSequence text, int start, int end, int lnum);
    }

    public abstract partial class CharacterStyle : Java.Lang.Object
    {
    }

    public abstract partial class MetricAffectingSpan : CharacterStyle
    {
    }

    public abstract partial class ClickableSpan : CharacterStyle, IUpdateAppearance
    {
        public abstract void OnClick(View widget);
    }

    public partial class StyleSpan : MetricAffectingSpan
    {
        public StyleSpan(TypefaceStyle style)
        {
            Style = style;
        }

        public virtual TypefaceStyle Style { get; }
    }

    public partial class RelativeSizeSpan : MetricAffectingSpan
    {
        public RelativeSizeSpan(float proportion)
        {
            SizeChange = proportion;
        }

        public virtual float SizeChange { get; }
    }

    public partial class ForegroundColorSpan : CharacterStyle, IUpdateAppearance
    {
        public ForegroundColorSpan(int color)
        {
            ForegroundColor = color;
        }

        public virtual int ForegroundColor { get; }
    }

    public partial class BulletSpan : Java.Lang.Object, ILeadingMarginSpan
    {

        public BulletSpan(int gapWidth)
        {
            GapWidth = gapWidth;
        }

        public virtual int GapWidth { get; }

        public virtual int GetLeadingMargin(bool first) => 6 + GapWidth;

        /// <summary>
        /// Draws nothing in this stub, whereas Android's BulletSpan paints a bullet at the start of
        /// the paragraph's first line.
        /// </summary>
        public virtual void DrawLeadingMargin(Canvas c, Paint p, int x, int dir, int top, int baseline, int bottom, Java.Lang.ICharSequence text, int start, int end, bool first, Layout l) { }
    }
}
