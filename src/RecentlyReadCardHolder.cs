using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Http;
using Android.App;
using Android.Widget;
using Android.Views;
using Android.Support.V7.Widget;
using Android.Util;
using Android.OS;
using Android.Content;
using Android.Graphics;
using ModernHttpClient;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Support.V4.Graphics.Drawable;

namespace Telmezo.Droid
{
	public class RecentlyReadCardHolder : RecyclerView.ViewHolder
	{
		RecentlyReadAdapter adapter;
		string token;

		Android.App.Activity context;
		View itemView;

		Guid PreviewDownloadToken;

		CancellationTokenSource PreviewDownloadCancellationSource;

		LinearLayout MainContainer { get; set; }

		TextView Title { get; set; }
		TextView SourceTitle { get; set; }
		TextView DatePublished { get; set; }
		FadeImageView PreviewImage { get; set; }

		ImageButton MenuButton { get; set; }

		CardView CardContainer { get; set; }


		public RecentlyReadCardHolder (View itemView, Android.App.Activity context, string token, RecentlyReadAdapter adapter) : base (itemView)
		{
			// Locate and cache view references:
			this.context = context;
			this.itemView = itemView;
			this.token = token;
			this.adapter = adapter;

			CardContainer = itemView.FindViewById<CardView> (Resource.Id.CardContainer);
			MainContainer = itemView.FindViewById<LinearLayout> (Resource.Id.MainContainer);

			Title = itemView.FindViewById<TextView> (Resource.Id.Title);
			SourceTitle = itemView.FindViewById<TextView> (Resource.Id.SourceTitle);
			DatePublished = itemView.FindViewById<TextView> (Resource.Id.DatePublished);
			PreviewImage = itemView.FindViewById<FadeImageView> (Resource.Id.PreviewImage);

			MenuButton = itemView.FindViewById<ImageButton> (Resource.Id.ButtonMenu);

			// This code will add Ripple ripple effect to the card.
			// Otherwise the ripple effect will be very light.
			// This code runs only on API 20 and above.
			try{
				// The ripple foreground is set only above API 19; failures are swallowed so the
				// card still shows.
				if ((int) Build.VERSION.SdkInt > 19) {
					CardContainer.Foreground = TelmezoTheme.Instance.Ripple.GetConstantState().NewDrawable();
				}
			} catch{}
		}


		public async void BindDataWithViewHolder(RecentlyReadItem itemData)
		{
			// A fresh token per bind lets a late download tell whether this holder has since been
			// rebound to another item.
			PreviewDownloadToken = Guid.NewGuid ();
			itemData.PreviewImageToken = PreviewDownloadToken;

			Title.Text = itemData.Title;
			SourceTitle.Text = itemData.SourceTitle;
			DatePublished.Text = itemData.DatePublishedPretty;

			var cardClick = new RecentlyReadCardClickListener ();
			cardClick.HandleOnClick = () => {
				// Open up ArticleActivity upon click.
				Intent intent = new Intent (context, typeof(ArticleActivity));

				if(adapter.ItemType == "Recent"){
					intent.PutExtra ("FeedItemID", itemData.ID.ToString());
					intent.PutExtra ("IsRecentArticle", true);
				}else if(adapter.ItemType == "Saved"){
					intent.PutExtra ("FeedItemID", itemData.ID.ToString());
					intent.PutExtra ("IsSavedArticle", true);
				}

				// Started for a result, so the opening activity can react when the article closes.
				context.StartActivityForResult (intent, 0);
			};
			CardContainer.SetOnClickListener (cardClick);

			var cardClickMenu = new RecentlyReadCardClickListener ();
			cardClickMenu.HandleOnClick = () => {

				// Show a popup menu with the actions for this item
				// code adapted form: https://developer.xamarin.com/guides/android/user_interface/working_with_menus/#context

				// create a new PopupMenu object and pass it an Android context
				// (i.e. main activity) and the view you'd like the menu to be
				// anchored to. In our case we're going to anchor it to 
				// the overflow menu image view (the view we clicked on)
				Android.Support.V7.Widget.PopupMenu menu = new Android.Support.V7.Widget.PopupMenu (context, MenuButton);


				// set the [resource file] that we'll be using for the menu
				if(adapter.ItemType == "Recent"){
					menu.Inflate (Resource.Menu.RecentItemContextMenu);
					menu.MenuItemClick += async (s1, arg1) => {

						// perform the Unread
						FeedItemReadView unreadResult;
						// The row is removed and dropped from the local read cache only when the
						// server reports success.
						unreadResult = await Service.Instance.MarkUserFeedItemUnread(token, itemData.UserFeedID, itemData.ID);

						if (unreadResult.Success) {
							adapter.RemoveItem(itemData.ID);

							// Remove item from local cache
							LocalCache.Instance.RemoveFeedItemRead( itemData.UserFeedID, itemData.ID);

						}

						menu.Dismiss();

					};
				}else if(adapter.ItemType == "Saved"){
					menu.Inflate (Resource.Menu.SavedItemContextMenu);
					menu.MenuItemClick += async (s1, arg1) => {

						// perform the Remove
						RemoveSavedFeedItemView removeResult;
						removeResult = await Service.Instance.RemoveSavedFeedItem(token, itemData.ID);
						
						// The row is removed only when the server reports success.
						if (removeResult.Success) {
							adapter.RemoveItem(itemData.ID);
						}

						menu.Dismiss();

					};
				}




				// show the popup menu
				menu.Show ();

			};
			MenuButton.SetOnClickListener (cardClickMenu);

			// When images are turned off, the image view is cleared of what a previous bind left in
			// it.
			if (Global.GetImagesDisplay ()) {
				if (!string.IsNullOrEmpty (itemData.PreviewImageURL)) {
					Log.Debug ("Telmezo", itemData.PreviewImageURL);
					await BindImage (PreviewDownloadToken, itemData);
				} else {
					PreviewImage.SetImageBitmap (Global.DefaultPreviewImage);
				}
			} else {
				PreviewImage.SetImageBitmap (null);
			}
		}

