// Part of the Android stand-in: Android.Graphics.Drawables (+Shapes), and Android.Graphics.Pdf's name: drawables keep their values and draw nothing.
using System;
using System.IO;
using System.Xml;

namespace Android.Graphics.Drawables
{
    public abstract partial class Drawable : Java.Lang.Object
    {
        public Rect Bounds { get; set; } = new Rect();

        public virtual int Alpha { get; set; } = 255;

        public virtual int IntrinsicWidth => -1;

        public virtual int IntrinsicHeight => -1;

        public virtual bool IsVisible { get; private set; } = true;

        /// <summary>Stand-in: the colour filter last set (null when cleared).</summary>
        public Color? StandInColorFilter { get; private set; }

        public void SetBounds(int left, int top, int right, int bottom) => Bounds = new Rect(left, top, right, bottom);

        public virtual void SetColorFilter(Color color, PorterDuff.Mode mode) => StandInColorFilter = color;

        public virtual void ClearColorFilter() => StandInColorFilter = null;

        public virtual bool SetVisible(bool visible, bool restart)
        {
            bool changed = IsVisible != visible;
            IsVisible = visible;
            return changed;
        }

        public virtual void Draw(Canvas canvas) { }

        public virtual Drawable Mutate() => this;

        public virtual void InvalidateSelf() { }

        public virtual ConstantState GetConstantState() => new CopyState(this);

        public abstract partial class ConstantState : Java.Lang.Object
        {
            public abstract Drawable NewDrawable();

            public virtual Drawable NewDrawable(Android.Content.Res.Resources res) => NewDrawable();
        }

        sealed class CopyState : ConstantState
        {
            readonly Drawable source;

            public CopyState(Drawable source)
            {
                this.source = source;
            }

            public override Drawable NewDrawable()
            {
                var copy = (Drawable)source.MemberwiseClone();
                copy.Bounds = new Rect();
                return copy;
            }
        }

        /// <summary>An image file gives a BitmapDrawable; drawable XML gives a bitmap, shape or colour drawable by its root element.</summary>
        public static Drawable CreateFromPath(string pathName)
        {
            if (pathName == null || !File.Exists(pathName))
            {
                return null;
            }
            using (var stream = File.OpenRead(pathName))
            {
                return CreateFromStream(stream, pathName);
            }
        }

        public static Drawable CreateFromStream(Stream @is, string srcName)
        {
            var memory = new MemoryStream();
            @is.CopyTo(memory);
            byte[] bytes = memory.ToArray();
            Bitmap bitmap = Bitmap.FromBytes(bytes);
            if (bitmap != null)
            {
                return new BitmapDrawable(bitmap);
            }
            string root = null;
            try
            {
                var xml = new XmlDocument();
                xml.Load(new MemoryStream(bytes));
                root = xml.DocumentElement?.LocalName;
            }
            catch (XmlException)
            {
            }
            switch (root)
            {
                case "bitmap":
                case "nine-patch":
                    return new BitmapDrawable(Bitmap.CreateBitmap(1, 1, Bitmap.Config.Argb8888));
                case "shape":
                    return new GradientDrawable();
                case "layer-list":
                    return new LayerDrawable(new Drawable[0]);
                default:
                    return new ColorDrawable();
            }
        }
    }

    public partial class BitmapDrawable : Drawable
    {
        public BitmapDrawable() { }

        public BitmapDrawable(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap) : this(bitmap) { }

        public Bitmap Bitmap { get; private set; }

        public override int IntrinsicWidth => Bitmap?.Width ?? -1;

        public override int IntrinsicHeight => Bitmap?.Height ?? -1;

        public override void Draw(Canvas canvas)
        {
            if (Bitmap != null)
            {
                canvas?.DrawBitmap(Bitmap, 0, 0, null);
            }
        }
    }

    public partial class ColorDrawable : Drawable
    {
        public ColorDrawable() { }

        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public partial class GradientDrawable : Drawable
    {
        public GradientDrawable() { }

        /// <summary>Stand-in: the fill colour last set.</summary>
        public int StandInColor { get; private set; }

        public float CornerRadius { get; set; }

        public void SetColor(int argb) => StandInColor = argb;

        public void SetCornerRadius(float radius) => CornerRadius = radius;

        public void SetStroke(int width, Color color) { }
    }

    public partial class ShapeDrawable : Drawable
    {
        public ShapeDrawable() { }

        public ShapeDrawable(Shapes.Shape s)
        {
            Shape = s;
        }

        public Shapes.Shape Shape { get; set; }

        public Paint Paint { get; } = new Paint();
    }

    public partial class LayerDrawable : Drawable
    {
        readonly Drawable[] layers;

        public LayerDrawable(Drawable[] layers)
        {
            this.layers = layers ?? new Drawable[0];
        }

        public int NumberOfLayers => layers.Length;

        public Drawable GetDrawable(int index) => layers[index];
    }

    /// <summary>Shows its first layer; a transition switches to the second at once.</summary>
    public partial class TransitionDrawable : LayerDrawable
    {
        public TransitionDrawable(Drawable[] layers) : base(layers) { }

        /// <summary>Stand-in: the layer now shown (0 or 1).</summary>
        public int StandInShownLayer { get; private set; }

        public bool CrossFadeEnabled { get; set; }

        public void StartTransition(int durationMillis) => StandInShownLayer = NumberOfLayers > 1 ? 1 : 0;

        public void ReverseTransition(int duration) => StandInShownLayer = 0;

        public void ResetTransition() => StandInShownLayer = 0;
    }
}

namespace Android.Graphics.Drawables.Shapes
{
    public abstract partial class Shape : Java.Lang.Object
    {
    }
}

namespace Android.Graphics.Pdf
{
    public partial class PdfDocument : Java.Lang.Object
    {
    }
}
