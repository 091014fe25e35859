using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views.Animations;
using Android.Widget;

namespace Telmezo.Droid
{
	/// <summary>
	/// An ImageView that can fade a newly set bitmap in. ClearAnimation stops a fade in progress
	/// and leaves the image fully shown.
	/// </summary>
	public class FadeImageView : ImageView
	{
		// Length of the fade-in, in milliseconds.
		const long FadeDuration = 300;

		public FadeImageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		/// <summary>
		/// Sets the bitmap (null clears the image). With fade true the image goes from transparent
		/// to opaque; with fade false it is shown at once.
		/// </summary>
		public void SetImageBitmap(Bitmap bm, bool fade)
		{
			ClearAnimation();
			SetImageBitmap(bm);

			if (fade && bm != null)
			{
				AlphaAnimation fadeIn = new AlphaAnimation(0f, 1f);
				fadeIn.Duration = FadeDuration;
				StartAnimation(fadeIn);
			}
		}
	}
}
