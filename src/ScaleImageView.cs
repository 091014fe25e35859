using System;

using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Telmezo.Droid
{
	/// <summary>
	/// An ImageView that fits its bitmap to the view and lets the user pinch to zoom, drag to pan
	/// and double tap to toggle between the fitted size and the maximum zoom. The image is drawn
	/// through ImageMatrix, built from a scale and a translation.
	/// </summary>
	public class ScaleImageView : ImageView
	{
		// The maximum zoom, as a multiple of the fitted scale.
		const float MaxZoomFactor = 3f;

		Matrix mMatrix = new Matrix();
		GestureDetector mDetector;

		int mIntrinsicWidth;
		int mIntrinsicHeight;

		float mScale = 1f;
		float mMinScale = 1f;
		float mMaxScale = MaxZoomFactor;
		float mTranslateX;
		float mTranslateY;

		// Touch state: the last single-finger position for panning, and the last distance
		// between two fingers for pinching.
		float mPrevMoveX;
		float mPrevMoveY;
		float mPrevDistance;
		bool mIsScaling;

		public ScaleImageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize(context);
		}

		void Initialize(Context context)
		{
			SetScaleType(ScaleType.Matrix);
			mDetector = new GestureDetector(context, new ScaleImageViewGestureDetector(this));
		}

		/// <summary>
		/// A new bitmap starts fitted to the view and centred.
		/// </summary>
		public override void SetImageBitmap(Bitmap bm)
		{
			base.SetImageBitmap(bm);
			if (bm != null)
			{
				mIntrinsicWidth = bm.Width;
				mIntrinsicHeight = bm.Height;
			}
			else
			{
				mIntrinsicWidth = 0;
				mIntrinsicHeight = 0;
			}
			FitToView();
		}

		protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
		{
			base.OnSizeChanged(w, h, oldw, oldh);
			FitToView();
		}

		/// <summary>
		/// Sets the scale that shows the whole image inside the view, and centres it. Does nothing
		/// until both the view has a size and there is an image.
		/// </summary>
		void FitToView()
		{
			if (Width <= 0 || Height <= 0 || mIntrinsicWidth <= 0 || mIntrinsicHeight <= 0)
			{
				return;
			}

			mMinScale = Math.Min((float)Width / mIntrinsicWidth, (float)Height / mIntrinsicHeight);
			mMaxScale = mMinScale * MaxZoomFactor;
			mScale = mMinScale;
			mTranslateX = (Width - mIntrinsicWidth * mScale) / 2f;
			mTranslateY = (Height - mIntrinsicHeight * mScale) / 2f;
			ApplyMatrix();
		}

		void ApplyMatrix()
		{
			mMatrix.Reset();
			mMatrix.PostScale(mScale, mScale);
			mMatrix.PostTranslate(mTranslateX, mTranslateY);
			ImageMatrix = mMatrix;
			Invalidate();
		}

		/// <summary>
		/// Zooms to the given scale, keeping the image point under (x, y) in place.
		/// </summary>
		void ZoomTo(float scale, float x, float y)
		{
			float imageX = (x - mTranslateX) / mScale;
			float imageY = (y - mTranslateY) / mScale;
			mScale = scale;
			mTranslateX = x - imageX * mScale;
			mTranslateY = y - imageY * mScale;
			ApplyMatrix();
		}

		/// <summary>
		/// Double tap: zooms to the maximum at (x, y), or back to the fitted size when the image is
		/// already zoomed in.
		/// </summary>
		public void MaxZoomTo(int x, int y)
		{
			if (mIntrinsicWidth <= 0 || mIntrinsicHeight <= 0)
			{
				return;
			}

			if (mScale > mMinScale)
			{
				ZoomTo(mMinScale, x, y);
			}
			else
			{
				ZoomTo(mMaxScale, x, y);
			}
		}

		/// <summary>
		/// Keeps the image's edges from being pulled inside the view. An image narrower (or
		/// shorter) than the view is centred on that axis.
		/// </summary>
		public void Cutting()
		{
			if (mIntrinsicWidth <= 0 || mIntrinsicHeight <= 0)
			{
				return;
			}

			float scaledWidth = mIntrinsicWidth * mScale;
			float scaledHeight = mIntrinsicHeight * mScale;

			if (scaledWidth <= Width)
			{
				mTranslateX = (Width - scaledWidth) / 2f;
			}
			else
			{
				mTranslateX = Math.Min(0f, Math.Max(Width - scaledWidth, mTranslateX));
			}

			if (scaledHeight <= Height)
			{
				mTranslateY = (Height - scaledHeight) / 2f;
			}
			else
			{
				mTranslateY = Math.Min(0f, Math.Max(Height - scaledHeight, mTranslateY));
			}

			ApplyMatrix();
		}

		float Distance(MotionEvent e)
		{
			float dx = e.GetX(0) - e.GetX(1);
			float dy = e.GetY(0) - e.GetY(1);
			return (float)Math.Sqrt(dx * dx + dy * dy);
		}

		public override bool OnTouchEvent(MotionEvent e)
		{
			// Double taps are recognised by the detector, which calls MaxZoomTo and Cutting.
			mDetector.OnTouchEvent(e);

			switch (e.ActionMasked)
			{
				case MotionEventActions.Down:
					mPrevMoveX = e.GetX();
					mPrevMoveY = e.GetY();
					break;

				case MotionEventActions.PointerDown:
					if (e.PointerCount >= 2)
					{
						mPrevDistance = Distance(e);
						mIsScaling = true;
					}
					break;

				case MotionEventActions.Move:
					if (mIsScaling && e.PointerCount >= 2)
					{
						float distance = Distance(e);
						if (mPrevDistance > 0 && distance > 0)
						{
							float scale = mScale * distance / mPrevDistance;
							scale = Math.Max(mMinScale, Math.Min(mMaxScale, scale));
							ZoomTo(scale, (e.GetX(0) + e.GetX(1)) / 2f, (e.GetY(0) + e.GetY(1)) / 2f);
							Cutting();
						}
						mPrevDistance = distance;
					}
					else if (!mIsScaling)
					{
						mTranslateX += e.GetX() - mPrevMoveX;
						mTranslateY += e.GetY() - mPrevMoveY;
						Cutting();
						mPrevMoveX = e.GetX();
						mPrevMoveY = e.GetY();
					}
					break;

				case MotionEventActions.PointerUp:
					// Panning goes on with the finger that stays down.
					mIsScaling = false;
					int remaining = e.ActionIndex == 0 ? 1 : 0;
					mPrevMoveX = e.GetX(remaining);
					mPrevMoveY = e.GetY(remaining);
					break;

				case MotionEventActions.Up:
				case MotionEventActions.Cancel:
					mIsScaling = false;
					break;
			}

			return true;
		}
	}
}
