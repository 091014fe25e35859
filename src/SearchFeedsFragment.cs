/*
 * A fragment for finding feeds. It shows a cached list of feed categories until the user searches,
 * then swaps in search results fetched from the service with the stored token. The IME search
 * action, Enter, the search button and tapping a category all lead to Search, while emptying the
 * text returns to Categories. Tapping a result opens a dialog that loads the user's categories to
 * choose where the feed goes. Confirming calls AddFeed, which can call itself again through a
 * similar-feed dialog. Both lists are List fields bound to adapters, and the handlers clear and
 * refill them in place.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace Telmezo.Droid
{
	public class SearchFeedsFragment : Android.Support.V4.App.Fragment
	{
		/// <summary>
		/// Sent with every service call. It is the only value written to and read back from the
		/// saved-state bundle.
		/// </summary>
		public string token = null;
		ImageView SearchButton;
		ImageView ClearButton;
		TextView NoResults;
		EditText SearchText;

		/// <summary>
		/// Preselects a category in the add dialog. It is not saved with the instance state.
		/// </summary>
		Guid? UserCategoryID;

		ListView SearchResultsList;
		List<SearchFeedItem> itemList;
		SearchFeedsAdapter adapter;

		ListView CategoryResultsList;
		List<SearchFeedItem> categoryItemList;
		SearchFeedsAdapter categoryAdapter;

		/// <summary>
		/// A cache: categories are fetched only while this or its result list is null.
		/// </summary>
		FeedCategoriesCollectionView CategoriesResult;
		/// <summary>
		/// Android recreates fragments through a parameterless constructor, which leaves token null
		/// until OnCreateView reads it from the saved bundle.
		/// </summary>
		public SearchFeedsFragment() { }

		public SearchFeedsFragment (string token, Guid? UserCategoryID)
		{
			this.token = token;
			this.UserCategoryID = UserCategoryID;
		}

		public override Android.Views.View OnCreateView (LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
		{
			// A saved token replaces the constructor's, and it becomes null when the bundle lacks
			// the key.
			if(savedInstanceState != null)
			{
				this.token = savedInstanceState.GetString("Token", null);
			}

			Android.Views.View view = inflater.Inflate (Resource.Layout.SearchFeedsFragment, container, false);

			SearchResultsList = view.FindViewById<ListView> (Resource.Id.SearchResults);
			CategoryResultsList = view.FindViewById<ListView> (Resource.Id.CategoryResults);
			SearchButton = view.FindViewById<ImageView> (Resource.Id.SearchButton);
			SearchText = view.FindViewById<EditText> (Resource.Id.SearchText);
			ClearButton = view.FindViewById<ImageView> (Resource.Id.ClearButton);
			NoResults = view.FindViewById<TextView> (Resource.Id.NoFeedsMessage);

			// Invisible keeps the clear button's layout space, while Gone removes the message
			// entirely.
			ClearButton.Visibility = ViewStates.Invisible;
			NoResults.Visibility = ViewStates.Gone;

			SearchText.EditorAction += (sender, e) => {
				// Defaults to unhandled, so editor actions other than Search and Enter keep their
				// normal behaviour.
				e.Handled = false;

				if(e.ActionId == Android.Views.InputMethods.ImeAction.Search)
				{
					//Click the search button
					Search();

					e.Handled = true;
				}
				else if (e.ActionId == Android.Views.InputMethods.ImeAction.ImeNull)
				{
					// enter key
					if (e.Event.KeyCode == Android.Views.Keycode.Enter)
					{
						Search();
						e.Handled = true;
					}
				}
			};

			// Any way the text becomes empty brings the category list back. This includes the
			// clear button, whose empty assignment raises this event as well as its own Categories
			// call.
			SearchText.TextChanged += (b, c) => {
				if(SearchText.Text.Length > 0)
				{
					ClearButton.Visibility = ViewStates.Visible;
				}
				else
				{
					ClearButton.Visibility = ViewStates.Invisible;

					Categories();
				}
			};

			ClearButton.Click += (b, c) => 
			{
				SearchText.Text = "";

				Categories();
			};

			SearchButton.Click += (b, c) =>
			{
				Search();
			};

			itemList = new List<SearchFeedItem> ();
			adapter = new SearchFeedsAdapter (this.Activity, itemList);
			SearchResultsList.Adapter = adapter;
			SearchResultsList.ItemClick += listView_ItemClick;


			categoryItemList = new List<SearchFeedItem> ();
			categoryAdapter = new SearchFeedsAdapter (this.Activity, categoryItemList);
			CategoryResultsList.Adapter = categoryAdapter;
			CategoryResultsList.ItemClick += category_ItemClick;

			// The first screen shows categories, not search results.
			Categories ();

			return view;
		}

		public async void Categories()
		{
			try
			{
				// Activity.CurrentFocus is null when no view has focus, which makes the
				// WindowToken access throw; the empty catch skips hiding the keyboard in that
				// case.
				var manager = (InputMethodManager) Activity.GetSystemService(Context.InputMethodService);
				manager.HideSoftInputFromWindow(Activity.CurrentFocus.WindowToken, HideSoftInputFlags.None);
			}
			catch{ }

			NoResults.Visibility = ViewStates.Gone;

			// If the fetch fails, the next call tries again, and the lists keep whatever
			// visibility they had.
			if (CategoriesResult == null || CategoriesResult.FeedCategoryResults == null) {

				CategoriesResult = await Service.Instance.FeedCategories (this.token);
			}

			if (CategoriesResult != null && CategoriesResult.FeedCategoryResults != null)
			{
				// Categories and search results share the same area, so only one list is visible
				// at a time.
				SearchResultsList.Visibility = ViewStates.Gone;

				CategoryResultsList.Visibility = ViewStates.Visible;

				// Both lists are cleared before the refill so entries from an earlier run are not
				// duplicated.
				categoryItemList.Clear ();
				categoryAdapter.items.Clear();

				foreach (var category in CategoriesResult.FeedCategoryResults) {
					// Categories are shown as SearchFeedItem rows with a null Url and the type
					// "category", which sets them apart from real feeds.
					categoryItemList.Add(new SearchFeedItem()
						{
							Title = category.Title,
							FavIconLargeURL = category.ImageURL,
							Description = category.Description,
							NumberOfReaders = category.NumberOfReaders,
							Url = null,
							Type = "category"
						});
				}	

				categoryAdapter.LoadRemainingIcons ();

				categoryAdapter.NotifyDataSetChanged ();	
			}
		}

		public async void Search() 
		{
			// An empty query returns before anything is hidden, so the current view stays as it
			// is.
			if (string.IsNullOrEmpty (SearchText.Text))
				return;
			
			try
			{
				var manager = (InputMethodManager) Activity.GetSystemService(Context.InputMethodService);
				manager.HideSoftInputFromWindow(Activity.CurrentFocus.WindowToken, HideSoftInputFlags.None);
			}
			catch{ }

			// All three views are hidden while the request runs.
			NoResults.Visibility = ViewStates.Gone;

			CategoryResultsList.Visibility = ViewStates.Gone;

			SearchResultsList.Visibility = ViewStates.Gone;

			var progress = new ProgressDialog (Activity);
			progress.SetTitle ("Please Wait");
			progress.SetMessage ("Performing Search...");
			progress.Show ();

			var SearchResults = await Service.Instance.FeedSearch (this.token, SearchText.Text);

			// On failure the progress dialog closes and a toast appears, and both lists stay
			// hidden until the next Search or Categories call.
			if (SearchResults == null || SearchResults.SearchFeedResults == null || SearchResults.NetworkError)
			{
				progress.Dismiss ();

				try
				{
					Android.Widget.Toast toast = Android.Widget.Toast.MakeText(Android.App.Application.Context, Resource.String.network_error_toast, Android.Widget.ToastLength.Long);
					toast.View.SetBackgroundResource(Resource.Drawable.ToastBorder);

					toast.Show();
				}
				catch{}
				return;
			}

			// Either the results list or the no-results message becomes visible, decided by the
			// result count.
			if (SearchResults.SearchFeedResults.Count > 0)
			{
				SearchResultsList.Visibility = ViewStates.Visible;
			}
			else
			{
				NoResults.Visibility = ViewStates.Visible;
			}

			progress.Dismiss ();

			itemList.Clear ();
			adapter.items.Clear();

			foreach (var result in SearchResults.SearchFeedResults) {
				itemList.Add(new SearchFeedItem()
				{
					Title = result.Title,
					FavIconLargeURL = result.FavIconLargeURL,
					Description = result.Description,
					NumberOfReaders = result.NumberOfReaders,
					Url = result.Url,
					AverageArticlesPerWeek = result.AverageArticlesPerWeek,
				});
			}	

			adapter.LoadRemainingIcons ();

			adapter.NotifyDataSetChanged ();

			// Scrolls back to the top, so a new search does not open at the previous scroll
			// position.
			SearchResultsList.SetSelectionAfterHeaderView ();
		}

		void listView_ItemClick(object sender, AdapterView.ItemClickEventArgs e) 
		{
			var feedItem = adapter[e.Position];
			AddFeedWindow(feedItem);
		}

		void category_ItemClick(object sender, AdapterView.ItemClickEventArgs e) 
		{
			var feedItem = categoryAdapter[e.Position];
			// A category becomes a tag query, so "Technology" searches for "#technology". Setting
			// the text also raises TextChanged, which shows the clear button before Search runs.
			SearchText.Text = "#" + feedItem.Title.ToLower();
			Search ();
		}

		public override void OnSaveInstanceState (Bundle outState)
		{
			base.OnSaveInstanceState (outState);
			outState.PutString("Token",token);
		}

		public async void AddFeedWindow(SearchFeedItem result)
		{
			View inputView = LayoutInflater.From(this.Activity).Inflate(Resource.Layout.EditFeedLayout, null);
			TextView title = (TextView)inputView.FindViewById(Resource.Id.EditFeedTitle);
			TextView url = (TextView)inputView.FindViewById(Resource.Id.EditFeedURLTitle);
			TextView description = (TextView)inputView.FindViewById(Resource.Id.EditFeedDescription);

			Spinner categoryList = inputView.FindViewById<Spinner>(Resource.Id.UserCategoryList);
			TextView categoryListTitle = (TextView) inputView.FindViewById(Resource.Id.UserCategoryListTitle);

			title.Text = result.Title;
			url.Text = result.Url;
			description.Text = result.Description;

			UserCategoryCollectionView UserCategoriesRequest;

			// The dialog's fields are already filled in, but nothing is shown until the user's
			// categories arrive.
			UserCategoriesRequest = await Service.Instance.UserCategories (this.token);

			// Without the user's categories (e.g. offline) no dialog opens; the network toast says why.
			if (UserCategoriesRequest.UserCategories == null)
			{
				try
				{
					Android.Widget.Toast toast = Android.Widget.Toast.MakeText(Android.App.Application.Context, Resource.String.network_error_toast, Android.Widget.ToastLength.Long);
					toast.View.SetBackgroundResource(Resource.Drawable.ToastBorder);

					toast.Show();
				}
				catch{}
				return;
			}

			if(UserCategoriesRequest.UserCategories.Count > 0)
			{
				// Titles keep the service's order, so spinner position i matches
				// UserCategories[i], which the Add handler relies on.
				var UserCategoryData = new List<string>();

				foreach (var category in UserCategoriesRequest.UserCategories) {
					UserCategoryData.Add (category.Title);
				}
				var adapter = new ArrayAdapter<String>(
					this.Activity, 
					Resource.Layout.BasicLayout,
					UserCategoryData.ToArray());

				categoryList.Adapter = adapter;
			}
			else
			{
				// With no categories, the spinner and its label are hidden and the feed is added
				// without a category.
				categoryList.Visibility = ViewStates.Gone;
				categoryListTitle.Visibility = ViewStates.Gone;
			}

			// A linear search for the preset category's position: a match on the third entry
			// selects index 2. Without a match the spinner keeps its default selection.
			int CategoryIndex = 0;

			if(UserCategoryID.HasValue)
			{
				foreach (var category in UserCategoriesRequest.UserCategories) {
					if(category.ID == UserCategoryID.Value)
					{
						categoryList.SetSelection (CategoryIndex);
						break;
					}
					CategoryIndex += 1;
				}
			}

			AlertDialog.Builder builder = new AlertDialog.Builder(Context);
			builder.SetView(inputView);

			builder.SetNegativeButton("Cancel", (b, c) =>  
			{                   
				builder.Dispose();      
			});

			builder.SetPositiveButton("Add", (b, c) => 
			{
				Guid? CategoryID = null;

				try
				{
					if(UserCategoriesRequest.UserCategories != null && UserCategoriesRequest.UserCategories.Count > 0)
						CategoryID = UserCategoriesRequest.UserCategories[categoryList.SelectedItemPosition].ID;
				}
				catch{}

				Android.Util.Log.Debug("Telmezo", "Adding Feed " + result.Url);
				builder.Dispose();
				// The first attempt always asks the service to check for similar feeds.
				AddFeed(result.Url, true, CategoryID);

			});                            
			builder.Show();
		}


		/// <summary>
		/// Asks the service to add the feed. When PerformSimilarityCheck is true, the service may
		/// report a similar feed instead of adding this one.
		/// </summary>
		public async void AddFeed(string FeedURL, bool PerformSimilarityCheck, Guid? UserCategoryID)
		{
			var result = await Service.Instance.AddFeed (this.token, FeedURL, PerformSimilarityCheck, UserCategoryID);

			if (result == null || result.NetworkError)
			{
				// The toast is skipped when the fragment is no longer attached to an activity.
				if (this.Activity != null)
				{
					try
					{
						Android.Widget.Toast toast = Android.Widget.Toast.MakeText(Android.App.Application.Context, Resource.String.network_error_toast, Android.Widget.ToastLength.Long);
						toast.View.SetBackgroundResource(Resource.Drawable.ToastBorder);

						toast.Show();
					}
					catch{}
				}
				return;
			}

			Android.Util.Log.Debug("Telmezo", "Add Feed Result: " + result.FeedAdded + " Similar: " + result.SimilarFeedFound);

			try
			{
				if(result.SimilarFeedFound)
				{
					//Show the similar new feed found dialog
					AlertDialog.Builder builder = new AlertDialog.Builder(Context);
					builder.SetTitle("Similar Feed Found");

					// Shows the similar feed's title and description, followed by the submitted
					// feed's description when the service returned one.
					string message = "A similar feed exists in our system already. Does this look like the one you wanted?\n\n" + result.SimilarFeedTitle + "\n" + result.SimilarFeedDescription;

					if (result.FeedDescription != null)
						message += "\n\n" + result.FeedDescription;

					builder.SetMessage(message);

					// The negative button is the "Yes" choice: it submits the existing similar
					// feed's URL, again with the check on.
					builder.SetNegativeButton("Yes, Add Existing Feed", (b, c) =>  
					{   
						AddFeed(result.SimilarFeedURL, true, UserCategoryID);      
						builder.Dispose();      
					});

					builder.SetPositiveButton("No, Add My Feed", (b, c) => 
					{   
						// The "No" choice resubmits the user's own URL with the similarity check
						// turned off.
						AddFeed(result.FeedURL, false, UserCategoryID); 
						builder.Dispose(); 
					});                            
					builder.Show();
				}
				else if(result.FeedAdded)
				{
					// If the host activity is not an AddFeedsActivity, the cast throws and the
					// outer catch shows the generic error toast. A null activity passes the cast
					// and skips the refresh.
					AddFeedsActivity CurrentActivity = (AddFeedsActivity)this.Activity;
					if (CurrentActivity != null)
					{
						// Reloads the featured list held under the tag "PopularFeedsFrag" so it
						// reflects the new feed, then confirms with a toast.
						FeaturedFeedsFragment featuredFeedsFrag = CurrentActivity.Adapter.GetItemByTag("PopularFeedsFrag") as FeaturedFeedsFragment;
						if(featuredFeedsFrag != null)
						{
							featuredFeedsFrag.PopulateFeaturedFeeds(true);
						}
						FeedAddedDialog ();
					}
				}
				else if (result.Errors != null && result.Errors.Count > 0)
				{
					// Joins the non-null messages, each followed by a newline, so errors "A" and
					// "B" give "A\nB\n". When a result is neither similar nor added and carries no
					// errors, nothing is shown.
					string errorstring = "";

					foreach (var error in result.Errors) 
					{
						if(error.Message != null)
							errorstring += error.Message + "\n";
					}

					AlertDialog.Builder builder = new AlertDialog.Builder(Context);
					builder.SetTitle("Error");
					builder.SetMessage(errorstring);
					builder.SetPositiveButton("OK", (b, c) =>  
					{   
						builder.Dispose();      
					});
					builder.Show();
				}
			}
			catch
			{
				Android.Widget.Toast toast = Android.Widget.Toast.MakeText(Android.App.Application.Context, "There was an error adding your feed. Please try agian later", Android.Widget.ToastLength.Long);
				toast.View.SetBackgroundResource(Resource.Drawable.ToastBorder);
				toast.Show();
			}
		}

		public void FeedAddedDialog()
		{
			// Any failure while styling or showing the toast is dropped, so the confirmation
			// cannot throw into AddFeed.
			try 
			{
				Android.Widget.Toast toast = Android.Widget.Toast.MakeText(Android.App.Application.Context, "The feed has been added and will begin processing soon.", Android.Widget.ToastLength.Long);
				toast.View.SetBackgroundResource(Resource.Drawable.ToastBorder);
				toast.Show();
			}
			catch{}
		}
	}
}
