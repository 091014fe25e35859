/*
 * Shows one category's feeds as rows in a vertical RecyclerView and manages the progress, empty
 * and network-error states around it. OnCreateView inflates the layout and restores token, title,
 * tag and category from saved state. OnActivityCreated finds the views and wires the adapter and
 * click handlers, and OnStart marks the fragment ready so that BuildFeeds, called from outside,
 * can fetch the category's feeds and fill the adapter. Rows then fill in lazily: each pre-draw
 * pass runs LoadVisibleFeeds, which populates rows once they come on screen. Reset clears the rows
 * so BuildFeeds can run again, Refresh asks bound rows to refresh, and CheckReads fades or removes
 * read articles in one feed's row.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;

using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System.Collections.Generic;
using Java.Lang;

namespace Telmezo.Droid
{
	public class FeedsListFragment : Android.Support.V4.App.Fragment
	{
		private FeedsListAdapter adapter;
		private FeedsListRecyclerView mRecyclerView;
		private RecyclerView.LayoutManager mLayoutManager;
		private NestedScrollView MainProgressBarArea;
		private ProgressBar MainProgressBar;
		private TextView MainProgressNoFeeds;
		private TextView MainProgressNetworkError;
		private ImageButton MainProgressNoFeedsButton;
		private View FeedsView;
		public string token { get; set; }
		public Guid? UserCategoryID { get; set; }
		public string Title { get; set; }
		private SwipeRefreshLayout MainRefresh { get; set; }
		public string MyFragTag { get; set; }
		/// <summary>
		/// IsReady is set only in OnStart; until then BuildFeeds returns at once, so a call made
		/// before the fragment starts is dropped, not queued.
		/// </summary>
		private bool IsReady;
		/// <summary>
		/// FeedsBuilt stops a second build from adding duplicate rows until Reset clears it;
		/// FeedsBuilding stops a call that arrives while an earlier one is still awaiting the
		/// service from starting a parallel build.
		/// </summary>
		private bool FeedsBuilt;
        private bool FeedsBuilding;
        /// <summary>
        /// Lets LoadVisibleFeeds return at once if it is entered again while already running.
        /// </summary>
        private bool LoadingVisibleFeeds { get; set; }
        public FeedsListFragment()
		{
			FeedsBuilt = false;
            FeedsBuilding = false;
            IsReady = false;
		}

		public FeedsListFragment(Guid? UserCategoryID, string Token)
		{
			this.UserCategoryID = UserCategoryID;
			this.token = Token;
			FeedsBuilt = false;
            FeedsBuilding = false;
            IsReady = false;
		}
		public FeedsListFragment(Guid? UserCategoryID, string Token, string Title, string Tag)
		{
			this.UserCategoryID = UserCategoryID;
			this.token = Token;
			this.Title = Title;
			this.MyFragTag = Tag;
			FeedsBuilt = false;
            IsReady = false;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			Log.Debug("Telmezo", "Creating FeedsFragment View");
			// Saved values replace any that a constructor set; the keys read here must match those
			// written in OnSaveInstanceState.
			if (savedInstanceState != null)
			{
				token = savedInstanceState.GetString("Token");
				Title = savedInstanceState.GetString("TitleVal");
				MyFragTag = savedInstanceState.GetString("MyFragTagVal");
				Guid RestoredUserCategoryID;
				// If the saved text does not parse as a Guid, UserCategoryID is left as it was.
				var result = Guid.TryParse(savedInstanceState.GetString("UserCategoryID"), out RestoredUserCategoryID);
				if (result)
					UserCategoryID = RestoredUserCategoryID;
				Log.Debug("Telmezo", "Restored " + Title);
			}

			// The view is kept in FeedsView because OnActivityCreated looks up every child view
			// from it, and Reset treats a null FeedsView as a page whose views were never created.
			FeedsView = inflater.Inflate(Resource.Layout.atomic_feed_list, container, false);
			return this.FeedsView;
		}

		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);

			MainProgressBar = FeedsView.FindViewById<ProgressBar>(Resource.Id.main_progress_bar);
			MainRefresh = FeedsView.FindViewById<SwipeRefreshLayout>(Resource.Id.main_swipe_refresh_area);
			MainProgressNoFeeds = FeedsView.FindViewById<TextView>(Resource.Id.main_progress_no_feeds);
			MainProgressNoFeedsButton = FeedsView.FindViewById<ImageButton>(Resource.Id.main_progress_no_feeds_button);
			mRecyclerView = FeedsView.FindViewById<FeedsListRecyclerView>(Resource.Id.main_feed_list_recyclerview);
			MainProgressBarArea = FeedsView.FindViewById<NestedScrollView>(Resource.Id.main_progress_area);
            MainProgressNetworkError = FeedsView.FindViewById<TextView>(Resource.Id.main_progress_network_error);
			MainRefresh.SetBackgroundColor(TelmezoTheme.Instance.FeedsBackground);
            MainProgressNetworkError.SetTextColor(TelmezoTheme.Instance.DefaultText);

			// Only the progress bar is left showing at first; BuildFeeds later decides whether the
			// list, the empty message or the error message replaces it.
			MainProgressNoFeeds.Visibility = ViewStates.Gone;
			MainProgressNoFeedsButton.Visibility = ViewStates.Gone;
            MainProgressNetworkError.Visibility = ViewStates.Gone;

            mLayoutManager = new LinearLayoutManager(Activity); 
            mRecyclerView.SetLayoutManager(mLayoutManager);
			// The adapter takes the token held at this point; rows built later carry the token
			// that BuildFeeds fetches.
			adapter = new FeedsListAdapter(this.Activity, this.token);
            adapter.HasStableIds = true;
            mRecyclerView.SetAdapter(adapter);
            mRecyclerView.HasFixedSize = true;
            // Keeps up to 30 rows that scroll off screen ready to reattach without rebinding.
            mRecyclerView.SetItemViewCacheSize(30);
            mRecyclerView.DrawingCacheEnabled = true;
            mRecyclerView.DrawingCacheQuality = DrawingCacheQuality.High;

            if (Global.GetPullToRefresh())
            {
                MainRefresh.SetProgressBackgroundColor(Resource.Color.colorAccent);
                MainRefresh.SetColorScheme(Resource.Color.colorPrimary);
                // Refreshing is cleared only after Refresh completes, including its short delay,
                // so the spinner stays up at least that long.
                MainRefresh.Refresh += async delegate
                {
                    await Refresh();
                    MainRefresh.Refreshing = false;
                };
            }
            else
            {
                MainRefresh.Enabled = false;
            }

			MainProgressNoFeedsButton.Click += delegate
			{
				AddFeeds();
			};

			MainProgressNoFeeds.Click += delegate
			{
				AddFeeds();
			};

			// Reset clears FeedsBuilt, which lets the following BuildFeeds fetch again instead of
			// returning at once.
			MainProgressNetworkError.Click += delegate
			{
                Reset();
                BuildFeeds();
            };

            // PreDraw runs before each frame the list draws, so rows are checked for visibility
            // after every scroll or layout change.
            mRecyclerView.ViewTreeObserver.PreDraw += (sender, args) => LoadVisibleFeeds();
        }

		public void AddFeeds()
        {
            Intent AddFeedsAct = new Intent(Activity, typeof(AddFeedsActivity));
            AddFeedsAct.AddFlags(ActivityFlags.NewTask);
            // Without a category, the add screen gets no UserCategoryID extra.
            if (UserCategoryID.HasValue)
            {
                AddFeedsAct.PutExtra("UserCategoryID", UserCategoryID.Value.ToString());
            }
            AddFeedsAct.PutExtra("FromActivity", "Feeds");
            this.StartActivity(AddFeedsAct);
        }

		public override void OnStart()
		{
			base.OnStart();
			IsReady = true;
			Log.Debug("Telmezo", MyFragTag + " Fragment Started");
		}

		public async void BuildFeeds()
		{
			if (!IsReady)
			{
				Log.Debug("Telmezo", MyFragTag + " Fragment is not ready");
				return;
			}

			if (FeedsBuilding)
			{
				Log.Debug("Telmezo", "Feeds are already building");
				return;
			}

			if (FeedsBuilt)
			{
				Log.Debug("Telmezo", "User feeds already built for fragment!");
				return;
			}

			Log.Debug("Telmezo", "Building User Feeds for Fragment");
			FeedsBuilding = true;
			// If no token comes back, FeedsBuilt stays false, so a later call tries the whole
			// build again.
			var BuildToken = await Global.GetToken(false);
			if (!string.IsNullOrEmpty(BuildToken))
			{
				UserFeedCollectionView CategoryFeeds = await Service.Instance.UserFeeds(BuildToken, this.UserCategoryID);
				// A failed fetch still marks the feeds built below, so only a reset (tapping the
				// error text) fetches again.
				if (CategoryFeeds == null || CategoryFeeds.NetworkError || CategoryFeeds.NetworkUnavailable)
				{
                    MainProgressNetworkError.Visibility = ViewStates.Visible;
                    MainProgressBar.Visibility = ViewStates.Gone;
				}
				else
				{
					if (CategoryFeeds.UserFeeds != null && CategoryFeeds.UserFeeds.Count > 0)
					{
						// Rows get sequential internal IDs in the service's order, starting at 1;
						// three feeds become 1, 2 and 3.
						int NextInternalID = 1;
						try
						{
							foreach (var UserFeed in CategoryFeeds.UserFeeds)
							{
								var feed = new FeedListRowItem()
								{
									InternalID = NextInternalID,
									ID = UserFeed.ID,
									Title = UserFeed.Title,
									FeedColor = UserFeed.Color,
									FeedCount = UserFeed.Feeds.Count,
									FeedTitle = UserFeed.Title,
									token = BuildToken,
                                    CurrentPage = 1
								};
								adapter.items.Add(feed);
								NextInternalID++;
								Log.Debug("Telmezo", "Adding " + UserFeed.Title);
							}
							adapter.NotifyDataSetChanged();
							MainProgressBar.Visibility = ViewStates.Gone;
							MainProgressBarArea.Visibility = ViewStates.Gone;

						} catch(System.Exception ex)
						{
							Dictionary<string, string> crashInformation = new Dictionary<string, string>();
							crashInformation.Add("Filename", "FeedsListFragment.cs");
							crashInformation.Add("Where", "Build Feeds");
							crashInformation.Add("Issue", "Loop or adapter issue.");
							Crashes.TrackError(ex, crashInformation);
							// The rows built before the failing one are shown, and the progress bar
							// goes, as after a whole build.
							adapter.NotifyDataSetChanged();
							MainProgressBar.Visibility = ViewStates.Gone;
							MainProgressBarArea.Visibility = ViewStates.Gone;
						}
					}
					else
					{
						Log.Debug("Telmezo", "NO FEEDS");
						MainProgressNoFeeds.Visibility = ViewStates.Visible;
						MainProgressNoFeedsButton.Visibility = ViewStates.Visible;
						MainProgressBarArea.Visibility = ViewStates.Visible;
						MainProgressBar.Visibility = ViewStates.Gone;
					}
				}
				// Set after a successful, empty or failed fetch alike, but not when the token was
				// empty.
				this.FeedsBuilt = true;
			}
			// Cleared on each path that returns normally after the guards, which frees the next
			// call to build.
			this.FeedsBuilding = false;
		}

		public override void OnSaveInstanceState(Bundle outState)
		{
			Log.Debug("Telmezo", "Saving FeedsFragment State");
			outState.PutString("Token", this.token);
			outState.PutString("UserCategoryID", this.UserCategoryID.ToString());
			outState.PutString("TitleVal", this.Title);
			outState.PutString("MyFragTagVal", this.MyFragTag);
			base.OnSaveInstanceState(outState);
		}

		public override void OnDestroy()
		{
			Log.Debug("Telmezo", "Destroying fragment");
			base.OnDestroy();
		}

        public void LoadVisibleFeeds()
        {
            // A nested pre-draw that fires while rows are being populated returns here without
            // work.
            if(LoadingVisibleFeeds)
            {
                return;
            }

            LoadingVisibleFeeds = true;
            var ScreenBounds = new Rect();
            mRecyclerView.GetHitRect(ScreenBounds);
            // Each row is populated at most once, because Loaded is set right after
            // PopulateFeedItems; rows without a bound view are skipped until they are bound.
            foreach(var item in adapter.items)
            {
                if(!item.Loaded && item.HolderView != null)
                {
                    // GetLocalVisibleRect returns true when any part of the row's inner list is on
                    // screen.
                    if (item.HolderView.mRecyclerView.GetLocalVisibleRect(ScreenBounds))
                    {
                        item.PopulateFeedItems();
                        item.Loaded = true;
                    }
                }
            }
            LoadingVisibleFeeds = false;

        }

		public bool Reset()
		{
			// A page the pager never created has no views to reset; it is built when its tab is chosen.
			if (FeedsView == null) return false;
			// Puts the page back in its first loading state and clears FeedsBuilt, so the next
			// BuildFeeds fetches anew.
			MainProgressBar.Visibility = ViewStates.Visible;
			MainProgressBarArea.Visibility = ViewStates.Visible;
			MainProgressNoFeeds.Visibility = ViewStates.Gone;
			MainProgressNoFeedsButton.Visibility = ViewStates.Gone;
            MainProgressNetworkError.Visibility = ViewStates.Gone;
            FeedsBuilt = false;
			// Views are removed from both the layout manager and the list before the items are
			// cleared and the adapter is notified.
			this.mLayoutManager.RemoveAllViews();
			this.mRecyclerView.RemoveAllViews();
			this.adapter.items.Clear();
			this.adapter.NotifyDataSetChanged();
			System.GC.Collect();
			return true;
		}

        public async Task Refresh()
        {
            // Rows without a bound view are passed over.
            if(adapter != null && adapter.items != null)
            {
                foreach (var feed in adapter.items)
                {
                    if (feed != null && feed.HolderView != null)
                    {
                        feed.Refresh();
                    }
                }
            }
            System.GC.Collect();
            // The delay keeps the pull-to-refresh spinner showing briefly after the row refreshes
            // are started.
            await Task.Delay(300);
        }

        /// <summary>
        /// Looks only at loaded rows whose ID matches UserFeedID. Each article found in the read
        /// cache either has its card faded (to 0.3 alpha over 600 ms, then flattened) or, when the
        /// profile hides read articles, is removed. Any exception is reported and swallowed, and
        /// the result is always true.
        /// </summary>
        public async Task<bool> CheckReads(Guid UserFeedID)
        {
            try
            {
                var profile = await Global.GetUserProfile();
                var HideReadArticles = profile.HideReadArticles;
                
                foreach (var feed in this.adapter.items)
                {
                    if (!feed.Loaded || feed.adapter == null || feed.adapter.items == null || feed.adapter.items.Count <= 0 || feed.ID != UserFeedID)
                    {
                        continue;
                    }
                    int CurrentPosition = 0;
                    List<int> RemoveFromPositions = new List<int>();

                    foreach (var feeditem in feed.adapter.items)
                    {
                        if (Global.CheckArticleReadCache(feed.ID, feeditem.ID))
                        {
                            if (HideReadArticles)
                            {
                                // Inserting at the front gives positions in descending order, so
                                // the removals below run from the end and don't shift indices
                                // still waiting: reads at 1 and 3 give [3, 1], and 3 is removed
                                // before 1.
                                RemoveFromPositions.Insert(0, CurrentPosition);
                            }
                            else
                            {
                                if (feeditem.HolderView != null)
                                {
                                    // Only articles with a bound card are faded; the others are
                                    // left as they are here.
                                    feeditem.HolderView.CardContainer.Animate().SetDuration(600).Alpha(0.3f).WithEndAction(new Runnable( () =>
                                    {
                                        feeditem.HolderView.CardContainer.CardElevation = 0.0f;
                                    }));
                                }
                            }
                        }

                        CurrentPosition++;
                    }

                    foreach (var position in RemoveFromPositions)
                    {
                        feed.adapter.items.RemoveAt(position);
                        feed.adapter.NotifyItemRemoved(position);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Dictionary<string, string> crashInformation = new Dictionary<string, string>();
                crashInformation.Add("Filename", "FeedsListFragment.cs");
                crashInformation.Add("Where", "CheckReads");
                crashInformation.Add("Issue", "Issue trying to check read articles (fading or hiding).");
                Crashes.TrackError(ex, crashInformation);
            }
            return true;
        }
    }
}
