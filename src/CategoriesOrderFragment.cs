/*
 * Shows the user's categories in a draggable list, loads them from Service, and saves a new order
 * to the server after the user drags rows. OnCreateView must build the adapter before
 * PopulateUserCategories runs, because population stops when Adapter is null. Every adapter data
 * change reaches SaveCategoryOrder through a data set observer, including the refill done by
 * PopulateUserCategories. That method waits until changes stop for 500 ms and calls the service
 * only when the adapter's order differs from the loaded one. When the list is empty, an add area
 * calls back into the owning ManageCategoriesActivity.
 */
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using Android.Support.V4.App;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;

using Android.Database;
using System.Threading;
using Android.App;

namespace Telmezo.Droid
{
    public class CategoriesOrderFragment : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Last collection read from the service. It is also the baseline that
        /// UserCategoryOrderFromDatabase compares against, and it is written into saved instance
        /// state as JSON.
        /// </summary>
        public UserCategoryCollectionView UserCategoryCollection;

        public string token;
        /// <summary>
        /// Counts the waits started in SaveCategoryOrder. A save happens only when a wait ends with
        /// the count at exactly 1, and any change during a wait resets it to 0.
        /// </summary>
        private int PendingOrderSaveTimer = 0;
        /// <summary>
        /// True while a save call to the service is in flight; requests that arrive then are only
        /// flagged.
        /// </summary>
        private bool OrderUpdating = false;
        /// <summary>
        /// True from the start of a wait until the save finishes, so a change during the wait
        /// resets the counter instead of starting a second wait.
        /// </summary>
        private bool OrderUpdatePending = false;
        /// <summary>
        /// Set when a request arrives during a save, so one more save check runs after it ends.
        /// </summary>
        private bool OrderRequestMadeWhileUpdating = false;

        private DraggableListView List;
        private UserCategoryDraggableListAdapter Adapter;

        private ImageButton NoCategoriesButton;
        private TextView NoCategoriesText;
        private LinearLayout NoCategoriesArea;

        #region "Accessors"
        /// <summary>
        /// IDs of the loaded collection joined with commas in their stored order; for example, two
        /// categories give "id1,id2", and a null collection gives an empty string. The format
        /// matches the adapter's AllUserCategoriesInOrderDelimited, so the two can be compared as
        /// strings.
        /// </summary>
        public string UserCategoryOrderFromDatabase
        {
            get
            {
                List<Guid?> CategoryIDOrder = new List<Guid?>();
                if (UserCategoryCollection != null && UserCategoryCollection.UserCategories != null)
                {
                    foreach (var C in UserCategoryCollection.UserCategories)
                    {
                        CategoryIDOrder.Add(C.ID);
                    }
                }

                return string.Join(",", CategoryIDOrder.Select(g => g.ToString()).ToArray());
            }
        }
        #endregion

        #region "Constructors"
        /// <summary>
        /// Used when the fragment is recreated; the token then comes back from the saved bundle in
        /// OnCreateView.
        /// </summary>
        public CategoriesOrderFragment() { }

        public CategoriesOrderFragment(string token)
        {
            this.token = token;
        }
        #endregion

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Log.Debug("Telmezo", "Creating categories view");

            // Restores the collection and token written by OnSaveInstanceState, so
            // PopulateUserCategories can fill the list without a fetch.
            if (savedInstanceState != null)
            {
                string UserCategoryCollectionString = savedInstanceState.GetString("UserCategoryCollection");
                if (!string.IsNullOrEmpty(UserCategoryCollectionString))
                {
                    UserCategoryCollection = JsonConvert.DeserializeObject<UserCategoryCollectionView>(UserCategoryCollectionString);
                }

                token = savedInstanceState.GetString("Token");
            }

            var view = inflater.Inflate(Resource.Layout.CategoriesOrderFragment, container, false);

            // Order List
            List = view.FindViewById<DraggableListView>(Resource.Id.managecategories_listview);

            NoCategoriesArea = view.FindViewById<LinearLayout>(Resource.Id.managecategories_nocategoriesarea);
            NoCategoriesText = view.FindViewById<TextView>(Resource.Id.managecategories_nocategoriesarea_text);
            NoCategoriesButton = view.FindViewById<ImageButton>(Resource.Id.managecategories_nocategoriesarea_button);

            // The empty-state area stays hidden until PopulateUserCategories finds no categories.
            NoCategoriesText.Visibility = ViewStates.Gone;
            NoCategoriesButton.Visibility = ViewStates.Gone;
            NoCategoriesArea.Visibility = ViewStates.Gone;

            NoCategoriesText.Click += delegate
            {
                AddCategory();
            };

            NoCategoriesButton.Click += delegate
            {
                AddCategory();
            };

            Adapter = new UserCategoryDraggableListAdapter(this.Activity, this, token);
            List.Adapter = Adapter;

            // Fires on every NotifyDataSetChanged of the adapter, whether it comes from a drag
            // swap or from a refill.
            var ListDataSetObserver = new NotificatingDataSetObserver(() =>
            {
                Log.Debug("Telmezo", "Order changed!");
                SaveCategoryOrder(true);
            });

            List.Adapter.RegisterDataSetObserver(ListDataSetObserver);

            // Populate Data
            PopulateUserCategories(false);

