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
        int GroupId { get; }
        int Order { get; }
        Java.Lang.ICharSequence TitleFormatted { get; }
        bool IsVisible { get; }
        bool IsEnabled { get; }
        bool IsChecked { get; }
        IMenuItem SetVisible(bool visible);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetChecked(bool @checked);
        IMenuItem SetTitle(Java.Lang.ICharSequence title);
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetShowAsAction(ShowAsAction actionEnum);
    }

    public partial interface IMenu : Android.Runtime.IJavaObject
    {
        IMenuItem Add(int groupId, int itemId, int order, Java.Lang.ICharSequence title);
        IMenuItem Add(Java.Lang.ICharSequence title);
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
        int Size();
        bool HasVisibleItems { get; }
        void Clear();
        void RemoveItem(int id);
    }

    public static partial class IMenuItemExtensions
    {
        public static IMenuItem SetTitle(this IMenuItem menuItem, string title) => menuItem.SetTitle(new Java.Lang.String(title));
    }

    public static partial class IMenuExtensions
    {
        public static IMenuItem Add(this IMenu menu, string title) => menu.Add(new Java.Lang.String(title));
    }

    [Flags]
    public enum ShowAsAction { Never = 0, IfRoom = 1, Always = 2, WithText = 4, CollapseActionView = 8 }

    public partial class MenuInflater : Java.Lang.Object
    {
        static readonly XNamespace A = "http://schemas.android.com/apk/res/android";

        public MenuInflater(Context context) { }

        public virtual void Inflate(int menuRes, IMenu menu)
        {
            var path = ResourceTable.FindResourceFile("menu", menuRes);
            if (path == null) throw new InvalidOperationException("menu resource not found: " + (ResourceTable.NameOf(menuRes) ?? menuRes.ToString()));
            int order = 0;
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
        StateUnspecified = 0, StateUnchanged = 1, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, StateAlwaysVisible = 5,
        AdjustUnspecified = 0, AdjustResize = 16, AdjustPan = 32, AdjustNothing = 48,
    }

    public enum WindowFeatures { OptionsPanel = 0, NoTitle = 1, Progress = 2, LeftIcon = 3, RightIcon = 4, ActionBar = 8, ActionBarOverlay = 9, ActionModeOverlay = 10, ContentTransitions = 12 }

    [Flags]
    public enum WindowManagerFlags { DimBehind = 2, NotFocusable = 8, KeepScreenOn = 128, LayoutNoLimits = 512, Fullscreen = 1024, TranslucentStatus = 67108864, DrawsSystemBarBackgrounds = int.MinValue }

    public partial interface IWindowManager : Android.Runtime.IJavaObject { }

    internal sealed class WindowManagerImpl : Java.Lang.Object, IWindowManager { }

    public partial class WindowManagerLayoutParams : Java.Lang.Object
    {
        public int WindowAnimations { get; set; }
        public int Width { get; set; } = -1;
        public int Height { get; set; } = -1;
        public float DimAmount { get; set; }
        public WindowManagerFlags Flags { get; set; }
        public SoftInput SoftInputMode { get; set; }
    }

    public partial class Window : Java.Lang.Object
    {
        readonly Context context;
        public Window(Context context) { this.context = context; }
        public Context Context => context;
        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();
        public IWindowManager WindowManager => new WindowManagerImpl();
        public void SetSoftInputMode(SoftInput mode) => Attributes.SoftInputMode = mode;
        public bool RequestFeature(WindowFeatures featureId) => true;
        public void AddFlags(WindowManagerFlags flags) => Attributes.Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Attributes.Flags &= ~flags;
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Attributes.Flags = (Attributes.Flags & ~mask) | (flags & mask);
        public void SetLayout(int width, int height) { Attributes.Width = width; Attributes.Height = height; }
        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable drawable) { }
        public void SetBackgroundDrawableResource(int resId) { }
        public void SetStatusBarColor(Android.Graphics.Color color) { }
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
            Items.Add(item);
            return item;
        }

        public IMenuItem Add(Java.Lang.ICharSequence title) => Add(0, 0, Items.Count, title);
        public IMenuItem Add(string title) => Add(new Java.Lang.String(title));
        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);
        public IMenuItem GetItem(int index) => Items[index];
        public int Size() => Items.Count;
        public bool HasVisibleItems => Items.Any(i => i.IsVisible);
        public void Clear() => Items.Clear();
        public void RemoveItem(int id) => Items.RemoveAll(i => i.ItemId == id);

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
        public Java.Lang.ICharSequence TitleFormatted => new Java.Lang.String(Title);
        public bool IsVisible { get; private set; } = true;
        public bool IsEnabled { get; private set; } = true;
        public bool IsChecked { get; private set; }
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
        public IMenuItem SetChecked(bool @checked) { IsChecked = @checked; return this; }
        public IMenuItem SetTitle(Java.Lang.ICharSequence title) { Title = title?.ToString(); return this; }
        public IMenuItem SetIcon(int iconRes) => this;
        public IMenuItem SetShowAsAction(ShowAsAction actionEnum) => this;
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

    [Flags]
    public enum ShowFlags { Implicit = 1, Forced = 2 }

    public partial class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => true;
        public bool ShowSoftInput(View view, ShowFlags flags) => true;
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) { }
    }
}
