// Part of the Android stand-in: Android.Graphics.Drawables (+Shapes), and Android.Graphics.Pdf's name: drawables keep their values and draw nothing.
using System;
using System.IO;
using System.Xml;

namespace Android.Graphics.Drawables
{
    public abstract partial class Drawable : Java.Lang.Object
    {
        public Rect Bounds { get; set; } = new Rect();

        /// <summary>Stand-in: the colour filter last set (null when cleared).</summary>
        public Color? StandInColorFilter { get; private set; }

        /// <summary>
        /// The mode is ignored and nothing is tinted; only the colour is kept.
        /// </summary>
        public virtual void SetColorFilter(Color color, PorterDuff.Mode mode) => StandInColorFilter = color;

        /// <summary>
        /// Every drawable here gives a state whose NewDrawable is a shallow copy with new empty
        /// bounds; Android's base Drawable returns null and leaves real states to subclasses.
        /// </summary>
        public virtual ConstantState GetConstantState() => new CopyState(this);

        public abstract partial class ConstantState : Java.Lang.Object
        {
            public abstract Drawable NewDrawable();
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

    }

    public partial class BitmapDrawable : Drawable
    {

        public BitmapDrawable(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap) : this(bitmap) { }

        public Bitmap Bitmap { get; private set; }

    }

    public partial class ColorDrawable : Drawable
    {

        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public partial class ShapeDrawable : Drawable
    {
        public ShapeDrawable() { }

    }

    public partial class LayerDrawable : Drawable
    {
        readonly Drawable[] layers;

        public LayerDrawable(Drawable[] layers)
        {
            this.layers = layers ?? new Drawable[0];
        }

        public int NumberOfLayers => layers.Length;
    }

    /// <summary>Shows its first layer; a transition switches to the second at once.</summary>
    public partial class TransitionDrawable : LayerDrawable
    {
        public TransitionDrawable(Drawable[] layers) : base(layers) { }

        /// <summary>Stand-in: the layer now shown (0 or 1).</summary>
        public int StandInShownLayer { get; private set; }

        public void StartTransition(int durationMillis) => StandInShownLayer = NumberOfLayers > 1 ? 1 : 0;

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
