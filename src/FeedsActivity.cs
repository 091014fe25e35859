/*
 * Runs the main feed screen: a toolbar, a scrollable tab strip and a pager holding one category
 * fragment per user category. On start it checks for a token. It then either re-attaches the
 * fragments the fragment manager recreated after a restore, or fetches the user's categories and
 * adds one fragment for each, moving to the tab whose ID matches the UserCategoryID intent extra.
 * Feeds load lazily: the visible page is built on start and any other page when the pager reports
 * it selected. FeedsBuilt and FeedsBuildOnce survive in the saved instance state so a restore
 * skips the category fetch. Returning from an article asks the current fragment to recheck reads
 * and skips the next refresh on resume.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;

using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Text.Format;
using Android.Text.Method;
using Android.Text.Style;
using Android.Views.InputMethods;

using Android.Graphics;
using Android.Database;
using Android.Graphics.Drawables;
using Android.Content.Res;
using Java.Util;
using Android.Graphics.Pdf;
using Android.Print;
using System.Data;
using Fragment = Android.Support.V4.App.Fragment;

namespace Telmezo.Droid
{
    /// <summary>
    /// Handling orientation and screen-size changes itself keeps this instance alive across
    /// rotation, so the saved-state path in OnCreate runs only when the activity is truly
    /// recreated.
    /// </summary>
    [Activity(Label = "Telmezo", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class FeedsActivity : AppCompatActivity
    {
        private FeedsViewPager Pager { get; set; }
        private TabLayout Tabs { get; set; }
        private bool CameFromArticle { get; set; }
        /// <summary>
        /// Null means no tab was requested and the pager stays on the first page.
        /// </summary>
        private Guid? UserCategoryID = null;
        /// <summary>
        /// Stays false until BuildCategories completes, so OnResume does no refresh before the
        /// categories exist.
        /// </summary>
        private bool FeedsBuildOnce { get; set; }
        private bool FromSavedState { get; set; }
        private bool PageSelectedSet { get; set; }
        public string token { get; set; }
        /// <summary>
        /// Once true, BuildCategories returns early, so repeated OnStart calls on the same instance
        /// fetch categories only once.
        /// </summary>
        public bool FeedsBuilt { get; set; }
        public CategoriesAdaptor FragmentAdapter { get; set; }
        public Android.Support.V7.Widget.Toolbar Tools { get; set; }
       
        public override bool OnCreateOptionsMenu(IMenu menu) { MenuInflater.Inflate(Telmezo.Droid.Resource.Menu.FeedsMenu, menu); return base.OnCreateOptionsMenu(menu); }
        
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The refresh item rebuilds in place; the other items open separate activities, and
            // every item still falls through to the base call.
            if (item.ItemId == Resource.Id.action_refreshfeeds) { RebuildFeeds(); }
            else if (item.ItemId == Resource.Id.action_settings) { StartActivity(new Intent(this, typeof(SettingsActivity))); }
            else if (item.ItemId == Resource.Id.action_managecategories) { StartActivity(new Intent(this, typeof(ManageCategoryFeedsActivity))); }
            else if (item.ItemId == Resource.Id.action_saved) { StartActivity(new Intent(this, typeof(SavedFeedItemsActivity))); }
            else if (item.ItemId == Resource.Id.action_recentlyread) { StartActivity(new Intent(this, typeof(RecentlyReadFeedItemsActivity))); }
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The theme is applied before SetContentView so the inflated layout uses it.
            SetTheme(TelmezoTheme.Instance.GlobalToolbarTheme);
            Android.Util.Log.Debug("Telmezo", "Creating Feeds Activity");
            SetContentView(Resource.Layout.activity_feeds_list);

            Tools = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            Tabs = FindViewById<TabLayout>(Resource.Id.tabs);
            Pager = FindViewById<FeedsViewPager>(Resource.Id.pager);

            Tabs.TabMode = TabLayout.ModeScrollable;
            Tabs.TabGravity = TabLayout.GravityFill;

            // A malformed extra makes Guid.Parse throw; the empty catch leaves UserCategoryID
            // null, so the first tab is shown.
            try { if (Intent.GetStringExtra("UserCategoryID") != null) { UserCategoryID = Guid.Parse(Intent.GetStringExtra("UserCategoryID")); } }
            catch { }

            SetSupportActionBar(Tools);
            SupportActionBar.Title = null;

            // The pager keeps this many pages on each side of the current one attached.
            Pager.OffscreenPageLimit = 10; // must be greater than # of tabs
            // Called with false; tab taps reach the pager through TabSelectedListener, set below.
            Pager.SetSwipePagingEnabled(false);

            // The cast requires the toolbar's parent in the layout to be an AppBarLayout; any
            // other parent throws here.
            var toolsParams = (AppBarLayout.LayoutParams)Tools.LayoutParameters;

            // Scroll with EnterAlways makes the toolbar scroll away with the content and come back
            // on any upward scroll; if the setting can't be read, the empty catch keeps the
            // layout's flags.
            try { if (Global.GetAutoHideTools()) { toolsParams.ScrollFlags = AppBarLayout.LayoutParams.ScrollFlagScroll | AppBarLayout.LayoutParams.ScrollFlagEnterAlways; } }
            catch { }

            // The adapter starts empty; OnStart fills it after the token check.
            FragmentAdapter = new CategoriesAdaptor(SupportFragmentManager); // set adapter
            Pager.Adapter = FragmentAdapter; // set viewpager
            Tabs.SetupWithViewPager(Pager); // populate tabs

            Tabs.SetOnTabSelectedListener(new TabSelectedListener(Pager)); // set tab listener
            FromSavedState = false;
            
            // The restored flags plus FromSavedState tell OnStart to reuse the recreated fragments
            // instead of fetching categories.
            if (savedInstanceState != null) // have existing saved data!
            {
                FeedsBuildOnce = savedInstanceState.GetBoolean("FeedsBuildOnceVal");
                FeedsBuilt = savedInstanceState.GetBoolean("FeedsBuiltVal");
                FromSavedState = true;
            }
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            Android.Util.Log.Debug("Telmezo", "Saving Feeds Activity State");
            // The keys must match the ones read back in OnCreate.
            outState.PutBoolean("FeedsBuildOnceVal", FeedsBuildOnce);
            outState.PutBoolean("FeedsBuiltVal", FeedsBuilt);
            base.OnSaveInstanceState(outState);
        }

        /// <summary>
        /// As an async void override, OnStart returns to Android at the first await, so OnResume
        /// can run before any category fragment exists.
        /// </summary>
        protected async override void OnStart()
        {
            base.OnStart();
            Android.Util.Log.Debug("Telmezo", "Starting Feeds Activity State");

            // recheck token
            token = await Global.GetToken(false);
            // Without a token the sign-in screen takes over and nothing below runs.
            if (token == null) { StartActivity(new Intent(this, typeof(StartActivity))); Finish(); return; }

            // On the first start after a restore the fragment manager has already recreated the
            // category fragments, so they are re-added to the adapter instead of fetching
            // categories again; an entry that is null or not a FeedsListFragment is skipped. An
            // error falls through to a fresh build.
            if (FromSavedState) // have existing saved data!
            {
                // Cleared first so later OnStart calls take the BuildCategories path, which then
                // returns early because FeedsBuilt is true.
                FromSavedState = false;
                try
                {
                    foreach(Android.Support.V4.App.Fragment frag in SupportFragmentManager.Fragments)
                    {
                        FeedsListFragment myfrag = frag as FeedsListFragment;
                        if (myfrag == null) { continue; }
                        FragmentAdapter.AddFragment(myfrag);
                        Android.Util.Log.Debug("Telmezo", "Feeds Activity Adding " + myfrag.Title);
                    }
                    FragmentAdapter.NotifyDataSetChanged();
                }
                catch (Exception e)
                {
                    Dictionary<string, string> properties = new Dictionary<string, string>
                    {
                        { "Filename", "FeedsActivity.cs" },
                        { "Where", "OnStart" },
                        { "Issue", "Error building feeds list from saved state." },
                    };
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(e, properties);
                    // Both flags are cleared because BuildCategories would otherwise return at
                    // once without adding any tabs.
                    FeedsBuildOnce = false;
                    FeedsBuilt = false;
                    await BuildCategories();
                }
                
            }
            else
            {
                await BuildCategories();
            }

            if (FragmentAdapter != null)
            {
                if (FragmentAdapter.FragmentList != null)
                {
                    // A single page, such as the Uncategorized fallback, needs no tab strip.
                    if (FragmentAdapter.FragmentList.Count == 1)
                    {
                        Tabs.Visibility = ViewStates.Gone; // hide tabs if only one
                    }
                }
            }
             
            // SetFeeds runs on every OnStart but adds the PageSelected handler only the first time,
            // so a page change runs BuildFeeds once however often the activity was started.
            SetFeeds();
        }

        protected override void OnResume()
        {
            Android.Util.Log.Debug("Telmezo", "Resuming Feeds Activity State");
            base.OnResume();

            Log.Debug("Telmezo", "CAME FROM ARTICLE: " + CameFromArticle.ToString());
            // The refresh needs the always-refresh setting, categories built at least once and no
            // pending return from an article. OnActivityResult runs before OnResume, so the flag
            // it sets is already visible here.
            if (Global.GetAlwaysRefreshOnStart() && FeedsBuildOnce && !CameFromArticle) // only do this if resuming
            {
                Log.Debug("Telmezo", "Initiating rebuilt of all fragments");
                RebuildFeeds(); // rebuild feeds
            }
            // Reset so that only the resume right after an article skips the refresh.
            CameFromArticle = false; // only do once if applicable
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Only an Ok result for request code 0 with a non-empty UserFeedID extra triggers the
            // read check.
            if (resultCode == Result.Ok && requestCode == 0)
            {
                string userFeedID = data.GetStringExtra("UserFeedID");
                if (!string.IsNullOrEmpty(userFeedID))
                {
                    Log.Debug("Telmezo", "CHECKING READS");
                    CameFromArticle = true;
                    CheckFeedReads(userFeedID);
                }
            }
        }

        /// <summary>
        /// Parses the feed ID and asks the fragment on the current page to recheck reads for that
        /// feed; any error, including a failed cast, is reported to App Center and swallowed.
        /// </summary>
        public async void CheckFeedReads(string UserFeedIDString)
        {
            if (!string.IsNullOrEmpty(UserFeedIDString))
            {

                Guid UserFeedID;
                // TryParse leaves Guid.Empty on failure, so the check below rejects both bad and
                // empty IDs.
                Guid.TryParse(UserFeedIDString, out UserFeedID);

                if (UserFeedID != Guid.Empty)
                {
                    if (FragmentAdapter != null)
                    {
                        if (Pager != null)
                        {
                            try
                            {
                                // Do a quick functions check that there was an issue with reads in this category
                                FeedsListFragment CurrentCategoryFragment = (FeedsListFragment)FragmentAdapter.GetItem(Pager.CurrentItem);
                                if (CurrentCategoryFragment != null)
                                {
                                    await CurrentCategoryFragment.CheckReads(UserFeedID);
                                }
                            }
                            catch (Exception e)
                            {
                                Dictionary<string, string> properties = new Dictionary<string, string>
                                {
                                    { "Filename", "FeedsActivity.cs" },
                                    { "Where", "CheckFeedReads" },
                                    { "Issue", "Issue trying to check read articles." },
                                };
                                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, properties);
                            }
                        }
                    }
                } // valid userfeed id
            }
            // Set even when the ID was empty or invalid, so the next resume still skips the
            // refresh.
            CameFromArticle = true;
        }

        /// <summary>
        /// Returns false when the categories were already built and true otherwise. After a network
        /// error a toast is shown, no tab is added, and both flags are still set.
        /// </summary>
        public async Task<bool> BuildCategories()
        {
            Android.Util.Log.Debug("Telmezo", "Building Main Feeds");
            if (FeedsBuilt) { Android.Util.Log.Debug("Telmezo", "FEEDS ALREADY BUILT"); return false; } // don't build twice
            UserCategoryCollectionView CategoryRequest = await Service.Instance.UserCategories(token);

            // tabindex counts the tabs added and also numbers their tags, "CategoryFeedsFrag0",
            // "CategoryFeedsFrag1", and so on.
            int tabindex = 0;
            int tabindextoset = 0;
            if (CategoryRequest.NetworkError || CategoryRequest.NetworkUnavailable)
            {
                Toast toast = Toast.MakeText(Application.Context, Resource.String.networkerror, ToastLength.Long);
                toast.View.SetBackgroundResource(Resource.Drawable.CornerRadiusBackground);
                toast.Show();
            }
            else
            {
                if (CategoryRequest.UserCategories != null)
                {
                    if (CategoryRequest.UserCategories.Count > 0)
                    {
                        foreach (UserCategoryForUserCategoryCollectionView category in CategoryRequest.UserCategories)
                        {
                            // add tab
                            FragmentAdapter.AddFragment("CategoryFeedsFrag" + tabindex.ToString(), category.Title, token, category.ID);
                            // Example: categories A, B and C where the extra matches C's ID leave
                            // tabindextoset at 2; with no match it stays 0.
                            if (UserCategoryID != null && category.ID != null && UserCategoryID == category.ID) { tabindextoset = tabindex; }
                            tabindex++;
                        }
                        FragmentAdapter.NotifyDataSetChanged();
                    }
                    else
                    {
                        // An empty category list produces one Uncategorized page with a null
                        // category ID, which OnStart then shows without tabs.
                        FragmentAdapter.AddFragment("CategoryFeedsFragUncategorized", "Uncategorized", token, null);
                        FragmentAdapter.NotifyDataSetChanged(); // Here only allows 1 page
                    }
                }
            }

            // Index 0 is skipped because the pager already starts on the first page.
            if (tabindextoset > 0) { try { Pager.SetCurrentItem(tabindextoset, false); } catch { } } // account for deleted categories
            FeedsBuilt = true;
            FeedsBuildOnce = true;
            Android.Util.Log.Debug("Telmezo", "Building Main Feeds Complete");
            return true;
        }

        /// <summary>
        /// Registers the page-change handler and builds the page currently shown.
        /// </summary>
        public void SetFeeds()
        {
            // On each page change the handler builds the feeds of the fragment at the new
            // position.
            if (!PageSelectedSet) Pager.PageSelected += (sender, e) =>
            {
                FeedsListFragment CurrentCategoryFragment = (FeedsListFragment)FragmentAdapter.GetItem(e.Position);
                if (CurrentCategoryFragment != null)
                {
                    CurrentCategoryFragment.BuildFeeds();
                }
            };
            PageSelectedSet = true;

            // Manual build of the page shown (the first, or the tab the intent chose) because special conditions
            FeedsListFragment FirstCategoryFragment = (FeedsListFragment)FragmentAdapter.GetItem(Pager.CurrentItem);
            if (FirstCategoryFragment != null)
            {
                Android.Util.Log.Debug("Telmezo", "Building First Fragment");
                FirstCategoryFragment.BuildFeeds();
            }
            else
            {
                Android.Util.Log.Debug("Telmezo", "First Fragment NULL!");
            }
        }

        /// <summary>
        /// Every fragment is reset but only the visible one is rebuilt; the others rebuild when the
        /// PageSelected handler fires for them. Always returns true.
        /// </summary>
        public bool RebuildFeeds()
        {
            if (FragmentAdapter != null)
            {
                if (Pager != null)
                {
                    // reset all
                    foreach (FeedsListFragment CategoryFragment in FragmentAdapter.FragmentList)
                    {
                        CategoryFragment.Reset();
                    }

                    // rebuild visible
                    FeedsListFragment CurrentCategoryFragment = (FeedsListFragment)FragmentAdapter.GetItem(Pager.CurrentItem);
                    if (CurrentCategoryFragment != null)
                    {
                        CurrentCategoryFragment.BuildFeeds();
                    }
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Moves the pager to the tapped tab's position without a scroll animation; reselecting or
    /// leaving a tab does nothing.
    /// </summary>
    public class TabSelectedListener : Java.Lang.Object, TabLayout.IOnTabSelectedListener
    {
        private FeedsViewPager Pager { get; set; }

        public TabSelectedListener(FeedsViewPager pager)
        {
            this.Pager = pager;
        }

        public void OnTabReselected(TabLayout.Tab tab)
        {
        }

        public void OnTabSelected(TabLayout.Tab tab)
        {
            Pager.SetCurrentItem(tab.Position, false);
        }

        public void OnTabUnselected(TabLayout.Tab tab)
        {
        }
    }
}
