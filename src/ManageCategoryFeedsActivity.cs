/*
 * Lists the user's categories as tabs, each page a feed-ordering fragment for one category, and
 * opens the tab matching an optional UserCategoryID extra. After fetching the token and the
 * category list, it builds one page per category. When the list is empty it builds a single
 * Uncategorized page with a null category. A null response or network error shows a toast and
 * stops setup before the adapter is attached. The toolbar opens category management, or the
 * add-feed screen, which receives the current tab's category and carries it back on return.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.Design.Widget;
using Android.Views;
using System;
using System.Net.Http;
using Android.Util;
using Android.Widget;
using System.Drawing;
using Android.Support.V4.App;

namespace Telmezo.Droid
{
	[Activity(Label = "Manage Feeds", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, Icon = null)]
	public class ManageCategoryFeedsActivity : AppCompatActivity
	{
		public string token { get; set; }
		public GenericFragmentPagerAdaptor Adapter { get; set; }
		FeedsViewPager Pager { get; set; }
		TabLayout Tabs { get; set; }

		/// <summary>
		/// Parsed from the intent extra; it is used only to choose the starting tab.
		/// </summary>
		Guid? UserCategoryID = null;

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			this.MenuInflater.Inflate(Resource.Menu.manage_category_feeds_menu, menu);
			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == global::Android.Resource.Id.Home)
			{
				BackRefresh();
				return true;
			}
			else if (item.ItemId == Resource.Id.action_manage_categories) {
				// Category management is opened without finishing this screen; its back action
				// returns here through ClearTop.
				StartActivity(new Intent(this, typeof(ManageCategoriesActivity)));
			}
			else if (item.ItemId == Resource.Id.action_add_feed)
			{
				AddFeed();
			}
			return base.OnOptionsItemSelected(item);
		}
		public void AddFeed()
		{
			Intent AddFeedsAct = new Intent(this, typeof(AddFeedsActivity));
			try
			{
				// Before OnCreate gets past its awaits, Adapter can still be null, and the add
				// screen then opens with no category.
				if (Pager != null && Adapter != null)
				{
					// If the lookup or cast throws, for example when no pages were added, the
					// catch sends the intent without a category.
					var CurrentFrag = (FeedsOrderFragment)Adapter.GetItem(Pager.CurrentItem);
					if (CurrentFrag.UserCategoryID.HasValue)
						AddFeedsAct.PutExtra("UserCategoryID", CurrentFrag.UserCategoryID.Value.ToString());
				}
			}
			catch { }
			StartActivity(AddFeedsAct);
		}
		public override void OnBackPressed()
		{
			BackRefresh();
		}
		public void BackRefresh()
		{
			// Back always lands on the feeds screen, clearing activities stacked above it.
			Intent ReturnToFeedsIntent = new Intent(this, typeof(FeedsActivity));
			ReturnToFeedsIntent.SetFlags(ActivityFlags.ClearTop);
			StartActivity(ReturnToFeedsIntent);
			Finish();
		}
		protected override async void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetTheme(TelmezoTheme.Instance.GlobalNonToolbarTheme);
			if (Intent.GetStringExtra("UserCategoryID") != null)
			{
				try
				{
					UserCategoryID = Guid.Parse(Intent.GetStringExtra("UserCategoryID"));
				}
				catch { }
			}
			Log.Debug("Telmezo", "Creating");
			// OnCreate is async void, so the layout is set only after the token arrives.
			token = await Global.GetToken(true);
			SetContentView(Resource.Layout.manage_category_feeds);
			Tabs = FindViewById<TabLayout>(Resource.Id.ManageCategoryFeedsTab);
			Pager = FindViewById<FeedsViewPager>(Resource.Id.ManageCategoryFeedsPager);
			// The tab strip stays hidden unless at least one category exists, so the Uncategorized
			// case shows no tabs.
			Tabs.Visibility = ViewStates.Gone;
			Tabs.TabMode = TabLayout.ModeScrollable;
			Tabs.TabGravity = TabLayout.GravityFill;
			SupportActionBar.SetIcon(global::Android.Resource.Color.Transparent);
			SupportActionBar.SetHomeButtonEnabled(true);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			Adapter = new GenericFragmentPagerAdaptor(SupportFragmentManager);
			// Create your application here
			UserCategoryCollectionView CategoryRequest = await Service.Instance.UserCategories(token);
			if (CategoryRequest == null || CategoryRequest.NetworkError)
			{
				Toast toast = Toast.MakeText(Application.Context, Resource.String.NetworkError, ToastLength.Long);
				toast.View.SetBackgroundResource(Resource.Color.toast);
				toast.Show();
				return;
			}
			// tabindex counts pages as they are added. tabindextoset remembers the page whose
			// category ID equals the requested one, and defaults to 0.
			int tabindex = 0;
			int tabindextoset = 0;
			if (CategoryRequest.UserCategories.Count > 0)
			{
				foreach (var category in CategoryRequest.UserCategories)
				{
					FeedsOrderFragment FeedsOrderFrag = new FeedsOrderFragment(token, category.ID);
					Adapter.AddFragment("FeedsOrderFrag"+tabindex.ToString(), category.Title, FeedsOrderFrag);
					// Example: with categories A, B and C and the extra naming B, tabindextoset
					// becomes 1 and the pager opens on B. An absent or unmatched ID keeps the
					// first tab.
					if (UserCategoryID.HasValue && category.ID.HasValue && UserCategoryID == category.ID)
					{
						tabindextoset = tabindex;
					}
					tabindex++;
				}
				Tabs.Visibility = ViewStates.Visible;
			}
			else
			{
				FeedsOrderFragment FeedsOrderFrag = new FeedsOrderFragment(token, null);
				Adapter.AddFragment("CategoryFeedsFragUncategorized","Uncategorized", FeedsOrderFrag);
			}
			// A limit of 10 keeps up to ten pages on each side of the current one alive, so moving
			// between category tabs seldom rebuilds them.
			Pager.OffscreenPageLimit = 10;
			Pager.Adapter = Adapter;
			Tabs.SetupWithViewPager(Pager);
			// The tab is set without animation, after the adapter is attached; for the
			// Uncategorized page tabindextoset is 0.
			Pager.SetCurrentItem(tabindextoset, false);
		}
	}
}
