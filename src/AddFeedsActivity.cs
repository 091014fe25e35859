/*
 * Hosts two tabbed pages for finding feeds: a popular list and a search. Both pages get the auth
 * token and an optional user category read from the launching intent. Back and the toolbar's up
 * arrow both go through BackRefresh. It returns to the feeds screen or to the category feed
 * manager, depending on the FromActivity extra, and passes the category back when one was given.
 * The selected tab index is saved to the state bundle and restored once the pages exist.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.OS;
using Android.Graphics;
using Android.Support.V4.Content.Res;
using Android.Widget;
using Android.Views;
using Android.Support.Design.Widget;
using System;
using System.Net.Http;
using Android.Util;
using Android.Views.InputMethods;

namespace Telmezo.Droid
{
	[Activity(Label = "Add Feeds", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, Icon = null)]
	public class AddFeedsActivity : AppCompatActivity
	{
		private string token;
		/// <summary>
		/// Null when the intent carried no category or one that fails to parse. It is passed to
		/// both pages and back to the screen returned to.
		/// </summary>
		private Guid? UserCategoryID = null; 
		/// <summary>
		/// True only when the FromActivity extra equals "Feeds"; it picks the destination in
		/// BackRefresh.
		/// </summary>
		private Boolean GoBackToFeeds;
		ViewPager Pager { get; set; }
		public GenericFragmentPagerAdaptor Adapter { get; set; }
		TabLayout Tabs { get; set; }

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// The home id is the up arrow enabled on the action bar in OnCreate.
			if (item.ItemId == Android.Resource.Id.Home)
			{
				BackRefresh();
				return true;
			}
			return base.OnOptionsItemSelected(item);
		}
		public override void OnBackPressed()
		{
			BackRefresh();
		}
		public void BackRefresh()
		{
			Intent ReturnToOriginatorIntent = null;
			if (GoBackToFeeds)
			{
				ReturnToOriginatorIntent = new Intent(this, typeof(FeedsActivity));
			}
			else
			{
				ReturnToOriginatorIntent = new Intent(this,typeof(ManageCategoryFeedsActivity));
			}
			// ClearTop brings the destination forward by removing activities above it in the task,
			// and Finish then closes this one too.
			ReturnToOriginatorIntent.SetFlags(ActivityFlags.ClearTop);
			if (UserCategoryID.HasValue)
				ReturnToOriginatorIntent.PutExtra("UserCategoryID", UserCategoryID.Value.ToString());
			StartActivity(ReturnToOriginatorIntent);
			Finish();
		}
		/// <summary>
		/// -1 means no saved page, so the pager only moves when a saved state bundle supplied an
		/// index.
		/// </summary>
		int CurrentPage = -1;
		protected override async void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetTheme(TelmezoTheme.Instance.GlobalNonToolbarTheme);
			if (Intent.GetStringExtra("UserCategoryID") != null)
			{
				try
				{
					// A malformed GUID is swallowed by the empty catch, leaving UserCategoryID
					// null.
					UserCategoryID = Guid.Parse(Intent.GetStringExtra("UserCategoryID"));
				}
				catch {}
			}
			else
			{
				UserCategoryID = null;
			}
			GoBackToFeeds = false;
			if (Intent.GetStringExtra("FromActivity") != null)
			{
				if (Intent.GetStringExtra("FromActivity") == "Feeds")
				{
					GoBackToFeeds = true;
				}
			}
			// Set our view from the "main" layout resource
			SetContentView(Resource.Layout.add_feeds_view);
			Tabs = FindViewById<TabLayout>(Resource.Id.sliding_tabs);
			Pager = FindViewById<ViewPager>(Resource.Id.pager);
			// With only two pages, a limit of 2 keeps both alive when switching tabs.
			Pager.OffscreenPageLimit = 2;
			Adapter = new GenericFragmentPagerAdaptor(SupportFragmentManager);
			// OnCreate is async void, so everything below runs only after the token arrives, and
			// the tabs are filled then.
			token = await Global.GetToken(true);
			if (bundle != null)
			{
				CurrentPage = bundle.GetInt("CurrentPage");
			}
			SupportActionBar.SetIcon(global::Android.Resource.Color.Transparent);
			SupportActionBar.SetHomeButtonEnabled(true);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			// Tab order matters: Popular is position 0, which the PageSelected handler uses to
			// hide the keyboard.
			FeaturedFeedsFragment FeaturedFeedsFrag = new FeaturedFeedsFragment(token, UserCategoryID);
			Adapter.AddFragment("PopularFeedsFrag", "Popular", FeaturedFeedsFrag);
			SearchFeedsFragment SearchFeedsFrag = new SearchFeedsFragment(token, UserCategoryID);
			Adapter.AddFragment("SearchFeedsFrag", "Search", SearchFeedsFrag);
			Pager.Adapter = Adapter;
			Tabs.SetupWithViewPager(Pager);
			Pager.PageSelected += (object sender, ViewPager.PageSelectedEventArgs e) =>
				{
					try
					{
						// Moving to the Popular tab hides the keyboard that a search field may
						// have opened. Any exception here, such as no focused view, is absorbed by
						// the empty catch.
						InputMethodManager manager = (InputMethodManager)GetSystemService(Context.InputMethodService);
						if (e.Position == 0)
						{
							manager.HideSoftInputFromWindow(CurrentFocus.WindowToken, HideSoftInputFlags.None);
						}
                    }
					catch { }
				};

			if (CurrentPage > -1)
			{
				// Example: a recreated activity that saved 1 reopens on Search, without a page
				// animation.
				Pager.SetCurrentItem(CurrentPage, false);
			}
		}


		protected override void OnSaveInstanceState(Bundle outState)
		{
			base.OnSaveInstanceState(outState);
			//Save Current Page
			outState.PutInt("CurrentPage", Pager.CurrentItem);
		}
	}
}
