using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Views;

namespace Telmezo.Droid
{
	/// <summary>
	/// Shows one article and pages between articles. Started from the feeds list, the recent and
	/// saved screens and the widget.
	/// </summary>
	[Activity(Label = "Article", Icon = "@drawable/icon", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class ArticleActivity : AppCompatActivity
	{
		string token;
		Guid UserFeedID;
		bool IsSavedArticle, IsRecentArticle, FromWidget;
		bool LoadingNext, LoadingPrev;
		ViewPager Pager;
		ArticleFragmentPagerAdaptor Adaptor;
		IMenuItem SaveItem;

		protected override async void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			SetTheme(TelmezoTheme.Instance.GlobalToolbarTheme);
			SetContentView(Resource.Layout.activity_article);

			var tools = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(tools);
			string feedTitle = Intent.GetStringExtra("FeedTitle");
			SupportActionBar.Title = feedTitle;
			SupportActionBar.SetHomeButtonEnabled(true);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);

			// The widget sends an empty colour, which keeps the theme's toolbar colour.
			string feedColor = Intent.GetStringExtra("FeedColor");
			try { if (!string.IsNullOrEmpty(feedColor)) { tools.SetBackgroundColor(Color.ParseColor(feedColor)); } }
			catch { }

			// Saved and Recently Read send only FeedItemID; UserFeedID then stays empty.
			Guid feedItemID;
			Guid.TryParse(Intent.GetStringExtra("FeedItemID"), out feedItemID);
			Guid.TryParse(Intent.GetStringExtra("UserFeedID"), out UserFeedID);
			IsSavedArticle = Intent.GetBooleanExtra("IsSavedArticle", false);
			IsRecentArticle = Intent.GetBooleanExtra("IsRecentArticle", false);
			FromWidget = Intent.GetBooleanExtra("FromWidget", false);

			Pager = FindViewById<ViewPager>(Resource.Id.pager);
			Adaptor = new ArticleFragmentPagerAdaptor(SupportFragmentManager);
			Pager.Adapter = Adaptor;
			Pager.PageSelected += (sender, e) => ShowPage(e.Position);

			token = await Global.GetToken(true);
			if (token == null) return;

			var item = await LoadItem(feedItemID);
			SupportActionBar.Title = feedTitle ?? item.FeedTitle;
			// Load checks only NetworkError, so an unavailable network gets the page's error message.
			Adaptor.AddFragment(item.NetworkUnavailable ? new ArticleViewPagerFragment() : new ArticleViewPagerFragment(item, token));
			ShowPage(0);
		}

		/// <summary>
		/// Neighbours come from the same list as the opening article: saved, recently read or the
		/// user feed.
		/// </summary>
		Task<FeedItemView> LoadItem(Guid feedItemID)
		{
			if (IsSavedArticle) return Service.Instance.SavedFeedItem(token, feedItemID);
			if (IsRecentArticle) return Service.Instance.RecentlyReadFeedItem(token, feedItemID);
			return Service.Instance.UserFeedItem(token, UserFeedID, feedItemID);
		}

		ArticleViewPagerFragment CurrentPage()
		{
			return Adaptor?.GetItem(Pager.CurrentItem) as ArticleViewPagerFragment;
		}

		/// <summary>
		/// The page shown is marked read; on the first or last loaded page its neighbour is
		/// loaded and added, so the user can page on.
		/// </summary>
		async void ShowPage(int position)
		{
			var page = Adaptor.GetItem(position) as ArticleViewPagerFragment;
			if (page == null || !page.Loaded) return;
			UpdateSaveItem();
			MarkRead(page);

			if (position == Adaptor.Count - 1 && page.NextItemID != Guid.Empty && !LoadingNext)
			{
				LoadingNext = true;
				var next = await LoadItem(page.NextItemID);
				if (!next.NetworkError && !next.NetworkUnavailable) Adaptor.AddFragment(new ArticleViewPagerFragment(next, token));
				LoadingNext = false;
			}
			if (Adaptor.GetItem(0) == page && page.PrevItemID != Guid.Empty && !LoadingPrev)
			{
				LoadingPrev = true;
				var prev = await LoadItem(page.PrevItemID);
				// The pager keeps the shown page; its position moves up by one.
				if (!prev.NetworkError && !prev.NetworkUnavailable) Adaptor.AddPrevFragment(new ArticleViewPagerFragment(prev, token));
				LoadingPrev = false;
			}
		}

		/// <summary>
		/// The local read cache is written first, so the feeds screen fades the card even when the
		/// user leaves before the server answers.
		/// </summary>
		async void MarkRead(ArticleViewPagerFragment page)
		{
			if (page.IsRead || Global.CheckArticleReadCache(page.UserFeedID, page.FeedItemID)) return;
			page.IsRead = true;
			Global.SetArticleReadCache(page.UserFeedID, page.FeedItemID);
			await Service.Instance.MarkUserFeedItemRead(token, page.UserFeedID, page.FeedItemID);
		}

		bool IsSaved(ArticleViewPagerFragment page)
		{
			return page.IsSaved && !Global.CheckArticlesUnsavedCache(page.FeedItemID);
		}

		void UpdateSaveItem()
		{
			var page = CurrentPage();
			SaveItem?.SetTitle(page != null && IsSaved(page) ? "Unsave" : "Save");
		}

		async void ToggleSave()
		{
			var page = CurrentPage();
			if (page == null || !page.Loaded) return;
			if (IsSaved(page))
			{
				var result = await Service.Instance.RemoveSavedFeedItem(token, page.FeedItemID);
				if (!result.Success) return;
				page.IsSaved = false;
				Global.AddArticleUnsaved(page.FeedItemID);
			}
			else
			{
				var result = await Service.Instance.SaveFeedItem(token, page.FeedItemID);
				if (!result.Success) return;
				page.IsSaved = true;
				Global.RemoveArticleUnsaved(page.FeedItemID);
			}
			UpdateSaveItem();
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.ArticleMenu, menu);
			SaveItem = menu.FindItem(Resource.Id.action_savearticle);
			UpdateSaveItem();
			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == Android.Resource.Id.Home)
			{
				BackIntent();
				return true;
			}
			if (item.ItemId == Resource.Id.action_savearticle)
			{
				ToggleSave();
				return true;
			}
			return base.OnOptionsItemSelected(item);
		}

		public override void OnBackPressed()
		{
			BackIntent();
		}

		/// <summary>
		/// FeedsActivity reads "UserFeedID" from the result to fade or hide the cards read. Opened
		/// from the widget, there is no app screen below, so the Feeds screen is started.
		/// </summary>
		public void BackIntent()
		{
			SetResult(Result.Ok, new Intent().PutExtra("UserFeedID", UserFeedID.ToString()));
			if (FromWidget)
			{
				Intent mainIntent = new Intent(this, typeof(FeedsActivity));
				mainIntent.SetFlags(ActivityFlags.ClearTop);
				StartActivity(mainIntent);
			}
			Finish();
		}
	}
}
