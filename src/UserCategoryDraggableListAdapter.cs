/*
 * Backs the draggable category list: Items holds the rows in the user's chosen order, and GetView
 * binds each row's title and its edit and remove listeners. SwapItems moves two rows and notifies,
 * which reaches the fragment's data set observer and so starts a debounced order save. The row at
 * mMobileCellPosition is drawn invisible.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telmezo.Droid
{
	public partial class UserCategoryDraggableListAdapter : BaseAdapter, IDraggableListAdapter
	{
		public List<UserCategoryViewDraggable> Items { get; set; }
		CategoriesOrderFragment CurrentFragment;
		Activity context;
		private string token { get; set; }

		/// <summary>
		/// Row IDs joined with commas in list order, such as "id1,id2", in the same format as the
		/// fragment's UserCategoryOrderFromDatabase.
		/// </summary>
		public string AllUserCategoriesInOrderDelimited
		{
			get
			{
				List<Guid?> allCategoriesIDs = new List<Guid?>();
				foreach (var category in Items)
				{
					allCategoriesIDs.Add(category.ID);
				}
				return string.Join(",", allCategoriesIDs.Select(g => g.ToString()).ToArray());
			}
		}
		public int mMobileCellPosition { get; set; }

		public UserCategoryDraggableListAdapter(Activity context, CategoriesOrderFragment CurrentFragment, string token)
			: base()
		{
			Items = new List<UserCategoryViewDraggable>();
			this.context = context;
			this.CurrentFragment = CurrentFragment;
			// int.MinValue matches no position, so no row is hidden at first.
			mMobileCellPosition = int.MinValue;
			this.token = token;
		}
		public override Java.Lang.Object GetItem(int position)
		{
			// Returns the position, not the item.
			return position;
		}

		public override long GetItemId(int position)
		{
			return position;
		}
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			UserCategoryViewDraggable item = Items[position];
			// The item keeps the row view it was last bound to. A passed-in view is reused as
			// given, and a new one is inflated only when none is passed.
			item.CategoryView = convertView;

			if (item.CategoryView == null)
			{
				item.CategoryView = context.LayoutInflater.Inflate(Resource.Layout.manage_category_row, parent, false);
			}
			ImageButton edit = item.CategoryView.FindViewById<ImageButton>(Resource.Id.manage_category_row_ImageButtonEdit);
			// New listeners are made on every bind so they refer to the item now shown in this
			// row.
			edit.SetOnClickListener(new CategoryEditClickListener(token, item, this.context, this.CurrentFragment));

			ImageButton delete = item.CategoryView.FindViewById<ImageButton>(Resource.Id.manage_category_row_ImageButtonRemove);
			delete.SetOnClickListener(new DeleteClickListener(token, item, this.context, this.CurrentFragment));

			TextView categoryhorizontaltitle = item.CategoryView.FindViewById<TextView>(Resource.Id.manage_category_row_CategoryHorizontalTitle);
			categoryhorizontaltitle.Text = Items[position].Title;

			if (mMobileCellPosition == position)
			{
				item.CategoryView.Visibility = ViewStates.Invisible;
			}
			else
			{
				item.CategoryView.Visibility = ViewStates.Visible;
			}

			// Clears any vertical offset left on a reused view.
			item.CategoryView.TranslationY = 0;
			Log.Debug("Telmezo", "Getting View");
			return item.CategoryView;
		}

		public override int Count
		{
			get { return Items.Count; }
		}

		public void SwapItems(int indexOne, int indexTwo)
		{
			// grab a temp variable of one of the items
			UserCategoryViewDraggable tempItem = Items[indexOne];

			Items[indexOne] = Items[indexTwo];
			Items[indexTwo] = tempItem;
			// The moved item now sits at indexTwo, so that row stays hidden.
			mMobileCellPosition = indexTwo;
			NotifyDataSetChanged();
		}
	}
}
