/*
 * Shows the featured feeds returned by the service in a list and lets the user add one to their
 * own feeds. A tap on a row opens a dialog with the feed's details and a spinner of the user's
 * categories, preselected to the category the fragment was created for. Add sends the feed and the
 * chosen category to the service. After a successful add, the featured list is fetched again
 * without the progress bar. The token survives recreation through the saved instance state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;

namespace Telmezo.Droid
{
    public class FeaturedFeedsFragment : Android.Support.V4.App.Fragment
    {
        private List<SearchFeedItem> itemList;
        private SearchFeedsAdapter adapter; 
        private ListView FeaturedFeedList;
        private ProgressBar MainProgressBar;
        public string token;
        Guid? UserCategoryID;

        public FeaturedFeedsFragment() {}
        
        public FeaturedFeedsFragment(string token, Guid? UserCategoryID)
        {
            this.token = token;
            this.UserCategoryID = UserCategoryID;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Recreation goes through the parameterless constructor, so the token is read back
            // from the bundle written in OnSaveInstanceState.
            if (savedInstanceState != null) {
                token = savedInstanceState.GetString("Token");
            }

            View view = inflater.Inflate(Resource.Layout.activity_featured_feeds, container, false);
            FeaturedFeedList = view.FindViewById<ListView>(Resource.Id.featuredFeedList);
            MainProgressBar = view.FindViewById<ProgressBar>(Resource.Id.mainProgressBar);

            // Instantiate the list and the adapter.
            itemList = new List<SearchFeedItem>();
            // The adapter receives itemList here; PopulateFeaturedFeeds later adds results only to
            // itemList and then notifies the adapter.
            adapter = new SearchFeedsAdapter(this.Activity, itemList);

            // Assign the adapter to the ListView.
            FeaturedFeedList.Adapter = adapter;

            // Handle the ItemClick ListView event.
            FeaturedFeedList.ItemClick += new System.EventHandler<Android.Widget.AdapterView.ItemClickEventArgs>(listView_ItemClick);

            FeaturedFeedList.Divider = TelmezoTheme.Instance.Divider;

            // Refresh is false on first load, so the progress bar shows while the fetch runs.
            PopulateFeaturedFeeds(false);

            return view;
        }

        /// <summary>
        /// Fetches the featured feeds, copies each one into a SearchFeedItem and redraws the list.
        /// Refresh true, used after an add, skips showing the progress bar. Either way the bar is
        /// hidden once the response arrives.
        /// </summary>
        public async void PopulateFeaturedFeeds(bool Refresh)
        {
            if (!Refresh) {
                MainProgressBar.Visibility = ViewStates.Visible;
            }
            FeaturedFeedCollectionView FeaturedFeedsRequest = await Service.Instance.FeaturedFeeds(this.token, "");
            this.itemList.Clear();
            this.adapter.items.Clear();
            this.MainProgressBar.Visibility = ViewStates.Gone;

            // A failed fetch (e.g. offline) brings no results, so the list stays empty.
            foreach (FeaturedFeedView item in FeaturedFeedsRequest.FeaturedFeedResults ?? new List<FeaturedFeedView>()) {
                SearchFeedItem result = new SearchFeedItem()
                {
                    ID = item.ID,
                    Title = item.Title,
                    FavIconLargeURL = item.FavIconLargeURL,
                    Description = item.Description,
                    NumberOfReaders = item.NumberOfReaders,
                    Url = item.Url,
                    AverageArticlesPerWeek = item.AverageArticlesPerWeek
                };
                this.itemList.Add(result);
            }
            // Icons are loaded only after every row is in place, and the list is redrawn
            // afterwards.
            this.adapter.LoadRemainingIcons();
            this.adapter.NotifyDataSetChanged();
        }

        void listView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            // The tapped row's position indexes straight into the adapter's items.
            SearchFeedItem item = this.adapter[e.Position];
            this.AddFeedWindow(item);
        }



        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutString("Token", this.token);
        }

        /// <summary>
        /// Builds and shows the add dialog for one featured feed. The feed's texts are filled in
        /// before the categories are awaited, and a missing description hides its text view.
        /// </summary>
        public async void AddFeedWindow(SearchFeedItem result)
        {
            
            View inputView = LayoutInflater.From(this.Context).Inflate(Resource.Layout.feed_view_add, null);
            TextView title = (TextView)inputView.FindViewById(Resource.Id.title);
            TextView url = (TextView)inputView.FindViewById(Resource.Id.url);
            TextView description = (TextView)inputView.FindViewById(Resource.Id.description);
            Spinner categoryList = inputView.FindViewById<Spinner>(Resource.Id.categorylist);
            TextView categoryListTitle = (TextView)inputView.FindViewById(Resource.Id.categorylistTitle);

            title.Text = result.Title;
            url.Text = result.Url;

            if (result.Description != null)
                description.Text = result.Description;
            else
                description.Visibility = ViewStates.Gone;
            UserCategoryCollectionView UserCategoriesRequest = await Service.Instance.UserCategories(this.token);
            // Without the user's categories (e.g. offline) no dialog opens; the network toast says why.
            if (UserCategoriesRequest.UserCategories == null)
            {
                Toast toast = Android.Widget.Toast.MakeText(Application.Context, Resource.String.networkErrorString, ToastLength.Long);
                toast.View.SetBackgroundResource(Resource.Drawable.toast_background);
                toast.Show();

                return;
            }
                

            // Spinner entries are category titles in the same order as UserCategories, so the
            // spinner's selected position later indexes straight back into that list to get the
            // category ID. With no categories, the spinner and its title are hidden.
            if (UserCategoriesRequest.UserCategories.Count > 0)
            {
                List<string> UserCategoryData = new List<string>();
                foreach (UserCategoryForUserCategoryCollectionView category in UserCategoriesRequest.UserCategories)
                {
                    UserCategoryData.Add(category.Title);
                }
                ArrayAdapter adapter = new ArrayAdapter(this.Context, Resource.Layout.simple_dropdown_item, UserCategoryData.ToArray());

                categoryList.Adapter = adapter;
            }
            else
            {
                categoryList.Visibility = ViewStates.Gone;
                categoryListTitle.Visibility = ViewStates.Gone;
            }
            // Preselects the spinner entry whose category ID matches the fragment's
            // UserCategoryID. For example, if it is the third category, CategoryIndex has reached
            // 2 when the match is found. With no match, or no UserCategoryID, the spinner keeps
            // its default selection.
            int CategoryIndex = 0;
            if (this.UserCategoryID.HasValue)
            {
                foreach (UserCategoryForUserCategoryCollectionView category in UserCategoriesRequest.UserCategories)
                {
                    if (category.ID == this.UserCategoryID)
                    {
                        categoryList.SetSelection(CategoryIndex);
                        break;
                    }
                    CategoryIndex++;
                }
            }

            AlertDialog.Builder builder = new AlertDialog.Builder(this.Context);
            builder.SetView(inputView);
            // Cancel only disposes the builder; nothing is sent.
            builder.SetNegativeButton("Cancel", (b, c) =>
            {
                builder.Dispose();
            });
            builder.SetPositiveButton("Add", (b, c) =>
            {
                // The category stays null when the user has no categories. Any exception while
                // reading the spinner position is swallowed and also leaves it null, so the feed
                // is then added without a category.
                Guid? SelectedUserCategoryID = null;
                try {
                 if (UserCategoriesRequest.UserCategories != null && UserCategoriesRequest.UserCategories.Count > 0)
                 {
                     SelectedUserCategoryID = UserCategoriesRequest.UserCategories[categoryList.SelectedItemPosition].ID;
                 }
                } catch {}

                Android.Util.Log.Debug("Telmezo", "Adding Feed " + result.Url);
                builder.Dispose();
                this.AddFeed(result.ID, SelectedUserCategoryID);
            });
            builder.Show();
        }
        /// <summary>
        /// Sends the add request and reports the outcome. A null result or a network error shows
        /// the network toast and stops there.
        /// </summary>
        public async void AddFeed(Guid FeedID, Guid? UserCategoryID)
        {
            AddFeedView result = await Service.Instance.AddExistingFeed(this.token, FeedID, UserCategoryID);
            if (result == null || result.NetworkError == true)
            {
                Toast toast = Android.Widget.Toast.MakeText(Application.Context, Resource.String.networkErrorString, ToastLength.Long);
                toast.View.SetBackgroundResource(Resource.Drawable.toast_background);
                toast.Show();

                return;
            }

            Android.Util.Log.Debug("Telmezo", "Add Feed Result: " + result.FeedAdded + " Similar: " + result.SimilarFeedFound);

            // On success, the featured list is fetched again with Refresh true, so no progress bar
            // shows, and a confirmation toast appears. The refresh is not awaited.
            if (result.FeedAdded)
            {
                this.PopulateFeaturedFeeds(true);

                Toast toast = Android.Widget.Toast.MakeText(Application.Context, "The feed has been added to your feeds.", ToastLength.Long);
                toast.View.SetBackgroundResource(Resource.Drawable.toast_background);
                toast.Show();
            }
            else if (result.Errors != null && result.Errors.Count > 0)
            {
                // Otherwise each returned error gets its own dialog, so several errors open
                // several dialogs. A result that neither adds the feed nor carries errors shows
                // nothing.
                foreach (Error error in result.Errors)
                {

                    AlertDialog.Builder builder = new AlertDialog.Builder(this.Context);
                    builder.SetTitle("Error");
                    builder.SetMessage(error.Message + "\n");

                    builder.SetPositiveButton("OK", (b, c) =>
                    {
                        builder.Dispose();
                    });
                    builder.Show();

                }
            }
        }
    }
}
