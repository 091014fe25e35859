/*
 * One row of the feed-order list: the feed's ID, title and color, its checked state, and the row
 * view it is bound to. CheckBox is looked up in that view, or is null when no view is bound.
 */
using System;
using Android.Views;
using Android.Widget;

namespace Telmezo.Droid
{
    public class UserFeedViewDraggable
    {
        public FeedsOrderFragment Fragment { get; set; }
        public Guid ID { get; set; }
        public string Title { get; set; }

        public View FeedView { get; set; }
        public bool Checked { get; set; }
        public CheckBox CheckBox
        {
            get
            {
                if (this.FeedView != null)
                    return this.FeedView.FindViewById<CheckBox>(Resource.Id.feed_view_order_checkbox);
                return null;
            }
        }
        public string Color { get; set; }
    }
}
