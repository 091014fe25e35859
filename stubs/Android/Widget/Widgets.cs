// Part of the Android stand-in: Android.Widget text, button, image and progress views.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Java.Lang;

namespace Android.Widget
{
    public partial class TextView : View
    {
        ICharSequence text = new Java.Lang.String("");

        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }

        public interface IOnEditorActionListener : IJavaObject
        {
            bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e);
        }

        public event EventHandler<Android.Text.TextChangedEventArgs> TextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;
        IOnEditorActionListener editorListener;

        public virtual ICharSequence TextFormatted
        {
            get => text;
            set
            {
                var old = text?.ToString() ?? "";
                text = value ?? new Java.Lang.String("");
                var now = text.ToString();
                // TextChanged is raised only when the new text differs from the old; Android
                // notifies its text watchers on every setText, even when the text is the same.
                if (old != now) TextChanged?.Invoke(this, new Android.Text.TextChangedEventArgs(now, 0, old.Length, now.Length));
            }
        }

        public string Text
        {
            get => text?.ToString() ?? "";
            set => TextFormatted = new Java.Lang.String(value ?? "");
        }

        public string Hint { get; set; }
        public float TextSize { get; set; } = 14f;
        public Typeface Typeface { get; set; }
        public Android.Text.Method.IMovementMethod MovementMethod { get; set; }
        public Android.Text.Method.ITransformationMethod TransformationMethod { get; set; }

        /// <summary>
        /// The unit is ignored and the size is kept as given; Android converts the size to pixels
        /// by the unit, and TextSize then returns pixels.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) { TextSize = size; }
        /// <summary>
        /// Does nothing in this stub, while Android changes the colour of the text.
        /// </summary>
        public virtual void SetTextColor(Color color) { }
        /// <summary>
        /// The style is ignored here; Android also applies it, faking bold or italic where the
        /// typeface lacks them.
        /// </summary>
        public void SetTypeface(Typeface tf, TypefaceStyle style) { Typeface = tf; }

        internal void StandInEditorAction(ImeAction action, KeyEvent e)
        {
            if (editorListener != null && editorListener.OnEditorAction(this, action, e)) return;
            EditorAction?.Invoke(this, new EditorActionEventArgs(true, action, e));
        }
    }

    public partial class EditText : TextView
    {
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public partial class Button : TextView
    {
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public abstract partial class CompoundButton : Button
    {
        bool isChecked;

        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }

        public interface IOnCheckedChangeListener : IJavaObject
        {
            void OnCheckedChanged(CompoundButton buttonView, bool isChecked);
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        IOnCheckedChangeListener listener;

        public virtual bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                listener?.OnCheckedChanged(this, value);
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                OnStandInCheckedChanged();
            }
        }

        internal virtual void OnStandInCheckedChanged() { }

        public virtual void Toggle() => Checked = !Checked;

        public override bool PerformClick()
        {
            Toggle();
            return base.PerformClick();
        }
    }

    public partial class CheckBox : CompoundButton
    {
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public partial class Switch : CompoundButton
    {
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public partial class RadioButton : CompoundButton
    {
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public override void Toggle()
        {
            if (!Checked) Checked = true;
        }

        internal override void OnStandInCheckedChanged()
        {
            for (IViewParent p = Parent; p != null; p = p.Parent)
                if (p is RadioGroup g) { g.StandInChecked(this); return; }
        }
    }

    public partial class RadioGroup : LinearLayout
    {
        bool updating;

        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId) { CheckedId = checkedId; }
            public int CheckedId { get; }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public int CheckedRadioButtonId { get; private set; } = -1;

        internal void StandInChecked(RadioButton button)
        {
            if (updating) return;
            updating = true;
            try
            {
                if (button.Checked)
                {
                    foreach (var v in Android.StandIn.ViewTree.All(this))
                        if (v is RadioButton r && r != button && r.Checked) r.Checked = false;
                    CheckedRadioButtonId = button.Id;
                    CheckedChange?.Invoke(this, new CheckedChangeEventArgs(button.Id));
                }
                else if (CheckedRadioButtonId == button.Id) CheckedRadioButtonId = -1;
            }
            finally { updating = false; }
        }

        public override void OnViewAdded(View child)
        {
            base.OnViewAdded(child);
            if (child is RadioButton r && r.Checked) StandInChecked(r);
        }

    }

    public partial class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        public sealed partial class ScaleType : Java.Lang.Object
        {
            readonly string name;
            ScaleType(string name) { this.name = name; }
            public static ScaleType Matrix { get; } = new ScaleType("MATRIX");
            public override string ToString() => name;
        }

        public Bitmap StandInBitmap { get; private set; }
        public int StandInResource { get; private set; }
        public virtual Drawable Drawable { get; private set; }
        public Matrix ImageMatrix { get; set; }

        public virtual void SetImageBitmap(Bitmap bm)
        {
            StandInBitmap = bm;
            StandInResource = 0;
            Drawable = bm == null ? null : new BitmapDrawable(bm);
        }

        public virtual void SetImageDrawable(Drawable drawable)
        {
            Drawable = drawable;
            StandInBitmap = (drawable as BitmapDrawable)?.Bitmap;
            StandInResource = 0;
        }

        public virtual void SetImageResource(int resId)
        {
            StandInBitmap = null;
            StandInResource = resId;
            // Drawable becomes null here, whereas Android loads the resource, so its Drawable then
            // returns the loaded image.
            Drawable = null;
        }

        /// <summary>
        /// Ignored in this stub; Android keeps the scale type and uses it to fit the image to the
        /// view.
        /// </summary>
        public void SetScaleType(ScaleType scaleType) { }
    }

    public partial class ImageButton : ImageView
    {
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public partial class ProgressBar : View
    {
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Drawable IndeterminateDrawable { get; set; } = new Android.Graphics.Drawables.ShapeDrawable();
    }
}
