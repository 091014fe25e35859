using System;
using System.Threading.Tasks;
using System.Net.Http;
using System.Linq;
using Android;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics;
using ModernHttpClient;
using Android.Support.V7.Widget;
using Android.Support.V7.App;
using Android.Content.PM;
using Android.Net;
using Android.Runtime;
using Android.Graphics.Drawables;
using System.Diagnostics;
using Android.Util;

namespace Telmezo.Droid
{
	/// <summary>
	/// Handles rotation itself, so the loaded list, page counter and scroll listener survive a
	/// screen turn instead of being rebuilt by a restart.
	/// </summary>
	[Activity (Label = "Saved Articles", Icon="@drawable/icon", ConfigurationChanges=ConfigChanges.Orientation | ConfigChanges.ScreenSize)]			
	public class SavedFeedItemsActivity : AppCompatActivity
	{
		RecentlyReadAdapter adapter;
		RecyclerView mRecyclerView;
		LinearLayoutManager mLayoutManager;
		TextView EmptyNotice;

		public string token { get; set; }

		bool loading { get; set; }
		int currentPage { get; set; } 

		protected override async void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			// Set the theme
			SetTheme (TelmezoTheme.Instance.GlobalNonToolbarTheme);

			// The token is awaited before any view exists; if it comes back null the activity
			// stays without content, and no list is set up.
			token = await Global.GetToken(true);

			// Pages are numbered from 1, and the number only moves forward after a fetch that
			// added rows.
			currentPage = 1;

			if (token == null) return;

			// Set our view from the layout resource
			SetContentView (Resource.Layout.RecentlyReadFeedItems);

			// Set the icon on the toolbar
			SupportActionBar.SetIcon(Android.Resource.Color.Transparent);

			// Add the home button on toolbar
			SupportActionBar.SetHomeButtonEnabled(true);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);

			mRecyclerView = FindViewById<RecyclerView> (Resource.Id.MyRecyclerView);

			EmptyNotice = FindViewById<TextView> (Resource.Id.EmptyNotice);
			EmptyNotice.Visibility = ViewStates.Gone;

			mLayoutManager = new LinearLayoutManager (this);
			mRecyclerView.SetLayoutManager (mLayoutManager);// Plug the layout manager into the RecyclerView.

			adapter = new RecentlyReadAdapter (this, token, "Saved"); // Setup an adapter to manage the RecyclerView contents.
			mRecyclerView.SetAdapter (adapter);// Plug the adapter into the RecyclerView.

			// Add a divider between each row item 
			try{
				if ((int) Build.VERSION.SdkInt > 19) {
					var dividerItemDecoration = new DividerItemDecoration (BaseContext, mLayoutManager.Orientation);
					dividerItemDecoration.SetDrawable(TelmezoTheme.Instance.Divider);
					mRecyclerView.AddItemDecoration (dividerItemDecoration);
				}
			} catch{}

			// The first page is loaded before the scroll listener is attached, so scrolling cannot
			// ask for page 1 twice.
			await PopulateItems();

			// With no saved articles the notice shows in place of the empty list.
			if (adapter.ItemCount == 0)
				EmptyNotice.Visibility = ViewStates.Visible;

			var onScrollListener = new RecyclerOnScrollListener (mLayoutManager);

			// This code will make the app automatically fetch more items when the user scrolls to the bottom.
			onScrollListener.LoadMoreEvent += async delegate {
				await PopulateItems ();			
			};

			// Clears any earlier listeners first, so only one LoadMoreEvent handler drives paging.
			mRecyclerView.ClearOnScrollListeners ();
			mRecyclerView.AddOnScrollListener(onScrollListener);
		}

		public async Task<bool> PopulateItems()
		{
			// Why are we using loading variable like this?
			// Without this, the refresher can be triggered several times.

			if (loading)
			{
				// A second call while a fetch is in flight is dropped, not queued; the caller gets
				// false.
				return false;
			}

			loading = true;

			var SavedItemsRequest = await Service.Instance.SavedFeedItems(token, currentPage);

			// New rows are appended after the current ones; e.g. 20 rows plus 10 fetched gives
			// NotifyItemRangeInserted(20, 10).
			int startRange = adapter.ItemCount;
			int TotalItemsAdded = 0;

			// Populate items
			if (SavedItemsRequest.FeedItems != null) {
				foreach (var item in SavedItemsRequest.FeedItems) {
					adapter.items.Add (new RecentlyReadItem () {
						ID = item.ID, // Can't context switch, so need to pass the ID here
						Title = item.Title,
						PreviewImageURL = item.PreviewImageURL,
						DatePublishedPretty = item.DatePublishedLocalPretty,
						SourceTitle = item.SourceTitle,
					});
					TotalItemsAdded += 1;
				}
			}

			// Runs even when nothing was added, which notifies an empty range at the end.
			adapter.NotifyItemRangeInserted (startRange, TotalItemsAdded);


			// If the service call throws, this line is never reached and loading stays true, which
			// blocks every later page.
			loading = false;

			// Update the current page #
			if (TotalItemsAdded > 0) {
				// An empty page leaves currentPage unchanged, so reaching the bottom asks for the
				// same page again.
				currentPage += 1;
			}

			return true;
		}

		public override void OnBackPressed ()
		{
			BackIntent ();
		}

		public void BackIntent ()
		{
			Intent mainIntent = new Intent (this,typeof(FeedsActivity));
			// ClearTop goes back to an existing FeedsActivity rather than stacking a new one, and
			// Finish drops this screen.
			mainIntent.SetFlags(ActivityFlags.ClearTop);
			StartActivity (mainIntent);
			Finish ();
		}


		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			switch (item.ItemId) {
			case Android.Resource.Id.Home:

				// Back to FeedsActivity
				BackIntent ();
				return true;

			default:
				return base.OnOptionsItemSelected (item);
			}
		}
	}
}
