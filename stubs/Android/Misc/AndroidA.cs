// Part of the Android stand-in: Android's own resource ids and permissions (Android.Resource, Android.Manifest), Preferences, Provider, Appwidget.
using System;
using Android.Content;
using Android.StandIn;

namespace Android
{
    public partial class Resource
    {
        public static partial class Id { public const int Home = 16908332; public const int Text1 = 16908308; }
        public static partial class Color { public const int Transparent = 17170445; public const int White = 17170443; public const int Black = 17170444; }
        public static partial class Layout { public const int SimpleSpinnerItem = 17367048; public const int SimpleSpinnerDropDownItem = 17367049; }
        public static partial class Attribute { public const int AlertDialogIcon = 16843605; }
        public static partial class Style { public const int ThemeBlack = 16973832; }
    }

    public partial class Manifest
    {
        public static partial class Permission
        {
            public const string BindRemoteviews = "android.permission.BIND_REMOTEVIEWS";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}

namespace Android.Preferences
{
    public partial class PreferenceManager : Java.Lang.Object
    {
    }
}

namespace Android.Provider
{
    public partial class MediaStore : Java.Lang.Object
    {
    }
}

namespace Android.Appwidget
{
    public partial class AppWidgetProvider : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            // Only the update broadcast is handled, and when the extras carry no ids, OnUpdate
            // runs for widget 1; Android's provider skips OnUpdate then and also dispatches the
            // deleted, enabled and disabled broadcasts.
            if (intent?.Action == AppWidgetManager.ActionAppwidgetUpdate)
                OnUpdate(context, AppWidgetManager.GetInstance(context), intent.Extras?.GetIntArray(AppWidgetManager.ExtraAppwidgetIds) ?? new[] { 1 });
        }
        public virtual void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds) { }
    }

    public partial class AppWidgetManager : Java.Lang.Object
    {
        public const string ActionAppwidgetUpdate = "android.appwidget.action.APPWIDGET_UPDATE";
        public const string ExtraAppwidgetId = "appWidgetId";
        public const string ExtraAppwidgetIds = "appWidgetIds";

        static readonly AppWidgetManager instance = new AppWidgetManager();
        internal readonly System.Collections.Generic.Dictionary<int, Android.Widget.RemoteViews> Views = new System.Collections.Generic.Dictionary<int, Android.Widget.RemoteViews>();

        public static AppWidgetManager GetInstance(Context context) => instance;
        /// <summary>
        /// Only stores the views under the widget id and sends nothing to a host; GetInstance
        /// ignores its context and returns one shared manager.
        /// </summary>
        public void UpdateAppWidget(int appWidgetId, Android.Widget.RemoteViews views) { lock (Views) Views[appWidgetId] = views; }
        internal void Clear() { lock (Views) Views.Clear(); }
    }
}

namespace Java.IO
{
    public partial class File : Java.Lang.Object
    {
        public File(string pathname) { Path = pathname; }
        public File(string parent, string child) { Path = System.IO.Path.Combine(parent ?? "", child); }
        public File(File parent, string child) : this(parent?.Path, child) { }
        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public bool Mkdirs() { if (System.IO.Directory.Exists(Path)) return false; System.IO.Directory.CreateDirectory(Path); return true; }
        public override string ToString() => Path;
    }
}

namespace Javax.Security.Auth
{
    public partial interface IDestroyable : Android.Runtime.IJavaObject
    {
    }
}
