// Part of the Android stand-in: Android.Widget Toast, the V7 PopupMenu and RemoteViews.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.StandIn;
using Android.Support.V7.View.Menu;
using Android.Views;

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public partial class Toast : Java.Lang.Object
    {
        /// <summary>As on a device, a toast needs a looper: only the UI thread has one here.</summary>
        public Toast(Context context)
        {
            if (Device.Current?.Ui.IsCurrent == false) throw new Java.Lang.RuntimeException("Can't toast on a thread that has not called Looper.prepare()");
            View = new View(context);
        }

        internal string StandInText;
        public View View { get; set; }
        public ToastLength Duration { get; set; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context) { StandInText = text, Duration = duration };
        public static Toast MakeText(Context context, int resId, ToastLength duration) => MakeText(context, ResourceTable.GetString(resId), duration);

        /// <summary>
        /// Only the text is recorded with the device, and a View set by the caller is never shown,
        /// whereas Android can display a custom view set on a toast.
        /// </summary>
        public virtual void Show() => Device.Current.AddToast(StandInText);
    }

    /// <summary>A shown popup menu: its items stay on the screen until one is chosen or it is dismissed.</summary>
    internal sealed class StandInPopup
    {
        internal readonly MenuBuilder Menu;
        internal readonly Func<IMenuItem, bool> OnChosen;
        internal StandInPopup(Context context, Func<IMenuItem, bool> onChosen) { Menu = new MenuBuilder(context); OnChosen = onChosen; }
        internal void Show() => Device.Current.Run(() => Device.Current.Popup = this);
        internal void Dismiss() => Device.Current?.Run(() => { if (Device.Current.Popup == this) Device.Current.Popup = null; });
    }

    public partial class RemoteViews : Java.Lang.Object
    {
        internal readonly Dictionary<int, string> Texts = new Dictionary<int, string>();
        internal readonly Dictionary<int, ViewStates> Visibility = new Dictionary<int, ViewStates>();
        internal readonly Dictionary<int, Android.Graphics.Bitmap> Bitmaps = new Dictionary<int, Android.Graphics.Bitmap>();
        internal readonly Dictionary<int, Intent> FillIns = new Dictionary<int, Intent>();
        internal readonly Dictionary<int, Intent> Adapters = new Dictionary<int, Intent>();
        internal readonly Dictionary<int, Android.App.PendingIntent> Pending = new Dictionary<int, Android.App.PendingIntent>();

        public RemoteViews(string packageName, int layoutId) { Package = packageName; LayoutId = layoutId; }

        public string Package { get; }
        public int LayoutId { get; }

        public void SetTextViewText(int viewId, string text) => Texts[viewId] = text;
        public void SetViewVisibility(int viewId, ViewStates visibility) => Visibility[viewId] = visibility;
        public void SetImageViewBitmap(int viewId, Android.Graphics.Bitmap bitmap) => Bitmaps[viewId] = bitmap;
        public void SetOnClickFillInIntent(int viewId, Intent fillInIntent) => FillIns[viewId] = fillInIntent;
        public void SetRemoteAdapter(int viewId, Intent intent) => Adapters[viewId] = intent;
        public void SetPendingIntentTemplate(int viewId, Android.App.PendingIntent pendingIntentTemplate) => Pending[viewId] = pendingIntentTemplate;

        /// <summary>Inflates the layout and applies the texts, visibilities and bitmaps set here, as the widget host does.</summary>
        public View Apply(Context context, ViewGroup parent)
        {
            // Fill-in intents, remote adapters and pending intent templates are stored but not
            // applied here, though a widget host on Android wires them to the views.
            var root = Android.Views.LayoutInflater.From(context).Inflate(LayoutId, parent, false);
            foreach (var t in Texts) root.FindViewById<TextView>(t.Key).Text = t.Value;
            foreach (var v in Visibility) root.FindViewById(v.Key).Visibility = v.Value;
            foreach (var b in Bitmaps) root.FindViewById<ImageView>(b.Key).SetImageBitmap(b.Value);
            return root;
        }
    }

    public abstract partial class RemoteViewsService : Android.App.Service
    {
        public abstract IRemoteViewsFactory OnGetViewFactory(Intent intent);

        public partial interface IRemoteViewsFactory : Android.Runtime.IJavaObject
        {
            int Count { get; }
            bool HasStableIds { get; }
            RemoteViews LoadingView { get; }
            int ViewTypeCount { get; }
            long GetItemId(int position);
            RemoteViews GetViewAt(int position);
            void OnCreate();
            void OnDataSetChanged();
            void OnDestroy();
        }
    }
}

namespace Android.Support.V7.Widget
{
    using View = Android.Views.View;
    using Android.Widget;

    public partial class PopupMenu : Java.Lang.Object
    {
        readonly StandInPopup popup;
        /// <summary>
        /// The anchor is ignored, so the menu is not placed next to any view, unlike Android, where
        /// the popup is shown anchored to it.
        /// </summary>
        public PopupMenu(Context context, View anchor) { popup = new StandInPopup(context, (item) => Raise(item)); }
        public MenuInflater MenuInflater => new MenuInflater(null);
        public void Inflate(int menuRes) => MenuInflater.Inflate(menuRes, popup.Menu);
        public void Show() => popup.Show();
        public void Dismiss() => popup.Dismiss();
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
        bool Raise(IMenuItem item)
        {
            var e = new MenuItemClickEventArgs(true, item);
            MenuItemClick?.Invoke(this, e);
            return e.Handled;
        }

        public partial class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; }
            public bool Handled { get; set; }
            public IMenuItem Item { get; }
        }
    }
}
