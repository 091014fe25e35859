/*
 * Turns touch gestures into zoom actions on a ScaleImageView. Every down event is accepted, and a
 * double tap zooms fully in around the tapped point and then calls Cutting on the view.
 */
using Android.Views;

namespace Telmezo.Droid
{
	public class ScaleImageViewGestureDetector : GestureDetector.SimpleOnGestureListener
    {
		private readonly ScaleImageView m_ScaleImageView;

		public ScaleImageViewGestureDetector(ScaleImageView imageView)
        {
            m_ScaleImageView = imageView;
        }

        public override bool OnDown(MotionEvent e)
        {
            return true;
        }

        public override bool OnDoubleTap(MotionEvent e)
        {
            m_ScaleImageView.MaxZoomTo((int)e.GetX(), (int)e.GetY());
            m_ScaleImageView.Cutting();
            return true;
        }
    }
}
