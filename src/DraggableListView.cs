using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Telmezo.Droid
{
	/// <summary>
	/// A ListView whose rows are reordered by long-pressing one and dragging it. The adapter must
	/// implement IDraggableListAdapter: the dragged row's position is kept in its
	/// mMobileCellPosition (which its GetView hides, as a copy of the row follows the finger), and
	/// SwapItems is called each time the finger crosses into a neighbouring row. The adapter's
	/// NotifyDataSetChanged after each swap is what tells the screens the order changed.
	/// </summary>
	public class DraggableListView : ListView
	{
		bool mCellIsMobile;
		float mDownY;

		// Copy of the dragged row, drawn over the list where the finger holds it.
		Bitmap mHoverCell;
		int mHoverLeft;
		int mHoverOriginalTop;
		int mHoverTop;

		public DraggableListView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		void Initialize()
		{
			ItemLongClick += OnItemLongClick;
		}

		IDraggableListAdapter DraggableAdapter
		{
			get { return Adapter as IDraggableListAdapter; }
		}

		/// <summary>
		/// A long press picks the row up: it is copied for drawing under the finger, and the
		/// adapter is told which position is moving so it hides that row.
		/// </summary>
		void OnItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
		{
			IDraggableListAdapter adapter = DraggableAdapter;
			if (adapter == null)
			{
				e.Handled = false;
				return;
			}

			View row = e.View;
			if (row != null && row.Width > 0 && row.Height > 0)
			{
				mHoverCell = Bitmap.CreateBitmap(row.Width, row.Height, Bitmap.Config.Argb8888);
				row.Draw(new Canvas(mHoverCell));
				mHoverLeft = row.Left;
				mHoverOriginalTop = row.Top;
				mHoverTop = row.Top;
			}

			adapter.mMobileCellPosition = e.Position;
			mCellIsMobile = true;
			InvalidateViews();
			e.Handled = true;
		}

		public override bool OnTouchEvent(MotionEvent e)
		{
			switch (e.Action)
			{
				case MotionEventActions.Down:
					mDownY = e.GetY();
					break;

				case MotionEventActions.Move:
					if (mCellIsMobile)
					{
						mHoverTop = mHoverOriginalTop + (int)(e.GetY() - mDownY);
						MoveMobileCellTo(PointToPosition((int)e.GetX(), (int)e.GetY()));
						Invalidate();
						// The list does not scroll while a row is being dragged.
						return true;
					}
					break;

				case MotionEventActions.Up:
				case MotionEventActions.Cancel:
					if (mCellIsMobile)
					{
						EndDrag();
					}
					break;
			}

			return base.OnTouchEvent(e);
		}

		/// <summary>
		/// Moves the dragged row to the row under the finger, one neighbour at a time, so each
		/// row crossed is swapped with it in turn.
		/// </summary>
		void MoveMobileCellTo(int position)
		{
			IDraggableListAdapter adapter = DraggableAdapter;
			if (adapter == null || position == AdapterView.InvalidPosition || adapter.mMobileCellPosition == int.MinValue)
			{
				return;
			}

			int mobile = adapter.mMobileCellPosition;
			while (mobile < position)
			{
				adapter.SwapItems(mobile, mobile + 1);
				mobile++;
			}
			while (mobile > position)
			{
				adapter.SwapItems(mobile, mobile - 1);
				mobile--;
			}
		}

		/// <summary>
		/// Drop or cancel: no row is moving any more, so the adapter shows every row again.
		/// </summary>
		void EndDrag()
		{
			IDraggableListAdapter adapter = DraggableAdapter;
			if (adapter != null)
			{
				adapter.mMobileCellPosition = int.MinValue;
			}

			mCellIsMobile = false;
			mHoverCell = null;
			InvalidateViews();
			Invalidate();
		}

		protected override void DispatchDraw(Canvas canvas)
		{
			base.DispatchDraw(canvas);
			if (mCellIsMobile && mHoverCell != null)
			{
				canvas.DrawBitmap(mHoverCell, mHoverLeft, mHoverTop, null);
			}
		}
	}
}
