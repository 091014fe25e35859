/*
 * Opens the feed row's options popup. Choosing any item in it asks the service to mark every
 * article of that user feed read; on success, FeedListRowItem.Refresh reloads the row's cards from
 * page 1.
 */
using System;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.App;

namespace Telmezo.Droid
{
	public class FeedListOptionsButtonClick : Java.Lang.Object, View.IOnClickListener
	{
		Activity context;
		string token;
		ImageButton button;
		private Guid UserFeedID;
		private FeedListRowItem FeedData;
		public FeedListOptionsButtonClick(FeedListRowItem data, Activity context, string token, ImageButton button, Guid UserFeedID)
		{
			this.context = context;
			this.token = token;
			this.button = button;
			this.UserFeedID = UserFeedID;
			this.FeedData = data;
		}

		public void OnClick (View v)
		{
			var menu = new Android.Support.V7.Widget.PopupMenu(context, this.button);
			menu.Inflate(Resource.Menu.feed_list_options);

			menu.MenuItemClick += async (s1, arg1) => {
                
				var result = await Service.Instance.MarkUserFeedItemsRead(token, UserFeedID);
                if (result.Success)
                {
					//Reset adapter
					FeedData.Refresh();
                    
                }
				// The menu is dismissed whether or not marking succeeded.
				menu.Dismiss();

			};

            menu.Show();
		}
	}
}
