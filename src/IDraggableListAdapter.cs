/*
 * A contract for a list adapter that can be reordered by dragging. It swaps two items by position
 * and exposes a settable mMobileCellPosition.
 */
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Android.Text;
using Android.Gms.Auth.Api;
using Android.Gms.Common.Apis;
using Android.Gms.Auth;
using Android.Gms.Common;


namespace Telmezo.Droid
{
	public interface IDraggableListAdapter
	{
		void SwapItems(int from, int to);
		int mMobileCellPosition { get; set; }
	}
}
