using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Android.Util;
using Android.Graphics;
using System.Linq;
using Android.Runtime;

namespace Telmezo.Droid
{
    /// <summary>
    /// Adapter for the draggable, checkable list of user feeds. mMobileCellPosition marks the row
    /// being dragged. Its value is Int32.MinValue when no row is being dragged.
    /// </summary>
    public class DraggableListAdapter : BaseAdapter, IDraggableListAdapter
    {
        private Activity context;
        public List<UserFeedViewDraggable> Items { get; set; }

        /// <summary>
        /// The feed IDs in on-screen order, joined by commas. For two feeds A and B this gives
        /// "A,B".
        /// </summary>
        public string AllUserFeedsInOrderDelimited
        {
            get {
                List<Guid> FeedIDs = new List<Guid>();
                foreach (UserFeedViewDraggable x in this.Items)
                {
                    FeedIDs.Add(x.ID);
                }
                return string.Join(",", FeedIDs.Select(g => g.ToString()).ToArray()); //Creates an array of feed guids that are ordered the same as the feeds are in this view, and then delimits that array with commas
            }
        }

        public List<Guid> AllUserFeedsSelected
        {
            get
            {
                List<Guid> FeedIDs = new List<Guid>();
                foreach (UserFeedViewDraggable x in this.Items)
                {
                    if (x.Checked)
                    {
                        FeedIDs.Add(x.ID);
                    }
                }
                return FeedIDs; //Returns a list of selected user feed guids.
            }
        }

        public int mMobileCellPosition { get; set; }

        FeedsOrderFragment CurrentFragment;

        public DraggableListAdapter(Activity context, FeedsOrderFragment CurrentFragment)
        {
            Items = new List<UserFeedViewDraggable>();
            this.context = context;
            this.CurrentFragment = CurrentFragment;
            this.mMobileCellPosition = System.Int32.MinValue;
        }

        /// <summary>
        /// GetItem and GetItemId both return the position itself rather than the feed.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            UserFeedViewDraggable thisfeed = null;

            try
            {
                thisfeed = Items[position];
            }
            catch //Item doesnt exist, prevents application from crashing by trying to get an item that should have been removed.
            {
                return null;
            }

            // The row view is stored on the feed item, and a recycled convertView is reused when
            // one is available.
            thisfeed.FeedView = convertView;

            if (thisfeed.FeedView == null)
                thisfeed.FeedView = context.LayoutInflater.Inflate(Resource.Layout.UserFeedGridCell, parent, false);
            //In View Holder pattern getView() method, it will only inflate a newly created view if its not re-creatable (otherwise reuse it).
            //Now this convertView is basically a viewholder, and for every convertView you need to update the inner childviews

            Color? currentFeedColor = null;
            try
            {
                if (!string.IsNullOrEmpty(thisfeed.Color))
                {
                    if (!thisfeed.Color.StartsWith("#"))
                    {
                        thisfeed.Color = "#" + thisfeed.Color; //This is only here for the old user feeds that were entered into the database without the leading hashtag.
                    }
                    // "#222222" and colours that can't be parsed both fall back to the theme's
                    // list background.
                    if (thisfeed.Color != "#222222")
                    {
                        currentFeedColor = Color.ParseColor(thisfeed.Color);
                    }
                }
            }
            catch
            {
                //The color couldn't be parsed, so the default color is used instead.
            }

            if (currentFeedColor != null)
            {
                thisfeed.FeedView.SetBackgroundColor(currentFeedColor.Value);
            }
            else
            {
                thisfeed.FeedView.SetBackgroundColor(TelmezoTheme.Instance.ListItemBackground);
            }
            
            CheckBox Checkbox = thisfeed.FeedView.FindViewById<CheckBox>(Resource.Id.UserFeedGridCellActive);
            Checkbox.Checked = thisfeed.Checked;
            // New listeners are attached on every bind, because recycled views may still hold
            // listeners for a different feed.
            Checkbox.SetOnClickListener(new CheckClickListener(thisfeed, context, this.CurrentFragment, this));

            ImageButton EditButton = thisfeed.FeedView.FindViewById<ImageButton>(Resource.Id.UserFeedGridCellEdit);
            EditButton.SetOnClickListener(new EditClickListener(thisfeed.ID, context, this.CurrentFragment));

            TextView FeedTitleTextView = thisfeed.FeedView.FindViewById<TextView>(Resource.Id.UserFeedGridCellTitle);
            FeedTitleTextView.Text = Items[position].Title;
            thisfeed.FeedView.Visibility = mMobileCellPosition == position ? ViewStates.Invisible : ViewStates.Visible; //Hide the blank space where the view that were dragging was before.
            // Resets any offset left over from a drag animation on a recycled view.
            thisfeed.FeedView.TranslationY = 0;
            Log.Debug("Telmezo", "Getting View -> " + position.ToString() + "-->" + Checkbox.Checked.ToString() + "-->" + thisfeed.ID.ToString());
            return thisfeed.FeedView;
        }

        public override int Count
        {
            get { return Items.Count; }
        }

        /// <summary>
        /// Swaps two rows and moves the dragged-row marker to indexTwo, so the row being dragged
        /// stays hidden at its new place.
        /// </summary>
        public void SwapItems(int indexOne, int indexTwo)
        {
            //Assign elements directly because Collections.swap doesn't work due to boxing.
            UserFeedViewDraggable temp = Items[indexOne];

            Items[indexOne] = Items[indexTwo];
            Items[indexTwo] = temp;

            this.mMobileCellPosition = indexTwo;

            NotifyDataSetChanged();
        }
    }
}
