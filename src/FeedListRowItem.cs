/*
 * Keeps one feed row's state and loads its articles page by page into the row's cards adapter.
 * PopulateFeedItems fetches CurrentPage, appends the results as cards and advances the page.
 * Populating blocks overlapping loads, and EndOfFeed stops loading after an empty later page.
 * Refresh empties the strip and starts again at page 1. HolderView and adapter must be set before
 * loading, since loading shows and hides the holder's progress bar and processing button.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Support.V7.Widget;
using Android.App;
using Android.Graphics;
using Android.Widget;
using Android.Animation;
using Android.Views;

namespace Telmezo.Droid
{
	public class FeedListRowItem
	{
		public long InternalID {get;set;} //for diffutil
		public string token {get;set;}
		public Guid ID {get; set;}
		public string Title {get; set;}
		public string FeedColor {get; set;}
		public int FeedCount {get; set;}
		public string FeedTitle {get; set;}
		public bool Loaded { get; set; }
		public FeedListItemHolder HolderView { get; set; }
		public FeedsListCardsAdapter adapter { get; set; }
		public Android.OS.IParcelable ScrollState { get; set; }


		public int CurrentPage { get; set; }
		public bool Populating { get; set; }
		public bool EndOfFeed { get; set; } //item count didn't come back from request

		public void Refresh()
		{
			adapter.items.Clear();
			adapter.NotifyDataSetChanged();
			CurrentPage = 1;
			EndOfFeed = false;
			PopulateFeedItems();

		}

		public async void PopulateFeedItems()
		{
			// Scroll events fire repeatedly near the end of the strip; this guard drops them while
			// a page is in flight.
			if (Populating) { return; }

			if (EndOfFeed)
			{
				Android.Util.Log.Debug("Telmezo", "End Of Feed");
				return;
			}

			HolderView.ProcessingButton.Visibility = ViewStates.Gone;

			var LoadCancellation = new CancellationTokenSource();
			// Not awaited: it runs alongside the request and shows the bar only if loading is
			// still going after 600 ms.
			ShowProgressWhenDelayed(LoadCancellation.Token);

			//We're populating
			Populating = true;
			Android.Util.Log.Debug("Telmezo", "Populating page " + CurrentPage);

			int RequestedPage = CurrentPage;
			var FeedArticles = await Service.Instance.UserFeedItems(token, ID, RequestedPage);
			int CurrentAdapterIndex = adapter.ItemCount;
			int TotalItemsAdded = 0;

			LoadCancellation.Cancel();

			// A refresh while this page was loading emptied the strip and had its own reload
			// skipped: this page is dropped and the reload from page 1 runs now.
			if (CurrentPage != RequestedPage) { Populating = false; PopulateFeedItems(); return; }

			// On a network error nothing is added and CurrentPage stays the same, so the next
			// scroll retries that page.
			if (FeedArticles.NetworkError == false && FeedArticles.NetworkUnavailable == false)
			{
				//Got at least one
				if (FeedArticles.FeedItems != null && FeedArticles.FeedItems.Count > 0)
				{
					foreach (FeedItemViewForUserFeedItemsView item in FeedArticles.FeedItems)
					{
						var result = new FeedListCardItem()
						{
							ID = item.ID,
							UserFeedID = this.ID,
							FeedTitle = this.FeedTitle,
							FeedColor = this.FeedColor,
							Title = item.Title,
							DatePublishedPretty = item.DatePublishedLocalPretty,
							PreviewImageURL = item.PreviewImageURL,
							FeedCount = this.FeedCount,
							SourceTitle = item.FeedTitle,
							IsRead = item.IsRead
						};

						adapter.items.Add(result);
						TotalItemsAdded++;
					}

					// For example, with 20 cards already present and 10 returned, this reports
					// positions 20 to 29 as inserted and moves on to the next page.
					adapter.NotifyItemRangeInserted(CurrentAdapterIndex, TotalItemsAdded);
					CurrentPage++;
				}
				else if (CurrentPage > 1)
				{
					// An empty first page is not treated as the end; the processing button below
					// is shown instead.
					EndOfFeed = true;
				}

			}


			HolderView.LoadingBar.Visibility = ViewStates.Gone;


			if (adapter.items.Count == 0)
			{
				HolderView.ProcessingButton.Visibility = ViewStates.Visible;
			}
			Populating = false;
		}

		private async void ShowProgressWhenDelayed(CancellationToken cancellationToken)
		{
			try
			{
				await Task.Delay(600);
				// If the load finished within 600 ms, the token is cancelled and the throw is
				// caught, so the bar never appears.
				cancellationToken.ThrowIfCancellationRequested();
				HolderView.LoadingBar.Visibility = ViewStates.Visible;
			}
			catch { }
		}


	}
}
