/*
 * This part of UserCategoryDraggableListAdapter reports every position as enabled. It also puts
 * each item's CategoryView back to Z elevation 0 when items are released.
 */
using Android.Views;
using Android.Widget;

namespace Telmezo.Droid
{
    public partial class UserCategoryDraggableListAdapter : BaseAdapter
    {
        private float popupx, popupy;

        /// <summary>
        /// Releasing does nothing more than reset the Z elevation of the rows.
        /// </summary>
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

        public void ResetZIndex()
        {
            // Items whose CategoryView is null are skipped.
            for(int i=0;i<Items.Count;i++)
            {
                if (Items[i].CategoryView != null)
                    Items[i].CategoryView.SetZ(0);
            }
        }
    }
}
