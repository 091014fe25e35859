using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Color = Android.Graphics.Color;

namespace Telmezo.Droid
{
	/// <summary>
	/// A dialog with a round colour wheel. Touching or dragging on the ring chooses a colour,
	/// shown in the centre circle (which starts on the colour passed in); tapping the centre
	/// raises ColorChanged with that colour, always opaque, and closes the dialog. Closing it any
	/// other way changes nothing.
	/// </summary>
	public class RoundColorPickerDialog : Dialog
	{
		public event ColorChangedEventHandler ColorChanged;

		Color initialColor;

		public RoundColorPickerDialog(Context context, Color initialColor)
			: base(context)
		{
			this.initialColor = initialColor;
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetTitle("Pick a Color");
			SetContentView(new ColorWheelView(Context, this, initialColor));
		}

		void OnColorPicked(Color color)
		{
			if (ColorChanged != null)
			{
				ColorChanged(this, new ColorChangedEventArgs { Color = color });
			}
			Dismiss();
		}

		/// <summary>
		/// The wheel: a ring of hues around a circle filled with the current choice.
		/// </summary>
		class ColorWheelView : View
		{
			// The hues around the ring, starting and ending with red so the ring joins up.
			static readonly int[] RingColors = new int[] {
				unchecked((int)0xFFFF0000), unchecked((int)0xFFFF00FF), unchecked((int)0xFF0000FF),
				unchecked((int)0xFF00FFFF), unchecked((int)0xFF00FF00), unchecked((int)0xFFFFFF00),
				unchecked((int)0xFFFF0000)
			};

			RoundColorPickerDialog dialog;
			Paint ringPaint;
			Paint centerPaint;
			float centerX;
			float centerRadius;
			bool trackingCenter;

			public ColorWheelView(Context context, RoundColorPickerDialog dialog, Color color)
				: base(context)
			{
				this.dialog = dialog;

				float density = Resources.DisplayMetrics.Density;
				centerX = 110 * density;
				centerRadius = 34 * density;

				ringPaint = new Paint(PaintFlags.AntiAlias);
				ringPaint.SetShader(new SweepGradient(0, 0, RingColors, null));
				ringPaint.SetStyle(Paint.Style.Stroke);
				ringPaint.StrokeWidth = 32 * density;

				centerPaint = new Paint(PaintFlags.AntiAlias);
				centerPaint.Color = color;
			}

			protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
			{
				SetMeasuredDimension((int)(centerX * 2), (int)(centerX * 2));
			}

			protected override void OnDraw(Canvas canvas)
			{
				float ringRadius = centerX - ringPaint.StrokeWidth / 2;
				canvas.Translate(centerX, centerX);
				canvas.DrawCircle(0, 0, ringRadius, ringPaint);
				canvas.DrawCircle(0, 0, centerRadius, centerPaint);
			}

			public override bool OnTouchEvent(MotionEvent e)
			{
				float x = e.GetX() - centerX;
				float y = e.GetY() - centerX;
				bool inCenter = Math.Sqrt(x * x + y * y) <= centerRadius;

				switch (e.Action)
				{
					case MotionEventActions.Down:
						trackingCenter = inCenter;
						if (!trackingCenter)
						{
							SetCenterColor(x, y);
						}
						break;
					case MotionEventActions.Move:
						if (!trackingCenter)
						{
							SetCenterColor(x, y);
						}
						break;
					case MotionEventActions.Up:
						if (trackingCenter && inCenter)
						{
							dialog.OnColorPicked(centerPaint.Color);
						}
						trackingCenter = false;
						break;
				}
				return true;
			}

			/// <summary>
			/// Takes the colour at the point's angle around the ring.
			/// </summary>
			void SetCenterColor(float x, float y)
			{
				double unit = Math.Atan2(y, x) / (2 * Math.PI);
				if (unit < 0)
				{
					unit += 1;
				}
				centerPaint.Color = InterpolateColor(unit);
				Invalidate();
			}

			static Color InterpolateColor(double unit)
			{
				if (unit <= 0)
				{
					return new Color(RingColors[0]);
				}
				if (unit >= 1)
				{
					return new Color(RingColors[RingColors.Length - 1]);
				}

				double p = unit * (RingColors.Length - 1);
				int i = (int)p;
				double fraction = p - i;

				Color c0 = new Color(RingColors[i]);
				Color c1 = new Color(RingColors[i + 1]);
				int r = c0.R + (int)Math.Round(fraction * (c1.R - c0.R));
				int g = c0.G + (int)Math.Round(fraction * (c1.G - c0.G));
				int b = c0.B + (int)Math.Round(fraction * (c1.B - c0.B));
				return Color.Argb(255, r, g, b);
			}
		}
	}
}
