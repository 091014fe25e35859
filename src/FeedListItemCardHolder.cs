/*
 * Binds one article card inside a feed row's horizontal strip. The constructor styles and sizes
 * the card once, from the theme and the images setting, and BindDataWithViewHolder fills it in
 * each time the holder is reused for another article. Each bind stamps a fresh token on both the
 * holder and the article. BindImage then takes the preview from the article's cached bitmap or
 * downloads it, and draws it only if the holder still carries that token when the load ends. A new
 * bind cancels the holder's previous download, and tapping the card opens ArticleActivity for that
 * article.
 */
using System;
using Android.App;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace Telmezo.Droid
{
	public class FeedListItemCardHolder : RecyclerView.ViewHolder
	{
		private TextView Title {get; set;}
		private TextView SourceTitle {get; set;}
		private TextView DatePublished {get; set;}
		public FadeImageView PreviewImage {get; set;}
		private RelativeLayout MainContainer {get; set;}
		public CardView CardContainer {get; set;}

		Activity context;

		View itemView;

		/// <summary>
		/// Set anew on every bind. BindImage compares the token it started with against this one to
		/// tell whether the holder has since been rebound to another article.
		/// </summary>
		private Guid PreviewDownloadToken;
		/// <summary>
		/// Source for the download in progress, if any. The next BindImage cancels and replaces it,
		/// and a successful display clears it.
		/// </summary>
		private System.Threading.CancellationTokenSource PreviewDownloadCancellationSource;

		public FeedListItemCardHolder(View itemView, Activity context) : base(itemView)
		{
			this.context = context;
			this.itemView = itemView;

			CardContainer = itemView.FindViewById<CardView>(Resource.Id.CardContainer);
			MainContainer = itemView.FindViewById<RelativeLayout>(Resource.Id.MainContainer);
			Title = itemView.FindViewById<TextView>(Resource.Id.Title);
			SourceTitle = itemView.FindViewById<TextView>(Resource.Id.SourceTitle);
			DatePublished = itemView.FindViewById<TextView>(Resource.Id.DatePublished);
			PreviewImage = itemView.FindViewById<FadeImageView>(Resource.Id.PreviewImage);
             
			MainContainer.SetBackgroundColor(TelmezoTheme.Instance.FeedCardBackground);
			Title.SetTextColor(TelmezoTheme.Instance.FeedCardTitle);
			Title.SetBackgroundColor(TelmezoTheme.Instance.FeedCardTitleBackground);
			SourceTitle.SetTextColor(TelmezoTheme.Instance.FeedCardSource);
			SourceTitle.SetBackgroundColor(TelmezoTheme.Instance.FeedCardSourceBackground);
			DatePublished.SetTextColor(TelmezoTheme.Instance.FeedCardDate);
			DatePublished.SetBackgroundColor(TelmezoTheme.Instance.FeedCardDateBackground);

			Title.SetTypeface(Android.Graphics.Typeface.DefaultBold, Android.Graphics.TypefaceStyle.Bold);
			SourceTitle.SetTypeface(Android.Graphics.Typeface.DefaultBold, Android.Graphics.TypefaceStyle.Bold);

			//Set Text Sizes
			Title.TextSize = Utilities.TextSize("medium");
			SourceTitle.TextSize = Utilities.TextSize("medium");
			DatePublished.TextSize = Utilities.TextSize("small");

			// Card height in dp: 180 with preview images, and 85 when images are off and the image
			// view is hidden. With the 5 dp top and bottom margins, a 180 dp card takes 190 dp,
			// the height FeedListItemHolder gives its strip.
			int Height = 180;

			if (!Global.GetImagesDisplay())
			{
				PreviewImage.Visibility = ViewStates.Gone;
				Height = 85;
			}



			var lp = new RelativeLayout.LayoutParams(Utilities.DpsToPixels(140, true, context),
												Utilities.DpsToPixels(Height, true, context));
			lp.SetMargins(0, Utilities.DpsToPixels(5, true, context),
						Utilities.DpsToPixels(6, true, context),
						Utilities.DpsToPixels(5, true, context));
			CardContainer.LayoutParameters = lp;

			//Set Title View Margins
			var TitleViewParams = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent,
												Utilities.DpsToPixels(65, true, context));
			// The date view is 20 dp tall at the bottom, so a 20 dp bottom margin stacks the title
			// just above it. BindDataWithViewHolder raises this margin to 40 for combined feeds.
			TitleViewParams.BottomMargin = Utilities.DpsToPixels(20, true, context);
			TitleViewParams.AddRule(LayoutRules.AlignParentBottom);
			Title.LayoutParameters = TitleViewParams;
			Title.SetPadding(Utilities.DpsToPixels(3, true, context), Utilities.DpsToPixels(3, true, context), Utilities.DpsToPixels(3, true, context), Utilities.DpsToPixels(3, true, context));

			//Set Source View Margins
			var SourceViewParams = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent,
												Utilities.DpsToPixels(20, true, context));
			SourceViewParams.BottomMargin = Utilities.DpsToPixels(20, true, context);
			SourceViewParams.AddRule(LayoutRules.AlignParentBottom);
			SourceTitle.LayoutParameters = SourceViewParams;
			SourceTitle.SetPadding(Utilities.DpsToPixels(3, true, context), Utilities.DpsToPixels(5, true, context), 0, 0);

			var DateViewParams = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent,
												Utilities.DpsToPixels(20, true, context));
			DateViewParams.AddRule(LayoutRules.AlignParentBottom);
			DatePublished.LayoutParameters = DateViewParams;
			DatePublished.SetPadding(Utilities.DpsToPixels(3, true, context), 0, 0, 0);

			// The ripple foreground is set only above SDK level 19. NewDrawable gives each card
			// its own drawable built from the theme's shared state, and any exception leaves the
			// card without a ripple.
			try
			{
				//Ripple effect
				if ((int)Android.OS.Build.VERSION.SdkInt > 19)
				{
					CardContainer.Foreground = TelmezoTheme.Instance.Ripple.GetConstantState().NewDrawable();
				}
			}
			catch { }
		}

		/// <summary>
		/// Runs on each use of the holder. It is async void, so the caller does not wait for the
		/// image; the text, click target, layout and read styling are all set before the image load
		/// is awaited.
		/// </summary>
		public async void BindDataWithViewHolder(FeedListCardItem itemData)
		{
			// The new token makes any image load still running from this holder's previous bind
			// discard its result.
			PreviewDownloadToken = Guid.NewGuid();
			itemData.PreviewImageToken = PreviewDownloadToken;

			Title.Text = itemData.Title;
			SourceTitle.Text = itemData.SourceTitle;
			DatePublished.Text = itemData.DatePublishedPretty;


			// A new listener each bind replaces the old one, so a tap always opens the article
			// bound last.
			var cardClick = new CardClickListener();
			cardClick.HandleOnClick = () =>
			{
				Intent intent = new Intent(context, typeof(ArticleActivity));
				intent.PutExtra("FeedItemID", itemData.ID.ToString());
				intent.PutExtra("UserFeedID", itemData.UserFeedID.ToString());				
				intent.PutExtra("FeedTitle", itemData.FeedTitle);
				intent.PutExtra("FeedColor", itemData.FeedColor);

				context.StartActivityForResult(intent, 0);
			};
			CardContainer.SetOnClickListener(cardClick);

			// A FeedCount above 1 marks a combined feed. The title moves up to a 40 dp bottom
			// margin so the source title (20 dp tall, 20 dp up) shows between it and the date.
			// Single-feed cards hide the source line instead.
			if (itemData.FeedCount > 1)
			{
				var TitleViewParams = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent,
													Utilities.DpsToPixels(65, true, context));
				TitleViewParams.BottomMargin = Utilities.DpsToPixels(40, true, context);
				TitleViewParams.AddRule(LayoutRules.AlignParentBottom);
				Title.LayoutParameters = TitleViewParams;
			}
			else
			{
				SourceTitle.Visibility = ViewStates.Gone;
			}

			Android.Util.Log.Debug("Telmezo", itemData.Title + "-->" + itemData.IsRead.ToString());

			// Read articles are faded to 30% opacity and flattened.
			// FeedsListCardsAdapter.OnViewRecycled restores alpha 1 and 4 dp elevation, since this
			// branch is the only place that changes alpha.
			if (itemData.IsRead)
			{
				Android.Util.Log.Debug("Telmezo", "SETTING AS READ STATE");

				CardContainer.Alpha = 0.3f;
				CardContainer.CardElevation = 0.0f;
			}
			else
			{
				CardContainer.CardElevation = Utilities.DpsToPixels(4, false, context);
			}

			// With images off nothing is drawn, matching the image view hidden in the constructor.
			// A missing URL gets the default image without any request.
			if (Global.GetImagesDisplay())
			{
				if (itemData.PreviewImageURL != null)
				{
					await BindImage(PreviewDownloadToken, itemData);
				}
				else
				{
					PreviewImage.SetImageBitmap(Global.DefaultPreviewImage);
				}
			}
		}


		/// <summary>
		/// Shows the loading image, then uses the cached bitmap or downloads it, and displays it
		/// (or the default image when the download failed) only if this holder still has the same
		/// token.
		/// </summary>
		private async System.Threading.Tasks.Task BindImage(Guid CurrentToken, FeedListCardItem itemData)
		{
			// The loading image is shown at once, so a recycled holder does not keep showing the
			// previous article's picture while this one loads.
			PreviewImage.ClearAnimation();
			PreviewImage.SetImageBitmap(Global.ThumbnailLoadingImage);

			//cancel last image download attempt
			if (PreviewDownloadCancellationSource != null)
			{
				// A cancelled GetAsync throws into that earlier call's catch. That call then finds
				// its token outdated and draws nothing.
				PreviewDownloadCancellationSource.Cancel();
				PreviewDownloadCancellationSource = null;
				Android.Util.Log.Debug("Telmezo", "Canceled preview image download");
			}


			bool ImageFreshlyDownloaded = false;
			// A bitmap kept on the article from an earlier bind is reused without a request.
			// OnViewRecycled and the stale branch below null it, which forces a fresh download
			// next time.
			if (itemData.PreviewImageBitmap == null)
			{
				using (var client = new System.Net.Http.HttpClient(new ModernHttpClient.NativeMessageHandler()))
				{
					try
					{
						PreviewDownloadCancellationSource = new System.Threading.CancellationTokenSource();


						Android.Util.Log.Debug("Telmezo", "Downloading preview image");
						using (var response = await client.GetAsync(
                              itemData.PreviewImageURL, PreviewDownloadCancellationSource.Token))
						{
							// A non-success status leaves the bitmap null, so the default image is
							// shown. Any exception, including cancellation, is swallowed with the
							// same result.
							if (response.IsSuccessStatusCode)
							{
								itemData.PreviewImageBitmap = Android.Graphics.BitmapFactory.DecodeStream(response.Content.ReadAsStreamAsync().Result);
								ImageFreshlyDownloaded = true;
							}
						}
					}
					catch { }
				}
			}


			if (itemData.PreviewImageBitmap != null)
			{
				// Only the bind that started this load may draw. If the holder was rebound in the
				// meantime, the downloaded bitmap is dropped from the article.
				if (CurrentToken == PreviewDownloadToken)
				{
					// Posted to the application's synchronization context so the view is changed
					// from the UI thread.
					Application.SynchronizationContext.Post(_ =>
					{
						//FadeIn animation
						PreviewImage.Visibility = ViewStates.Visible;
						// Only a fresh download fades from the loading image over 500 ms; a cached
						// bitmap is shown directly.
						if (ImageFreshlyDownloaded)
						{
							Android.Graphics.Drawables.Drawable[] layers = new Android.Graphics.Drawables.Drawable[2];
							layers[0] = new Android.Graphics.Drawables.BitmapDrawable(Global.ThumbnailLoadingImage);
							layers[1] = new Android.Graphics.Drawables.BitmapDrawable(itemData.PreviewImageBitmap);

							Android.Graphics.Drawables.TransitionDrawable transitionDrawable = new Android.Graphics.Drawables.TransitionDrawable(layers);
							PreviewImage.SetImageDrawable(transitionDrawable);
							transitionDrawable.StartTransition(500);
						}
						else
						{
							PreviewImage.SetImageBitmap(itemData.PreviewImageBitmap);
						}
					}, null);

					PreviewDownloadCancellationSource = null;
				}
				else
				{
					//Stale data, recycle it
					itemData.PreviewImageBitmap = null;
				}
			}
			else if (CurrentToken == PreviewDownloadToken)
			{
				// A failed download shows the default image in place of the loading image.
				Application.SynchronizationContext.Post(_ => PreviewImage.SetImageBitmap(Global.DefaultPreviewImage), null);
			}
		}




		/// <summary>
		/// Adapts a C# Action to Android's click listener interface. It derives from
		/// Java.Lang.Object so it can be passed to SetOnClickListener.
		/// </summary>
		public class CardClickListener : Java.Lang.Object, View.IOnClickListener
		{
			public void OnClick(View v)
			{
				HandleOnClick();
			}
			public Action HandleOnClick { get; set; }
		}
	}
}
