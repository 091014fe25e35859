using System;
using System.Collections.Generic;
using Android.Widget;
using Android.App;
using Android.Content;
using Android.Graphics;
using System.Net.Http;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Android.Support.V4.Graphics.Drawable;

namespace Telmezo.Droid
{
    /// <summary>
    /// Supplies the rows of the recent-articles widget list. The whole list is fetched in
    /// OnDataSetChanged, which the widget host calls off the main thread before it asks for rows.
    /// </summary>
    public class WidgetRecentAdapter : Java.Lang.Object, RemoteViewsService.IRemoteViewsFactory
    {
        Context context = null;

        List<WidgetRecentItem> listItemList = new List<WidgetRecentItem>();

        public WidgetRecentAdapter(Context contextNew)
        {
            
            context = contextNew;

        }

        public async Task populateListItem()
        {


            string token = await Global.GetToken(false);

            if (!string.IsNullOrEmpty(token))
            {
                // Asks for the first page of recently read articles. A null FeedItems leaves the list empty.
                RecentlyReadFeedItemsView FeedResults = await Service.Instance.RecentlyReadFeedItems(token, 1);

                Android.Util.Log.Debug("Telmezo", (FeedResults.FeedItems?.Count ?? 0).ToString());

                if (FeedResults.FeedItems != null)
                {
                    foreach (FeedItemViewForRecentlyReadFeedItemsView item in FeedResults.FeedItems)
                    {

                        Android.Util.Log.Debug("Telmezo", "Adding " + item.Title);
  
                        WidgetRecentItem listItem = new WidgetRecentItem();

                        listItem.Title = item.Title;
                        listItem.Line1 = item.SourceTitle;
                        listItem.Line2 = item.DatePublishedLocal.ToString();

                        listItem.FeedItemID = item.ID;
                        listItem.UserFeedID = item.UserFeedID;
                        listItem.FeedTitle = item.SourceTitle;
                        // Left empty, so the article screen opened from the widget gets an empty
                        // FeedColor extra.
                        listItem.FeedColor = "";
                        listItem.PreviewImageURL = item.PreviewImageURL;

                        listItemList.Add(listItem);
                    }
                }
            }
                
        }

        public int Count
        {
            get { return listItemList.Count; }
        }

        public long GetItemId(int position)
        {
            // The position serves as the ID. This only fits HasStableIds because the list only
            // changes in OnDataSetChanged.
            return position;
        }

        public RemoteViews GetViewAt(int position)
        {


            RemoteViews remoteView = new RemoteViews(context.PackageName, Resource.Layout.widget_recent_row);
            WidgetRecentItem listItem = listItemList[position];
            remoteView.SetTextViewText(Resource.Id.widget_recent_list_title, listItem.Title);
            remoteView.SetTextViewText(Resource.Id.widget_recent_list_feedtitle, listItem.Line1);
            remoteView.SetTextViewText(Resource.Id.widget_recent_list_line2, listItem.Line2);

            // Waits for the image here because the RemoteViews is returned at the end of this
            // method. Any change made to it after the return would not reach the widget.
            Task.Run(async () => {  
                await LoadImage(listItem.PreviewImageURL, remoteView);
            }).Wait();


            // Only the per-row extras go in here. The fill-in intent is merged with the pending
            // intent template set on the list, and FromWidget tells ArticleActivity where the tap
            // came from.
            Intent fillInIntent = new Intent(context, typeof(ArticleActivity));
            fillInIntent.PutExtra("FeedItemID", listItem.FeedItemID.ToString());
            fillInIntent.PutExtra("UserFeedID", listItem.UserFeedID.ToString());
            fillInIntent.PutExtra("FeedTitle", listItem.FeedTitle);
            fillInIntent.PutExtra("FeedColor", listItem.FeedColor);
            fillInIntent.PutExtra("FromWidget", true);
            remoteView.SetOnClickFillInIntent(Resource.Id.widget_recent_row_layout, fillInIntent);

            return remoteView;
        }

        public async Task LoadImage(string ImageURL, RemoteViews remoteView)
        {
         
            // Hides the thumbnail until a bitmap has been set on it, and shows it again
            // afterwards.
            remoteView.SetViewVisibility(Resource.Id.widget_recent_list_thumb, Android.Views.ViewStates.Invisible);

            Bitmap previewImageBitmap;

            // If there is no preview URL then we'll use default telmezo image
            if (string.IsNullOrEmpty(ImageURL))
            {
                previewImageBitmap = Global.DefaultPreviewImage;
            }
            else
            {
                previewImageBitmap = await Utilities.GetImageBitmapFromUrl(ImageURL);
            }


            remoteView.SetImageViewBitmap(Resource.Id.widget_recent_list_thumb, previewImageBitmap);
            remoteView.SetViewVisibility(Resource.Id.widget_recent_list_thumb, Android.Views.ViewStates.Visible);
            
        }

        public RemoteViews LoadingView
        {
            // Null makes the host use its default loading view.
            get { return null; }
        }

        public int ViewTypeCount
        {
            get { return 1; }
        }

        public bool HasStableIds
        {
            get { return true; }
        }

        public void OnCreate()
        {
            // no-op
        }

        public void OnDataSetChanged()
        {
            // Blocks until the feed has been fetched, so Count is final before the widget asks for
            // it. If there is no token the list stays empty and the widget shows no rows.
            listItemList.Clear();
            Task.Run(async () => { await populateListItem(); }).Wait();
        }

        public void OnDestroy()
        {
            // no-op
        }
    }

    public class WidgetRecentItem
    {
        public Guid FeedItemID, UserFeedID;
        public string FeedTitle, FeedColor;
        public string Title, Line1, Line2, PreviewImageURL;

    }
}