            return view;
        }

        public void AddCategory()
        {
            var cActivity = (ManageCategoriesActivity)this.Activity;
            cActivity.ShowAddCategoryWindow();
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutString("UserCategoryCollection", JsonConvert.SerializeObject(this.UserCategoryCollection));
            outState.PutString("Token", token);
        }

        public async void PopulateUserCategories(bool Refresh)
        {
            // Fetches only when nothing is loaded or a refresh is asked for; otherwise the
            // restored collection is reused.
            if ((this.UserCategoryCollection == null || this.UserCategoryCollection.UserCategories == null) || Refresh == true)
            {
                Log.Debug("Telmezo", "Fetching Feeds");
                this.UserCategoryCollection = await Service.Instance.UserCategories(token);

                // On a network error the method returns early and the list is left unchanged. After
                // an add, rename or remove this runs on a Task.Run thread, so the toast is posted to
                // the UI thread.
                if (UserCategoryCollection.NetworkError == true)
                {
                    Android.App.Application.SynchronizationContext.Post(_ =>
                    {
                        var toast = Toast.MakeText(Android.App.Application.Context, Resource.String.networkerror, ToastLength.Long);
                        toast.View.SetBackgroundResource(Resource.Color.telmezoorange);

                        toast.Show();
                    }, null);
                    return;
                }
            }

            // add items to adapter
            Log.Debug("Telmezo", "Populating " + UserCategoryCollection.UserCategories.Count().ToString() + " items!!!");

            var NewItems = new List<UserCategoryViewDraggable>();
            // Categories without an ID are left out of the list. The items are built here and
            // handed to the UI thread below.
            foreach (var category in this.UserCategoryCollection.UserCategories.Where(c => c.ID != null))
            {
                NewItems.Add(new UserCategoryViewDraggable { ID = category.ID, Title = category.Title });
                Log.Debug("Telmezo", category.Title);
            }

            // Before OnCreateView has built the adapter there is nothing to fill.
            if (Adapter == null) return;

            Android.App.Application.SynchronizationContext.Post(_ =>
            {
                if (NewItems.Count == 0)
                {
                    NoCategoriesButton.Visibility = ViewStates.Visible;
                    NoCategoriesText.Visibility = ViewStates.Visible;
                    NoCategoriesArea.Visibility = ViewStates.Visible;
                }
                else
                {
                    NoCategoriesButton.Visibility = ViewStates.Gone;
                    NoCategoriesText.Visibility = ViewStates.Gone;
                    NoCategoriesArea.Visibility = ViewStates.Gone;
                }

                // The refill notifies the observer, so SaveCategoryOrder runs next, and it
                // compares the two orders before calling the service.
                Adapter.Items.Clear();
                Adapter.Items.AddRange(NewItems);
                Adapter.NotifyDataSetChanged();

                List.InvalidateViews();
                List.RefreshDrawableState();
            }, null);
        }

        /// <summary>
        /// Debounced save. Trace: a swap calls with FirstRun true, the counter becomes 1 and a 500
        /// ms wait starts. A second swap 300 ms later finds a wait pending and sets the counter to
        /// 0. When the first wait ends the counter is 0, so the method calls itself with FirstRun
        /// false. The counter goes back to 1 and another 500 ms wait runs; with no further change,
        /// the save then goes ahead.
        /// </summary>
        public async void SaveCategoryOrder(bool FirstRun)
        {
            if (OrderUpdating == true)
            {
                OrderRequestMadeWhileUpdating = true;
                return;
            }

            if (FirstRun 
                && OrderUpdatePending)
            {
                PendingOrderSaveTimer = 0;
                return;
            }           

            // The counter and the pending flag are set here on the calling (UI) thread, before the
            // wait, so a request right behind this one already finds the wait pending.
            PendingOrderSaveTimer++;
            OrderUpdatePending = true;

            await Task.Run(() =>
            {
                Thread.Sleep(500);
            });

            // A counter of 1 means no change arrived during the wait.
            if (PendingOrderSaveTimer == 1)
            {
                OrderUpdating = true;

                // No service call is made when the adapter order matches the loaded order.
                if (UserCategoryOrderFromDatabase != Adapter.AllUserCategoriesInOrderDelimited)
                {
                    Log.Debug("Telmezo", "Saving order -->" + Adapter.AllUserCategoriesInOrderDelimited);

                    UserCategoryOrderView OrderResult = await Service.Instance.EditUserCategoryOrder(this.token, this.Adapter.AllUserCategoriesInOrderDelimited);
                    Log.Debug("Telmezo", "Saved Category Order: " + OrderResult.Success);

                    if (OrderResult.Success == true)
                    {
                        // Reloads the collection so the new order becomes the baseline for later
                        // comparisons.
                        UserCategoryCollection = await Service.Instance.UserCategories(this.token);
                    }
                    if (OrderResult.Errors != null)
                    {
                        foreach (Error error in OrderResult.Errors)
                        {
                            Log.Debug("Telmezo", error.Message);
                        }
                    }
                }

                // All flags are cleared together, and only after the service calls have finished.
                OrderUpdating = false;
                OrderUpdatePending = false;
                PendingOrderSaveTimer = 0;

                if (OrderRequestMadeWhileUpdating == true)
                {
                    OrderRequestMadeWhileUpdating = false;
                    // A single extra pass covers any number of requests made during the save.
                    SaveCategoryOrder(true);
                }
            }
            else
            {
                // Another change came in during the wait, so a fresh wait starts with FirstRun
                // false, which keeps the pending check from stopping it.
                this.SaveCategoryOrder(false);
            }
        }
    }
}