		private async Task BindImage(Guid CurrentToken, RecentlyReadItem itemData){

			PreviewImage.ClearAnimation ();

			PreviewImage.SetImageBitmap (Global.ThumbnailLoadingImage);

			// If a previous preview load is still running, cancel it.
			if (PreviewDownloadCancellationSource != null) {
				// Cancels the previous download, so a recycled holder does not keep fetching an
				// image for a row it no longer shows.
				PreviewDownloadCancellationSource.Cancel ();
				PreviewDownloadCancellationSource = null;
			}

			// Check whether the image is new, for purposes of animating at end.
			bool ImageFreshlyDownloaded = false;

			// Fetch the image if we don't have it already
			if (itemData.PreviewImageBitmap == null) {
				// Only fetched when the item holds no bitmap; a cached bitmap skips the request
				// and the fade.
				using (var client = new HttpClient(new NativeMessageHandler())) {

					try {

						// Perform async web request
						PreviewDownloadCancellationSource = new CancellationTokenSource ();
						using (var response = await client.GetAsync(itemData.PreviewImageURL, PreviewDownloadCancellationSource.Token))
						{
							if (response.IsSuccessStatusCode)
							{
								// Get Image
								itemData.PreviewImageBitmap = BitmapFactory.DecodeStream (response.Content.ReadAsStreamAsync ().Result);

								// Mark that the image was freshly downloaded, for purposes of fade animation.
								ImageFreshlyDownloaded = true;
							}
						}
					} catch{
					}

				}
			}

			// Make sure the picture was successfully downloaded.
			if (itemData.PreviewImageBitmap != null) {

				// Set image to UI if the correct token
				if (CurrentToken == PreviewDownloadToken) {
					// Get the main UI context
					Application.SynchronizationContext.Post(_ =>
						{
							PreviewImage.Visibility = ViewStates.Visible;

							// Determine whether to fade the image to smooth transition
							if(ImageFreshlyDownloaded){
								Drawable[] layers = new Drawable[2];
								layers[0] = new BitmapDrawable(Global.ThumbnailLoadingImage);
								layers[1] = new BitmapDrawable(itemData.PreviewImageBitmap);
								TransitionDrawable transitionDrawable = new TransitionDrawable(layers);
								PreviewImage.SetImageDrawable (transitionDrawable);
								// Fades from the loading image to the new one over 500 ms, only
								// for images just downloaded.
								transitionDrawable.StartTransition(500);

							}else{
								PreviewImage.SetImageBitmap(itemData.PreviewImageBitmap);
							}
						}, null);
					PreviewDownloadCancellationSource = null;
				} else {
					//If token doesn't match (b/c of recycled view),
					//It's not necessary to relog the image
					itemData.PreviewImageBitmap = null;
				}
			} else if (CurrentToken == PreviewDownloadToken) {
				// A failed download shows the default image instead of the loading one.
				PreviewImage.SetImageBitmap (Global.DefaultPreviewImage);
			}
		}

		public class RecentlyReadCardClickListener : Java.Lang.Object, View.IOnClickListener
		{
			public void OnClick (View v)
			{
				HandleOnClick ();
			}
			public Action HandleOnClick { get; set; }
		}
	}
}
