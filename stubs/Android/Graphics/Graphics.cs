// Part of the Android stand-in: Android.Graphics drawing types (Canvas, Paint, Matrix, Rect, Typeface...): they keep values and draw nothing.
using System;

namespace Android.Graphics
{
    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
    }

    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1,
    }

    public partial class Typeface : Java.Lang.Object
    {
        public static readonly Typeface Default = new Typeface("sans-serif", TypefaceStyle.Normal);
        public static readonly Typeface DefaultBold = new Typeface("sans-serif", TypefaceStyle.Bold);
        public static readonly Typeface SansSerif = new Typeface("sans-serif", TypefaceStyle.Normal);
        public static readonly Typeface Serif = new Typeface("serif", TypefaceStyle.Normal);

        Typeface(string family, TypefaceStyle style)
        {
            FamilyName = family;
            Style = style;
        }

        /// <summary>Stand-in: the family this typeface was made from.</summary>
        public string FamilyName { get; }

        public TypefaceStyle Style { get; }

    }

    public partial class Paint : Java.Lang.Object
    {
        Style style = Style.Fill;

        public Paint(PaintFlags flags)
        {
            Flags = flags;
        }

        public PaintFlags Flags { get; set; }

        public virtual Color Color { get; set; } = Color.Black;

        public float StrokeWidth { get; set; }

        public float TextSize { get; set; } = 12;

        public Shader Shader { get; private set; }

        public Shader SetShader(Shader shader) => Shader = shader;

        public Style GetStyle() => style;

        public void SetStyle(Style value)
        {
            style = value;
        }

        /// <summary>Stand-in: half the text size per character.</summary>
        public float MeasureText(string text) => (text ?? "").Length * TextSize / 2;

        /// <summary>
        /// A fixed quarter of the text size; Android takes the descent from the typeface's font
        /// metrics.
        /// </summary>
        public float Descent() => TextSize / 4;

        public sealed partial class Style : Java.Lang.Object
        {
            public static readonly Style Fill = new Style(), Stroke = new Style();
        }
    }

    public partial class Shader : Java.Lang.Object
    {
    }

    public partial class SweepGradient : Shader
    {
        public SweepGradient(float cx, float cy, int[] colors, float[] positions) { }
    }

    public partial class PorterDuff : Java.Lang.Object
    {
        public sealed partial class Mode : Java.Lang.Object
        {
            public static readonly Mode Multiply = new Mode();
        }
    }

    public partial class Canvas : Java.Lang.Object
    {

        public Canvas(Bitmap bitmap)
        {
            // No mutability check is made, so a decoded bitmap is accepted, where Android throws
            // IllegalStateException for an immutable one; only a recycled bitmap fails.
            Use(bitmap);
            Width = bitmap.Width;
            Height = bitmap.Height;
        }

        public int Width { get; }

        public int Height { get; }

        static void Use(Bitmap bitmap)
        {
            if (bitmap != null && bitmap.IsRecycled)
            {
                throw new Java.Lang.RuntimeException("Canvas: trying to use a recycled bitmap");
            }
        }

        /// <summary>
        /// Translate, DrawRect, DrawCircle and DrawText have empty bodies, so no pixels change,
        /// unlike Android, which draws into the canvas's bitmap.
        /// </summary>
        public void Translate(float dx, float dy) { }

        public void DrawRect(float left, float top, float right, float bottom, Paint paint) { }

        public void DrawCircle(float cx, float cy, float radius, Paint paint) { }

        public void DrawText(string text, float x, float y, Paint paint) { }

        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) => Use(bitmap);
    }

    public partial class Matrix : Java.Lang.Object
    {
        float scaleX = 1, scaleY = 1, transX, transY;

        public void Reset()
        {
            scaleX = scaleY = 1;
            transX = transY = 0;
        }

        public bool PostScale(float sx, float sy)
        {
            scaleX *= sx;
            scaleY *= sy;
            transX *= sx;
            transY *= sy;
            return true;
        }

        public bool PostTranslate(float dx, float dy)
        {
            transX += dx;
            transY += dy;
            return true;
        }

        /// <summary>The nine values: scale and translation; no skew or perspective.</summary>
        public void GetValues(float[] values)
        {
            Array.Clear(values, 0, 9);
            values[0] = scaleX;
            values[2] = transX;
            values[4] = scaleY;
            values[5] = transY;
            values[8] = 1;
        }
    }

    public partial class Rect : Java.Lang.Object
    {
        public int Left, Top, Right, Bottom;

        public Rect() { }

        public void Set(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public override string ToString() => "Rect(" + Left + ", " + Top + " - " + Right + ", " + Bottom + ")";
    }
}
