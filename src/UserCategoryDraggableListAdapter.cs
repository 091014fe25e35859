using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Android.Database;
using Android.Support.V4.App;
using Android.Support.V4.Graphics;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Support.V4.Graphics.Drawable;

namespace Telmezo.Droid
{
    public class UserCategoryDraggableListAdapter : BaseAdapter
    {
        public List<UserCategoryViewDraggable> Items = new List<UserCategoryViewDraggable>();
        private CategoriesOrderFragment CurrentFragment;

        private string token;

        private Activity context;
        private float popupx, popupy;

        /// <summary>
        /// These are the item IDs in their current list order, joined with commas. This string is
        /// sent to the server and compared with the fetched order.
        /// </summary>
        public string AllUserCategoriesInOrderDelimited
        {
            get
            {
                List<Guid?> CategoryIDOrder = new List<Guid?>();
                if (Items != null)
                {
                    foreach (var C in Items)
                    {
                        CategoryIDOrder.Add(C.ID);
                    }
                }

                return string.Join(",", CategoryIDOrder.Select(g => g.ToString()).ToArray());
            }
        }

        public UserCategoryDraggableListAdapter(Activity context, CategoriesOrderFragment CurrentFragment, string token)
        {
            this.context = context;
            this.CurrentFragment = CurrentFragment;
            this.token = token;
        }

        public override int Count { get { return Items.Count; } }

        public override Java.Lang.Object GetItem(int position)
        {
            // This assumes every item has an ID; a null ID throws here.
            return Items[position].ID.Value.ToString();
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // The view is kept in a field, so it always points to the most recent row bound.
            view = convertView; // re-use an existing view, if one is available
            if (view == null) // otherwise create a new one
                view = context.LayoutInflater.Inflate(Resource.Layout.ManageCategoriesDraggableRow, parent, false);

            var titleLabel = view.FindViewById<TextView>(Resource.Id.textCategoryTitle);
            titleLabel.Text = Items[position].Title;

            // The ID named "Edit" is wired to delete and the ID named "Delete" to rename, so the
            // listeners follow the layout as it stands.
            var deleteButton = view.FindViewById<ImageButton>(Resource.Id.buttonManageCategoryEdit);
            // A new listener is attached each time the row is bound, so a recycled view acts on
            // the item at its current position.
            deleteButton.SetOnClickListener(new DeleteClickListener(token, Items[position], this.context, CurrentFragment));

            var renameButton = view.FindViewById<ImageButton>(Resource.Id.buttonManageCategoryDelete);
            renameButton.SetOnClickListener(new RenameClickListener(token, Items[position], this.context, CurrentFragment, 
                                                                    titleLabel, new Point((int)popupx, (int)popupy)));

            Items[position].CategoryView = view;

            return view;
        }

        public void ReleaseItems()
        {
            ResetZIndex();
        }

        private View previousView;
        private bool ActionClick = false;
        private bool ItemDragging = false;
        private View view;

        public override bool IsEnabled(int position)
        {
            return true;
        }

        public override bool AreAllItemsEnabled()
        {
            return true;
        }

        /// <summary>
        /// All rows are set back to elevation 0, for example after a drag raised one of them.
        /// </summary>
        public void ResetZIndex()
        {
            for(int i=0;i<Items.Count;i++)
            {
                if (Items[i].CategoryView != null)
                    Items[i].CategoryView.SetZ(0);
            }
        }
    }
}
