/*
 * Two paragraph spans for Android text layout. The quote span reserves a leading margin, paints a
 * vertical stripe in it and fills each line's background. The numbered span reserves a margin and
 * draws its number on a paragraph's first line. The layout first asks each span for its margin
 * width, then calls the draw callbacks line by line with a shared Paint, so every draw method here
 * puts back any Paint setting it changes.
 */
using System;

using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Views;

namespace Telmezo.Droid
{
	//Special Spans 
	public class CustomQuoteSpan : Java.Lang.Object, ILeadingMarginSpan, IParagraphStyle, ILineBackgroundSpan
	{
		Android.Graphics.Color backgroundColor;
		Android.Graphics.Color stripeColor;

		float stripeWidth;
		float gap;

		public CustomQuoteSpan(Android.Graphics.Color backgroundColor, Android.Graphics.Color stripeColor, float stripeWidth, float gap)
		{
			this.backgroundColor = backgroundColor;
			this.stripeColor = stripeColor;

			this.stripeWidth = stripeWidth;
			this.gap = gap;
		}

		public CustomQuoteSpan(Android.Graphics.Color stripeColor, float stripeWidth, float gap)
		{
			this.stripeColor = stripeColor;

			this.stripeWidth = stripeWidth;
			this.gap = gap;
		}

		public CustomQuoteSpan(float stripeWidth, float gap)
		{
			this.stripeWidth = stripeWidth;
			this.gap = gap;
		}


		/*
			* Leave space on left (if direction is LTR) or right (if direction is
			* RTL) of any text this BlockquoteSpan is attached to.
			*/
		public int GetLeadingMargin(bool first)
		{
			// The fractional sum is truncated, so a stripe of 4.7 with a gap of 10 reserves 14
			// pixels, not 15.
			return (int)(stripeWidth + gap);
		}

		/*
			* Paint a vertical line to left of any text this BlockquoteSpan is
			* attached to, using colors, stripe width, and gap width specified
			* when constructing this object.
			*/
		public void DrawLeadingMargin(Canvas c, Android.Graphics.Paint p, int x, int dir, int top, int baseline, int bottom, Java.Lang.ICharSequence text, int start, int end, bool first, Android.Text.Layout layout)
		{
			// The Paint is shared with the text drawing that follows, so its style and color are
			// saved here and restored after the stripe.
			var paintStyle = p.GetStyle();
			var paintColor = p.Color;

			p.SetStyle(Android.Graphics.Paint.Style.Fill);
			p.Color = stripeColor;

			// dir is 1 for left-to-right and -1 for right-to-left, so the stripe runs from x
			// toward the text in either direction. With x=0, dir=1 and width 4, it spans 0 to 4;
			// with x=480 and dir=-1, it spans 480 to 476.
			c.DrawRect(x, top, x + dir * stripeWidth, bottom, p);

			p.SetStyle(paintStyle);
			p.Color = paintColor;
		}

		public void DrawBackground(Canvas c, Android.Graphics.Paint p, int left, int right, int top, int baseline, int bottom, Java.Lang.ICharSequence text, int start, int end, int lnum)
		{
			var paintColor = p.Color;
			p.Color = backgroundColor;

			// Fills the whole line box from left to right, including the margin, then restores the
			// caller's color.
			c.DrawRect(left, top, right, bottom, p);

			p.Color = paintColor;
		}
	}

	//Special Spans 
	public class NumberIndentSpan : Java.Lang.Object, ILeadingMarginSpan, IParagraphStyle
	{
		private int gapWidth, leadWidth, index;
		public NumberIndentSpan(int leadWidth, int gapWidth, int index)
		{
			this.leadWidth = leadWidth;
			this.gapWidth = gapWidth;
			this.index = index;
		}

		public int GetLeadingMargin(bool first)
		{
			return leadWidth + gapWidth;
		}

		public void DrawLeadingMargin(Canvas c, Paint p, int x, int dir, int top, int baseline, int bottom, Java.Lang.ICharSequence text, int start, int end, bool first, Android.Text.Layout l)
		{
			// Continuation lines of a wrapped paragraph get the indent but no number.
			if (first)
			{
				var style = p.GetStyle();
				p.SetStyle(Paint.Style.Fill);

				// The offset uses the width of a fixed two-character label rather than the real
				// label, so every number starts at the same x whatever its digit count.
				var width = p.MeasureText("4.");

				// The number is centred near x + leadWidth*dir, with its baseline lifted by the
				// descent so it sits on the line's text baseline. With x=0, leadWidth 40, dir 1
				// and a measured width of 12, drawing starts at x = 34.
				c.DrawText(index.ToString() + ".", x + (leadWidth * dir) - (width / 2), bottom - p.Descent(), p);
				p.SetStyle(style);
			}
		}
	}
}
