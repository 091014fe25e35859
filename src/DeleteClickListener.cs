/*
 * Handles a category row's remove button. It asks for confirmation in a dialog, then removes the
 * category through Service on a background task. On success the owning fragment reloads its list
 * from the server; on failure the first error, if there is one, is shown as a toast.
 */
using Android.App;
using Android.Content;
using System.Threading.Tasks;
using Android.Views;
using Android.Widget;
using System;
using Android.Util;

namespace Telmezo.Droid
{
    public class DeleteClickListener : Activity, View.IOnClickListener
    {
        private string token { get; set; }
        private UserCategoryViewDraggable Item { get; set; }
        private Context context { get; set; }
        private CategoriesOrderFragment CurrentFragment { get; set; }

        /// <summary>
        /// One listener is built for each row bind, holding that row's item and the fragment to
        /// refresh.
        /// </summary>
        public DeleteClickListener(string token, UserCategoryViewDraggable Item, Context BaseContext, CategoriesOrderFragment CurrentFragment)
        {
            this.token = token;
            this.Item = Item;
            this.context = BaseContext;

            this.CurrentFragment = CurrentFragment;
        }

        public void OnClick(View V)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(context);
            builder.SetMessage("Are you sure you want to remove this category? Any feeds in this category will become uncategorized.");
            builder.SetNegativeButton("Cancel", (b, c) =>
            {
                // Cancel only disposes the builder; nothing is sent.
                builder.Dispose();
            });

            builder.SetPositiveButton("OK", delegate (object b, DialogClickEventArgs c)
            {
                Log.Debug("Telmezo", "Removing Category");

                System.Threading.Tasks.Task.Run(async () =>
                {
                    // Item.ID.Value needs a non-null ID, and the list only holds categories that
                    // have an ID.
                    RemoveUserCategoryView RemoveResult = await Service.Instance.RemoveUserCategories(this.token, this.Item.ID.Value.ToString());

                    if (RemoveResult.Success == true)
                    {
                        Log.Debug("Telmezo", "Category Removed");
                        // Refresh true forces a fetch, so the removed category leaves the list.
                        CurrentFragment.PopulateUserCategories(true);
                        builder.Dispose();
                    }
                    else
                    {
                        Log.Debug("Telmezo", "Category Removal Failed");

                        // Only the first error message is shown, posted to the UI thread.
                        if (RemoveResult.Errors.Count > 0)
                        {
                            Android.App.Application.SynchronizationContext.Post(_ =>
                            {
                                var toast = Toast.MakeText(Android.App.Application.Context, RemoveResult.Errors[0].Message, ToastLength.Long);
                                toast.View.SetBackgroundResource(Resource.Color.telmezoorange);

                                toast.Show();
                            }, null);
                        }
                    }
                });
            });
            builder.Show();
        }
    }
}
