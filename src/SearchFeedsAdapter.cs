/*
 * Shows feed search results in an Android list. SearchFeedsAdapter keeps a changeable list of
 * SearchFeedItem and, for each position, builds or reuses a card-wrapped row, fills in the title,
 * description and reader/article line, and starts loading the icon. Each icon is downloaded once
 * and kept in the item's Icon field, so a later bind reuses the bitmap. The IconItems map lets a
 * finished download check that its view still shows the same item. LoadRemainingIcons fetches
 * icons for all items in the background after a one-second pause.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using Android.App;
using Android.Graphics.Drawables;
using Android.Graphics;
using System.Threading.Tasks;
using Android.Support.V7.Widget;
using Android.Content;
using Android.Animation;
using Android.OS;
using Android.Views.Animations;
namespace Telmezo.Droid
{
	public class SearchFeedsAdapter : BaseAdapter<SearchFeedItem>
	{
		public List<SearchFeedItem> items;
		Activity context;
		// The item each icon view was last bound to, so a late download skips a recycled view.
		Dictionary<FadeImageView, SearchFeedItem> IconItems = new Dictionary<FadeImageView, SearchFeedItem>();

		public SearchFeedsAdapter(Activity context, List<SearchFeedItem> items) : base()
		{
			this.context = context;
			this.items = items;

		}

		/// <summary>
		/// Ids are list positions, so they shift whenever an earlier entry is removed.
		/// </summary>
		public override long GetItemId(int position)
		{
			return position;
		}

		public override SearchFeedItem this[int position]
		{
			get { return items[position]; }
		}

		public override int Count
		{
			get { return items.Count; }
		}

		/// <summary>
		/// Removes the first item with a matching ID and refreshes the list; if nothing matches,
		/// the list stays unchanged and the method returns false.
		/// </summary>
		public bool RemoveItem(Guid ID)
		{
			var index = items.FindIndex(S => S.ID == ID);
			if (index > -1)
			{
				items.RemoveAt(index);
				NotifyDataSetChanged();
				return true;
			}
			return false;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var item = items[position];

			View view = convertView; // re-use an existing view, if one is available
			if (view == null){ // otherwise create a new one
				view = context.LayoutInflater.Inflate(Resource.Layout.FeedSearchResult, parent, false);

				// A new row is wrapped in a CardView, so reused convertViews are already cards and
				// FindViewById reaches the inflated layout through the card.
				var ItemCardView = new CardView(context);

				ItemCardView.SetBackgroundResource(Android.Resource.Color.Transparent);
				ItemCardView.AddView(view);
				view = ItemCardView;
				try
				{
					// The ripple foreground is set only above API level 19, and any failure leaves
					// the card without one; NewDrawable gives each card its own drawable from the
					// theme ripple's shared state.
					if ((int)Build.VERSION.SdkInt > 19)
					{
						ItemCardView.Foreground = TelmezoTheme.Instance.Ripple.GetConstantState().NewDrawable();
					}
				}
				catch { }
			}

			var Title = view.FindViewById<TextView>(Resource.Id.FeedSearchResultTitle);
			var Description = view.FindViewById<TextView>(Resource.Id.FeedSearchResultDescription);
			var Reads = view.FindViewById<TextView>(Resource.Id.FeedSearchResultReads);

			var Icon = view.FindViewById<FadeImageView>(Resource.Id.FeedSearchResultIcon);

			//Reset Views
			Title.Visibility = ViewStates.Visible;
			Description.Visibility = ViewStates.Visible;
			Reads.Visibility = ViewStates.Visible;
			Icon.Visibility = ViewStates.Visible;

			Title.Text = item.Title;

			// Category rows show only a larger, padded title: the description and reads lines stay
			// hidden even when text is set for them below.
			if (item.Type == "category"){
				Title.SetPadding(0, Utilities.DpsToPixels(9d, context), 0, 0);
				Title.SetTextSize(Android.Util.ComplexUnitType.Dip, 30);

				Description.Visibility = ViewStates.Gone;
				Reads.Visibility = ViewStates.Gone;
			}

			if (!string.IsNullOrEmpty(item.Description))
			{
				Description.Text = item.Description;
			}else{
				Description.Visibility = ViewStates.Gone;
			}

			//Get the readers/AverageArticlesPerWeek string
			string ReadsString = "";
			// With 12 readers and 3 articles per week this gives "12 Readers | 3 Articles Per
			// Week"; with 0 readers it gives just "3 Articles Per Week"; when both are zero the
			// line is hidden.
			if (item.NumberOfReaders == 1){
				ReadsString = "1 Reader";
			}
			else if (item.NumberOfReaders > 1)
			{
				ReadsString = item.NumberOfReaders + " Readers";
			}
			if (item.AverageArticlesPerWeek > 0)
			{
				if (!string.IsNullOrEmpty(ReadsString))
				{
					ReadsString += " | ";
				}
				ReadsString += item.AverageArticlesPerWeek + " Articles Per Week";
			}
			if (!string.IsNullOrEmpty(ReadsString))
			{
				Reads.Text = ReadsString;
			}
			else
			{
				Reads.Visibility = ViewStates.Gone;
			}

			// Recorded before the load starts, so LoadImage can compare against it after its
			// await.
			IconItems[Icon] = item;
			if (!string.IsNullOrEmpty(item.FavIconLargeURL)){
				LoadImage(item, Icon);
			}else{
				Icon.SetImageResource(Resource.Mipmap.Icon);
			}

			return view;
		}
		public void Add(SearchFeedItem item)
		{
			items.Add(item);
			NotifyDataSetChanged();
		}

		/// <summary>
		/// Sleeps one second on a worker thread, then asks every item to download its icon;
		/// DownloadIcon skips items that already have an icon or a download started.
		/// </summary>
		public async void LoadRemainingIcons()
		{
			await Task.Run(() =>
			{
				System.Threading.Thread.Sleep(1000);
				foreach (var item in items)
				{
					item.DownloadIcon();
				}
			});
		}
		public async void LoadImage(SearchFeedItem item, FadeImageView ItemContainer)
		{

			// Clearing the bitmap first keeps a reused view from showing the previous item's icon
			// while the new one loads.
			ItemContainer.SetImageBitmap(null, false);
			if (item.Icon == null)
			{
				// Setting the flag makes a later DownloadIcon call skip this item.
				item.IconDownloading = true;
				item.Icon = await Utilities.GetImageBitmapFromUrlAndCache(item.FavIconLargeURL);
			}
			// A view rebound to another item while the download ran is left to that item.
			if (IconItems[ItemContainer] == item)
				ItemContainer.SetImageBitmap(item.Icon, false);
		}
	}

	public class SearchFeedItem{
		public Guid ID {get; set;}
		public string Title { get; set; }
		public string Description { get; set; }
		public string Url { get; set; }
		public int NumberOfReaders { get; set; }
		public string FavIconLargeURL { get; set; }
		public string Type { get; set;}
		public Bitmap Icon;
		public bool IconDownloading { get; set; }
		public int AverageArticlesPerWeek { get; set; }

		public async void DownloadIcon()
		{
			// Downloads at most once, whether the download is started here or by LoadImage.
			if (Icon == null && !IconDownloading)
			{
				IconDownloading = true;
				Icon = await Utilities.GetImageBitmapFromUrlAndCache(FavIconLargeURL);
			}
		}
	}
}
