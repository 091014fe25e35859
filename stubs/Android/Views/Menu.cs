// Part of the Android stand-in: menus (IMenu, IMenuItem, MenuInflater reading Resources/menu) and windows (Window, SoftInput...).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.StandIn;

namespace Android.Views
{
    public partial interface IMenuItem : Android.Runtime.IJavaObject
    {
        int ItemId { get; }
        IMenuItem SetVisible(bool visible);
        IMenuItem SetTitle(Java.Lang.ICharSequence title);
    }

    public partial interface IMenu : Android.Runtime.IJavaObject
    {
        IMenuItem Add(int groupId, int itemId, int order, Java.Lang.ICharSequence title);
        IMenuItem FindItem(int id);
    }

    public static partial class IMenuItemExtensions
    {
        public static IMenuItem SetTitle(this IMenuItem menuItem, string title) => menuItem.SetTitle(new Java.Lang.String(title));
    }

    public partial class MenuInflater : Java.Lang.Object
    {
        static readonly XNamespace A = "http://schemas.android.com/apk/res/android";

        public MenuInflater(Context context) { }

        public virtual void Inflate(int menuRes, IMenu menu)
        {
            var path = ResourceTable.FindResourceFile("menu", menuRes);
            if (path == null) throw new InvalidOperationException("menu resource not found: " + (ResourceTable.NameOf(menuRes) ?? menuRes.ToString()));
            int order = 0;
            // Every item at any depth goes flat into this menu, with group 0 and order by
            // position; Android makes submenus from nested menus and reads group ids and
            // orderInCategory.
            foreach (var item in XDocument.Load(path).Descendants().Where(e => e.Name.LocalName == "item"))
            {
                var idText = (string)item.Attribute(A + "id") ?? "";
                var id = idText.StartsWith("@") ? ResourceTable.IdOf("id", idText.Substring(idText.IndexOf('/') + 1)) : 0;
                var title = ResourceTable.ResolveText((string)item.Attribute(A + "title") ?? "");
                var added = menu.Add(0, id, order++, new Java.Lang.String(title));
                if ((string)item.Attribute(A + "visible") == "false") added.SetVisible(false);
            }
        }
    }

    public enum SoftInput
    {
        StateHidden = 2,
    }

    public enum WindowFeatures { NoTitle = 1 }

    public partial interface IWindowManager : Android.Runtime.IJavaObject { }

    internal sealed class WindowManagerImpl : Java.Lang.Object, IWindowManager { }

    public partial class WindowManagerLayoutParams : Java.Lang.Object
    {
        public int WindowAnimations { get; set; }
        public SoftInput SoftInputMode { get; set; }
    }

    public partial class Window : Java.Lang.Object
    {
        readonly Context context;
        public Window(Context context) { this.context = context; }
        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();
        public void SetSoftInputMode(SoftInput mode) => Attributes.SoftInputMode = mode;
        /// <summary>
        /// Always true here; Android can refuse a feature and throws once content has been added.
        /// </summary>
        public bool RequestFeature(WindowFeatures featureId) => true;
    }
}

namespace Android.Support.V7.View.Menu
{
    using Android.Views;

    /// <summary>The stand-in's menu: an ordered list of items.</summary>
    public partial class MenuBuilder : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItemImpl> Items = new List<MenuItemImpl>();

        public MenuBuilder(Context context) { }

        public IMenuItem Add(int groupId, int itemId, int order, Java.Lang.ICharSequence title)
        {
            var item = new MenuItemImpl(groupId, itemId, order, title?.ToString());
            // Items stay in the order they were added, whatever the order argument; Android's
            // MenuBuilder inserts each item by its order.
            Items.Add(item);
            return item;
        }

        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);
        public bool HasVisibleItems => Items.Any(i => i.IsVisible);

        /// <summary>Finds a visible item by its id name or its title (case-insensitive).</summary>
        internal MenuItemImpl Find(string idOrTitle) => Items.FirstOrDefault(i => i.IsVisible &&
            (string.Equals(ResourceTable.NameOf(i.ItemId), idOrTitle, StringComparison.OrdinalIgnoreCase) || string.Equals(i.Title, idOrTitle, StringComparison.OrdinalIgnoreCase)));

        internal string Describe() => string.Join(" | ", Items.Where(i => i.IsVisible).Select(i => i.Title + " [" + (ResourceTable.NameOf(i.ItemId) ?? "-") + "]"));
    }

    public partial class MenuItemImpl : Java.Lang.Object, IMenuItem
    {
        internal MenuItemImpl(int groupId, int itemId, int order, string title) { GroupId = groupId; ItemId = itemId; Order = order; Title = title; }
        internal string Title;
        public int ItemId { get; }
        public int GroupId { get; }
        public int Order { get; }
        public bool IsVisible { get; private set; } = true;
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetTitle(Java.Lang.ICharSequence title) { Title = title?.ToString(); return this; }
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags { None = 0 }

    public partial class InputMethodManager : Java.Lang.Object
    {
        /// <summary>
        /// Always true here; Android returns false when the token's window is not the one being
        /// served input.
        /// </summary>
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => true;
    }
}
