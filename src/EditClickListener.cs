/*
 * Shows an edit dialog for one user feed when its edit button is clicked. EditFeed fetches a
 * token, the feed and the user's categories from Service.Instance, then fills an inflated
 * EditFeedLayout with the title, the included feed titles, a category spinner and a color button.
 * The color picker and the OK handler share the local currentFeedColor, and the OK handler also
 * reads CategoryIndex, which is computed while the spinner is preselected. OK sends the title,
 * color and category to Service.Instance.EditFeed on a background task. On success it reloads the
 * current fragment's feeds and, when the category changed, the target category's fragment; feeds
 * made of more than one source also get a split button that asks for confirmation and calls
 * SplitUserFeed.
 */
using System;
using Android.Content;

using Android.App;
using Android.Text;
using Android.Views;
using Android.Widget;

using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Gms.Common.Apis;
using Android.Gms.Auth.Api.SignIn;
using Android.Gms.Common;
using Android.Gms.Auth.Api;
using ModernHttpClient;
using Android.Text.Method;
using Android.Gms.Auth;
using Android.Support.V4.App;
using Android.Util;
using Android.Support.V4.Widget;
using Android.Gms.Extensions;
using Android.Content.PM;
using System.Collections.Generic;
using Android.Webkit;
using System.Linq;
using System.Threading.Tasks;
using Android.Support.V4.View;
using MemoryCache;

namespace Telmezo.Droid
{
    /// <summary>
    /// Handles clicks on a feed cell's edit button; it is created per cell with that cell's feed
    /// ID, a context for inflating and building dialogs, and the fragment whose list is reloaded
    /// after changes.
    /// </summary>
    public class EditClickListener : Android.App.Activity, View.IOnClickListener
    {
        Guid FeedID;
        Context context;
        FeedsOrderFragment CurrentFragment;

        public EditClickListener(Guid FeedID, Context BaseContext, FeedsOrderFragment CurrentFragment)
        {
            this.FeedID = FeedID;
            context = BaseContext;
            this.CurrentFragment = CurrentFragment;
        }

        public void OnClick(View V)
        {
            EditFeed();
        }

