/*
 * Opens a dialog, prefilled with the current title, to rename an existing user category. On OK, a
 * non-blank trimmed title is sent to the service on a background task. On success the owning
 * fragment reloads its categories; on failure the first returned error is shown as a toast.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Telmezo.Droid
{
	public class CategoryEditClickListener : Activity, View.IOnClickListener
	{
		string token { get; set; }
		UserCategoryViewDraggable Item { get; set; }
		Context context { get; set; }
		CategoriesOrderFragment CurrentFragment { get; set; }

		/// <summary>
		/// The dialog view is inflated and the dialog built from the passed context, not from this
		/// object.
		/// </summary>
		public CategoryEditClickListener(string token, UserCategoryViewDraggable Item, Context BaseContext, CategoriesOrderFragment CurrentFragment)
		{
			this.token = token;
			this.Item = Item;
			context = BaseContext;
			this.CurrentFragment = CurrentFragment;
		}
		public void OnClick(View V) {
			View view = LayoutInflater.From(context).Inflate(Resource.Layout.add_category_dialog, null);
			EditText title = (EditText)view.FindViewById(Resource.Id.add_category_dialog_title);
			title.Text = Item.Title;

			Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(context);
			builder.SetTitle("Edit Category");
			builder.SetView(view);

			builder.SetNegativeButton("Cancel", delegate { builder.Dispose(); });

			builder.SetPositiveButton("OK", delegate
			{
				Log.Debug("Telmezo", "Adding Category");
				// A blank or whitespace-only title sends nothing, and the dialog simply closes.
				if( !string.IsNullOrEmpty(title.Text.Trim()))
				  Task.Run(async () => 
         {
							// Item.ID.Value requires the item to carry an ID; the request runs off
							// the UI thread inside Task.Run.
							EditUserCategoryView EditResult = await Service.Instance.EditUserCategory(token, Item.ID.Value, title.Text.Trim());
							if (EditResult.Success)
							{
								Log.Debug("Telmezo", "Category Edited");
								// Reloading the owning fragment's categories makes the renamed
								// title appear in its list.
								CurrentFragment.PopulateUserCategories(true);
								builder.Dispose();
							}
							else
							{
								Log.Debug("Telmezo", "Category Edit Failed");
								// On failure only the first error is shown; with no errors the
								// user sees nothing. The toast is posted to the UI thread.
								if (EditResult.Errors.Count > 0)
								{
									Application.SynchronizationContext.Post(_ =>
									{
										Toast toast = Toast.MakeText(Application.Context, EditResult.Errors[0].Message, ToastLength.Long);
										toast.View.SetBackgroundResource(Resource.Color.toast);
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
