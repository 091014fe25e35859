/*
 * One row of the order list: category ID, title and its bound row view.
 */
using Android.Views;
using System;

namespace Telmezo.Droid
{
    public class UserCategoryViewDraggable
    {
        public Guid? ID { get; set; }
        public string Title { get; set; }
        public View CategoryView { get; set; }
    }
}
