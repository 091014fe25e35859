/*
 * Lists the feeds of one user category in a draggable list, lets the user check feeds to remove or
 * merge, and saves the order to the service after the list changes. UserFeedCollection holds the
 * order last received from the service, and the adapter holds the order on screen. SaveFeedOrder
 * sends the adapter's order only when the two differ. An observer on the adapter calls
 * SaveFeedOrder(true) on every data set change, and that method waits 500 ms before saving,
 * restarting the wait while changes keep arriving. The collection, token and category are kept in
 * the instance state, so a recreated fragment can show the list without fetching.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.App;
using Android.Runtime;
using Android.Database;
using Android.Graphics;
using Android.Util;
using Android.Gestures;
using Android.Views.Animations;
using Android.Graphics.Drawables;
using System.Threading;
using Android.Graphics.Drawables.Shapes;
using Newtonsoft.Json;

namespace Telmezo.Droid
{

    public class FeedsOrderFragment : Android.Support.V4.App.Fragment
    {
        public UserFeedCollectionView UserFeedCollection;

        public string token;
        /// <summary>
        /// Comma-joined feed IDs in the order the service last returned them, or an empty string
        /// when no collection is loaded. SaveFeedOrder compares this with the adapter's order
        /// string to decide whether to send anything.
        /// </summary>
        public string UserFeedOrderFromDatabase
        {
            get
            {
                List<Guid> UserFeedIDs = new List<Guid>();
                if (UserFeedCollection != null && UserFeedCollection.UserFeeds != null)
                {
                    foreach (UserFeedView feed in UserFeedCollection.UserFeeds)
                        UserFeedIDs.Add(feed.ID);
                }
                return string.Join(",", UserFeedIDs.Select(g => g.ToString()).ToArray());
            }
        }
        /// <summary>
        /// State for SaveFeedOrder. OrderUpdating is true while a save request is in flight, and
        /// OrderUpdatePending is true while a wait is running. OrderRequestMadeWhileUpdating
        /// records a change that arrived during a request, so another pass runs after it.
        /// PendingOrderSaveTimer counts waits, not time, and a change during a wait resets it to
        /// zero.
        /// </summary>
        private bool OrderUpdating = false;
        private bool OrderUpdatePending = false;
        private bool OrderRequestMadeWhileUpdating = false;
        private int PendingOrderSaveTimer;

        public DraggableListView List;
        DraggableListAdapter Adapter;

        Button RemoveButton;
        Button MergeButton;
        RelativeLayout ActionButtons;

        ImageButton NoFeedsButton;
        TextView NoFeedsText;
        LinearLayout NoFeedsArea;
        public Guid? UserCategoryID;
        public FeedsOrderFragment() { }

        public FeedsOrderFragment(string token, Guid? UserCategoryID)
        {
            this.token = token;
            this.UserCategoryID = UserCategoryID;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Android.Util.Log.Debug("Telmezo", "Order Fragment Created");

            // The collection is restored from JSON so that PopulateUserFeeds can show it without
            // fetching again; the category too, as the parameterless constructor leaves it null.
            if (savedInstanceState != null) {
                String Collection = savedInstanceState.GetString("UserFeedCollection");
                if (!string.IsNullOrEmpty(Collection))
                {
                    UserFeedCollection = JsonConvert.DeserializeObject<UserFeedCollectionView>(Collection);
                }
                token = savedInstanceState.GetString("Token");
                String CategoryID = savedInstanceState.GetString("UserCategoryID");
                if (!string.IsNullOrEmpty(CategoryID))
                    UserCategoryID = Guid.Parse(CategoryID);
            }

            View view = inflater.Inflate(Resource.Layout.activity_feed_order, container, false);
            List = view.FindViewById<DraggableListView>(Resource.Id.list);
            RemoveButton = view.FindViewById<Button>(Resource.Id.removeButton);
            MergeButton = view.FindViewById<Button>(Resource.Id.mergeButton);
            ActionButtons = view.FindViewById<RelativeLayout>(Resource.Id.actionButtons);

            NoFeedsArea = view.FindViewById<LinearLayout>(Resource.Id.noFeedsArea);
            NoFeedsText = view.FindViewById<TextView>(Resource.Id.noFeedsText);
            NoFeedsButton = view.FindViewById<ImageButton>(Resource.Id.addFeedButton);

            // The empty-state views and the action buttons start hidden. PopulateUserFeeds shows
            // the empty state when there are no feeds, and CheckClickListener shows the buttons on
            // row taps.
            NoFeedsArea.Visibility = ViewStates.Gone;
            NoFeedsText.Visibility = ViewStates.Gone;
            NoFeedsButton.Visibility = ViewStates.Gone;
            ActionButtons.Visibility = ViewStates.Gone;

            NoFeedsText.Click += (b, c) =>
            {
                AddFeed();
            };
            NoFeedsButton.Click += (b, c) =>
            {
                AddFeed();
            };

            // Sends the checked feeds, comma-joined, off the UI thread, and fetches the list again
            // on success. PopulateUserFeeds is not awaited, so the posted reset of the buttons and
            // padding can run before the new rows arrive.
            RemoveButton.Click += (o, e) =>
            {
                string FeedsToRemoveDelimited = string.Join(",", Adapter.AllUserFeedsSelected);
                Android.Util.Log.Debug("Telmezo", "Removing: " + FeedsToRemoveDelimited);
                Task.Run(async () =>
                {
                    UserFeedRemoveView RemoveResult = await Service.Instance.RemoveUserFeeds(this.token, FeedsToRemoveDelimited);
                    Android.Util.Log.Debug("Telmezo", "Removing Result:" + RemoveResult.Success);

                    if (RemoveResult.Success)
                        this.PopulateUserFeeds(true);

                    Application.SynchronizationContext.Post(_ =>
                    {
                        this.ActionButtons.Visibility = ViewStates.Gone;
                        this.List.SetPadding(0, 0, 0, 0);
                        this.Adapter.NotifyDataSetChanged();
                    }, null);
                });
            };

            // Same flow as removal, using the merge request instead.
            MergeButton.Click += (o, e) =>
            {
                string FeedsToMergeDelimited = string.Join(",", Adapter.AllUserFeedsSelected);
                Android.Util.Log.Debug("Telmezo", "Merging: " + FeedsToMergeDelimited);
                Task.Run(async () =>
                {
                    UserFeedMergeView MergeResult = await Service.Instance.MergeUserFeeds(this.token, FeedsToMergeDelimited);
                    Android.Util.Log.Debug("Telmezo", "Removing Result:" + MergeResult.Success);

                    if (MergeResult.Success)
                        this.PopulateUserFeeds(true);

                    Application.SynchronizationContext.Post(_ =>
                    {
                        this.ActionButtons.Visibility = ViewStates.Gone;
                        this.List.SetPadding(0, 0, 0, 0);
                        this.Adapter.NotifyDataSetChanged();
                    }, null);
                });

            };

            // The adapter must exist before the observer is registered and before
            // PopulateUserFeeds runs, since that method returns early without it.
            Adapter = new DraggableListAdapter(this.Activity, this);
            List.Adapter = Adapter;

            // Every NotifyDataSetChanged on the adapter, including those from row taps, remove,
            // merge and repopulating, ends up in SaveFeedOrder(true).
            var observer = new NotificatingDataSetObserver(() =>
            {
                Android.Util.Log.Debug("Telmezo", "Order changed!");
                SaveFeedOrder(true);
            });
            List.Adapter.RegisterDataSetObserver(observer);
            List.Divider = TelmezoTheme.Instance.Divider;
            PopulateUserFeeds(false);
            return view;
        }

        
        /// <summary>
        /// Hands off to the host activity; the cast throws if the fragment is hosted by any other
        /// activity type.
        /// </summary>
        public void AddFeed()
        {
            ManageCategoryFeedsActivity activity = (ManageCategoryFeedsActivity)Activity;
            activity.AddFeed();
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutString("UserFeedCollection", JsonConvert.SerializeObject(this.UserFeedCollection));
            outState.PutString("Token", this.token);
            // A null UserCategoryID becomes an empty string here, which OnCreateView skips when
            // reading it back.
            outState.PutString("UserCategoryID", this.UserCategoryID.ToString());
        }

        /// <summary>
        /// Loads the feeds and rebuilds the adapter's rows. A fetch happens only when Refresh is
        /// true or no collection is loaded, so a restored collection is shown as it is. Rows are
        /// built on the calling thread, but the adapter and views are changed only inside the
        /// callback posted to the UI thread.
        /// </summary>
        public async void PopulateUserFeeds(bool Refresh)
        {
            if ((this.UserFeedCollection == null || this.UserFeedCollection.UserFeeds == null) || Refresh)
            {
                Android.Util.Log.Debug("Telmezo", "Fetching Feeds");
                this.UserFeedCollection = await Service.Instance.UserFeeds(this.token, this.UserCategoryID);
            }

            // After a remove, merge or edit this runs on a Task.Run thread, so the toast is posted
            // to the UI thread.
            if (this.UserFeedCollection == null || this.UserFeedCollection.NetworkError || this.UserFeedCollection.UserFeeds == null)
            {
                Application.SynchronizationContext.Post(_ =>
                {
                    Toast toast = Android.Widget.Toast.MakeText(Application.Context, Resource.String.networkErrorString, ToastLength.Long);
                    toast.View.SetBackgroundResource(Resource.Drawable.toast_background);
                    toast.Show();
                }, null);

                return;
            }

            Android.Util.Log.Debug("Telmezo", "Populating " + this.UserFeedCollection.UserFeeds.Count() + " items");
            List<UserFeedViewDraggable> NewItems = new List<UserFeedViewDraggable>();
            foreach (UserFeedView feed in this.UserFeedCollection.UserFeeds) 
            {
                NewItems.Add(new UserFeedViewDraggable()
                {
                    Fragment = this,
                    ID = feed.ID,
                    Title = feed.Title,
                    Checked = false,
                    Color = feed.Color
                });
                
            }
            if (this.Adapter == null)
                return;
            Application.SynchronizationContext.Post(_ =>
            {
                if (NewItems.Count == 0)
                {

                    NoFeedsButton.Visibility = ViewStates.Visible;
                    NoFeedsText.Visibility = ViewStates.Visible;
                    NoFeedsArea.Visibility = ViewStates.Visible;
                }
                else
                {
                    NoFeedsButton.Visibility = ViewStates.Gone;
                    NoFeedsText.Visibility = ViewStates.Gone;
                    NoFeedsArea.Visibility = ViewStates.Gone;
                }

                // Old rows are unchecked before they are dropped, and new rows start unchecked, so
                // a repopulate clears the selection. The notify call also triggers
                // SaveFeedOrder(true) through the observer.
                foreach (UserFeedViewDraggable item in this.Adapter.Items)
                {
                    item.Checked = false;
                }
                this.Adapter.Items.Clear();
                this.Adapter.Items.AddRange(NewItems);
                this.Adapter.NotifyDataSetChanged();
                this.List.InvalidateViews();
                this.List.RefreshDrawableState();
            }, null);
        }

        /// <summary>
        /// Debounces order saves. For example, a change calls this with FirstRun true; the counter
        /// goes from 0 to 1 and a 500 ms wait starts. If no change arrives, the counter is still 1
        /// after the wait and the save proceeds. If a change arrives mid-wait, that call only
        /// resets the counter to 0. The first wait then finds 0 and calls itself with FirstRun
        /// false, which raises the counter to 1 and waits another 500 ms.
        /// </summary>
        public async void SaveFeedOrder(bool FirstRun)
        {
            // A change during an in-flight request is only recorded, and the pass is rerun once
            // the request ends.
            if (this.OrderUpdating) {
                this.OrderRequestMadeWhileUpdating = true;
                return;
            }

            if (FirstRun && this.OrderUpdatePending)
            {
                this.PendingOrderSaveTimer = 0;
                return;
            }

            // The counter and pending flag are set on the calling (UI) thread before the wait, so a
            // change right behind this one already finds the wait pending.
            this.PendingOrderSaveTimer++;
            this.OrderUpdatePending = true;
            await Task.Run(() =>
            {
                Thread.Sleep(500);

            });

            if (this.PendingOrderSaveTimer == 1)
            {
                this.OrderUpdating = true;

                // A request is sent only when the on-screen order differs from the last order from
                // the service. After a successful save the collection is fetched again, so the
                // next comparison uses the new server order. Errors are only logged.
                if (this.UserFeedOrderFromDatabase != this.Adapter.AllUserFeedsInOrderDelimited) {

                    UserFeedOrderView OrderResult = await Service.Instance.EditUserFeedOrder(this.token, this.Adapter.AllUserFeedsInOrderDelimited);

                    Android.Util.Log.Debug("Telmezo", "Saved Feed Order: " + OrderResult.Success);

                    if (OrderResult.Success)
                        this.UserFeedCollection = await Service.Instance.UserFeeds(this.token, this.UserCategoryID);

                    if (OrderResult.Errors != null)
                    {
                        foreach (Error error in OrderResult.Errors)
                        {
                            Android.Util.Log.Debug("Telmezo", error.Message);
                        }
                    }
                }
                // The flags and counter are reset before any rerun, so the rerun starts a fresh
                // wait with FirstRun true.
                this.OrderUpdating = false;
                this.OrderUpdatePending = false;
                this.PendingOrderSaveTimer = 0;
                if (this.OrderRequestMadeWhileUpdating)
                {
                    this.OrderRequestMadeWhileUpdating = false;
                    this.SaveFeedOrder(true);
                }

            }
            else
            {
                this.SaveFeedOrder(false);
            }
        }

    }
}