        /// <summary>
        /// OnClick does not wait for this async void method, and each click fetches again and
        /// inflates a new view, so listeners are always attached to fresh buttons.
        /// </summary>
        public async void EditFeed()
        {
            AlertDialog EditWindow = null;
            String token = await Global.GetToken(true);
            UserFeedView result = await Service.Instance.UserFeed(token, FeedID);

            View inputView = LayoutInflater.From(context).Inflate(Resource.Layout.EditFeedLayout, null);
            EditText titleText = (EditText)inputView.FindViewById(Resource.Id.EditFeedTitle);
            TextView IncludedFeeds = (TextView)(inputView.FindViewById(Resource.Id.EditFeedIncludedFeeds));
            Button colorPickerButton = inputView.FindViewById<Button>(Resource.Id.EditFeedColorPickerButton);
            Button splitFeedsButton = inputView.FindViewById<Button>(Resource.Id.EditFeedSplitFeed);
            Spinner CategoryList = inputView.FindViewById<Spinner>(Resource.Id.EditFeedCategoryList);
            TextView CategoryListTitle = inputView.FindViewById<TextView>(Resource.Id.EditFeedCategoryListTitle);

            UserCategoryCollectionView UserCategoriesRequest = await Service.Instance.UserCategories(token);
            // Without the feed or the user's categories (e.g. offline) no dialog opens; the network
            // toast says why.
            if (result.Feeds == null || UserCategoriesRequest.UserCategories == null)
            {
                Toast toast = Toast.MakeText(Android.App.Application.Context, Resource.String.networkErrorString, ToastLength.Long);
                toast.View.SetBackgroundResource(Resource.Drawable.toast_background);
                toast.Show();
                return;
            }
            // With categories, the spinner lists their titles in service order, so a spinner
            // position is also an index into UserCategories; with none, the spinner and its title
            // are hidden.
            if (UserCategoriesRequest.UserCategories.Count > 0)
            {
                List<string> UserCategoryData = new List<string>();
                foreach (UserCategoryForUserCategoryCollectionView category in UserCategoriesRequest.UserCategories)
                {
                    UserCategoryData.Add(category.Title);
                }
                ArrayAdapter adapter = new ArrayAdapter(context, Resource.Layout.UserCategoryListParentLayout, UserCategoryData.ToArray());
                CategoryList.Adapter = adapter;
            }
            else
            {
                CategoryList.Visibility = ViewStates.Gone;
                CategoryListTitle.Visibility = ViewStates.Gone;
            }

            // Preselects the fragment's current category. CategoryIndex ends at the matching
            // position, or at UserCategories.Count when nothing matches: with three categories and
            // no match it ends at 3 and the spinner stays at 0.
            int CategoryIndex = 0;
            foreach (UserCategoryForUserCategoryCollectionView category in UserCategoriesRequest.UserCategories)
            {
                if (category.ID == CurrentFragment.UserCategoryID)
                {
                    CategoryList.SetSelection(CategoryIndex);
                    break;
                }
                CategoryIndex++;
            }

            splitFeedsButton.Visibility = ViewStates.Gone;
            // currentFeedColor stays null for an empty color, for #222222, or for text
            // Color.ParseColor rejects; a missing # is added first, so "3366CC" parses as
            // "#3366CC", and a null color leaves the button with its layout background.
            Color? currentFeedColor = null;
            try
            {
                if (!String.IsNullOrEmpty(result.Color))
                {
                    if (!result.Color.StartsWith("#"))
                    {
                        result.Color = "#" + result.Color;
                    }
                    if (result.Color != "#222222")
                    {
                        currentFeedColor = Color.ParseColor(result.Color);
                    }
                }
            }
            catch { }

            if (currentFeedColor != null)
            {
                colorPickerButton.SetBackgroundColor(currentFeedColor.Value);
            }
            // The picker starts from the current color or #222222, and each change recolors the
            // button and updates currentFeedColor, which the OK handler later turns back into hex.
            colorPickerButton.Click += delegate
            {
                Color colorstarted = Color.ParseColor("#222222");
                if (currentFeedColor != null)
                {
                    colorstarted = currentFeedColor.Value;
                }
                RoundColorPickerDialog dlg = new RoundColorPickerDialog(context, colorstarted);
                dlg.ColorChanged += delegate (object o, ColorChangedEventArgs args)
                {
                    colorPickerButton.SetBackgroundColor(args.Color);
                    currentFeedColor = args.Color;
                };
                dlg.Show();
            };

            // A feed without its own title is shown with the title of its first included feed.
            string finalTitle = result.Title;
            if (finalTitle == null)
            {
                finalTitle = result.Feeds.First().Title;
            }
            titleText.Text = finalTitle;
            string includedFeedsText = "";
            foreach (FeedViewForUserFeedView feed in result.Feeds)
            {
                includedFeedsText += feed.Title + "\n";
            }
            IncludedFeeds.Text = includedFeedsText;

            // Splitting is offered only when the feed combines more than one included feed;
            // otherwise the button stays Gone as set earlier.
            if (result.Feeds.Count > 1)
            {
                splitFeedsButton.Visibility = ViewStates.Visible;
                splitFeedsButton.Click += delegate (Object b, EventArgs c)
                {
                    AlertDialog.Builder splitFeedsDialog = new AlertDialog.Builder(this.context);

                    splitFeedsDialog.SetMessage("Are you sure you want to split this feed apart into seperate feeds?");
                    splitFeedsDialog.SetNegativeButton("Cancel", (object d, DialogClickEventArgs e) =>
                    {
                        splitFeedsDialog.Dispose(); //Cancel was clicked. Hide window.
                    });
                    splitFeedsDialog.SetPositiveButton("OK", delegate (object f, DialogClickEventArgs g)
                    {
                        Log.Debug("Telmezo", "Splitting Feed");

                        // The split request runs on a background task; on success the fragment
                        // reloads its feeds and both the confirmation and the edit dialog are
                        // closed, while on failure only a debug line is logged.
                        Task.Run(async () => {
                            UserFeedSplitView SplitResult = await Service.Instance.SplitUserFeed(token, FeedID);
                            if (SplitResult.Success)
                            {
                                Log.Debug("Telmezo", "Feed Split Complete");

                                CurrentFragment.PopulateUserFeeds(true);

                                splitFeedsDialog.Dispose(); //Feed split, dismiss dialog.
                                // EditWindow is captured by reference and has been set by
                                // builder.Show at the end of EditFeed, since this handler can only
                                // run once the edit dialog is showing.
                                EditWindow.Dismiss(); //Feed split, dismiss dialog.
                            }
                            else
                            {
                                Log.Debug("Telmezo", "Feed Split Failed");
                            }
                        });
                    });
                    splitFeedsDialog.Show();
                };
            }

            AlertDialog.Builder builder = new AlertDialog.Builder(this.context);

            builder.SetTitle("Edit Feed");
            builder.SetView(inputView);
            builder.SetNegativeButton("Cancel", delegate (Object b, DialogClickEventArgs c)
            {
                builder.Dispose();
            });
            builder.SetPositiveButton("OK", delegate (Object b, DialogClickEventArgs c)
            {
                Log.Debug("Telmezo", "Updating Feed");

                // The save runs on a background task, and builder.Dispose below runs right after
                // the task starts, without waiting for the result.
                Task.Run(async () => {
                    Guid? SelectedUserCategoryID = null;

                    try
                    {
                        if (UserCategoriesRequest.UserCategories != null && UserCategoriesRequest.UserCategories.Count > 0)
                        {
                            // The spinner position indexes UserCategories directly because the
                            // adapter was built from that list in order; if the lookup throws, the
                            // catch leaves SelectedUserCategoryID null.
                            SelectedUserCategoryID = UserCategoriesRequest.UserCategories[CategoryList.SelectedItemPosition].ID;
                            // A view whose category matched no entry keeps its category unless the
                            // user chose another entry than the first.
                            if (CategoryIndex == UserCategoriesRequest.UserCategories.Count && CategoryList.SelectedItemPosition == 0)
                                SelectedUserCategoryID = CurrentFragment.UserCategoryID;
                        }
                    }
                    catch { }

                    string hexColor = null;
                    if (currentFeedColor != null)
                    {
                        // ToArgb gives a signed int; hex formatting of an opaque color yields
                        // eight digits and Substring(2) drops the two alpha digits, so ARGB
                        // 0xFF3366CC becomes "#3366CC". A result of #222222 is sent as null,
                        // matching how that value is read.
                        hexColor = "#" + currentFeedColor.Value.ToArgb().ToString("X").Substring(2);
                        if (hexColor == "#222222")
                        {
                            hexColor = null;
                        }
                    }

                    // The title is read from the field at this point, and the color and category
                    // may each be null.
                    UserFeedEditView EditResult = await Service.Instance.EditFeed(token, FeedID, titleText.Text, hexColor, SelectedUserCategoryID);
                    Log.Debug("Telmezo", FeedID.ToString() + "-->" + titleText.Text + "-->" + hexColor);
                    
                    if (EditResult.Success)
                    {
                        Log.Debug("Telmezo", "Feed Updated");

                        // The current fragment reloads on success; the other fragment is fetched
                        // from the activity's adapter at the spinner position, which requires its
                        // pages to follow the same order as UserCategories.
                        CurrentFragment.PopulateUserFeeds(true);

                        if (CurrentFragment.UserCategoryID != SelectedUserCategoryID) //User moved feed to different category. Reload that category.
                        {
                            ((FeedsOrderFragment)((ManageCategoryFeedsActivity)CurrentFragment.Activity).Adapter.GetItem(CategoryList.SelectedItemPosition)).PopulateUserFeeds(true);
                        }
                    }
                    else
                    {
                        Log.Debug("Telmezo", "Feed Update Failed");
                    }
                });
                builder.Dispose();
            });

            // Show returns the dialog, which the split handler uses to close the edit window after
            // a split.
            EditWindow = builder.Show();
        }
    }
}
