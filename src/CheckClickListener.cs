/*
 * Handles a tap on a feed row in the feed-order list. It flips the row item's Checked flag, shows
 * the action buttons when the adapter reports any selected feeds and hides them otherwise, then
 * refreshes the adapter.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using Javax.Security.Auth;
using Android.Content;
using Android.App;
using Android.Graphics;
using Android.Animation;
using Android.OS;
using Android.Util;


namespace Telmezo.Droid
{
    public class CheckClickListener : Android.App.Activity, View.IOnClickListener
    {
        UserFeedViewDraggable Item;
        Android.Content.Context context;

        DraggableListAdapter CurrentList;
        FeedsOrderFragment CurrentFragment;
        public CheckClickListener(UserFeedViewDraggable Item, Android.Content.Context BaseContext, FeedsOrderFragment CurrentFragment, DraggableListAdapter CurrentList)
        {
            this.Item = Item;
            this.context = BaseContext;
            this.CurrentFragment = CurrentFragment;
            this.CurrentList = CurrentList;
        }

        public void OnClick(View V)
        {

            Android.Widget.RelativeLayout ActionButtons = this.CurrentFragment.View.FindViewById<RelativeLayout>(Resource.Id.actionButtons);

            if (this.Item.Checked)
            {
                this.Item.Checked = false;
            }
            else
            {
                this.Item.Checked = true;
            }

            // The selection count is read after the toggle. While the buttons show, the list gets
            // 60 dp of bottom padding, and the padding goes back to zero when they hide.
            if (this.CurrentList.AllUserFeedsSelected.Count > 0)
            {
                this.CurrentFragment.List.SetPadding(0, 0, 0, Utilities.DpsToPixels(60, Android.App.Application.Context));
                ActionButtons.Visibility = ViewStates.Visible;
            }
            else {
                ActionButtons.Visibility = ViewStates.Gone;
                this.CurrentFragment.List.SetPadding(0, 0, 0, 0);
            }
            // This also fires the observer FeedsOrderFragment registers on this adapter, so each
            // tap starts a SaveFeedOrder(true) pass.
            this.CurrentList.NotifyDataSetChanged();
        }

    }
}
