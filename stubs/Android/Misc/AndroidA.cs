// Part of the Android stand-in: Android's own resource ids and permissions (Android.Resource, Android.Manifest), Preferences, Provider, Appwidget.
using System;
using Android.Content;
using Android.StandIn;

namespace Android
{
    public partial class Resource
    {
        public static partial class Id { public const int Home = 16908332; public const int Text1 = 16908308; public const int Text2 = 16908309; public const int Content = 16908290; public const int List = 16908298; public const int Empty = 16908292; }
        public static partial class Color { public const int Transparent = 17170445; public const int White = 17170443; public const int Black = 17170444; }
        public static partial class Layout { public const int SimpleSpinnerItem = 17367048; public const int SimpleSpinnerDropDownItem = 17367049; public const int SimpleListItem1 = 17367043; public const int SimpleDropDownItem1Line = 17367050; }
        public static partial class Attribute { public const int AlertDialogIcon = 16843605; }
        public static partial class Style { public const int ThemeBlack = 16973832; public const int ThemeBlackNoTitleBarFullScreen = 16973841; }
        public static partial class Drawable { public const int IcDialogAlert = 17301543; }
    }

    public partial class Manifest
    {
        public static partial class Permission
        {
            public const string BindRemoteviews = "android.permission.BIND_REMOTEVIEWS";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string Internet = "android.permission.INTERNET";
            public const string AccessNetworkState = "android.permission.ACCESS_NETWORK_STATE";
        }
    }
}

namespace Android.Preferences
{
    public partial class PreferenceManager : Java.Lang.Object
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => context.GetSharedPreferences(context.PackageName + "_preferences", FileCreationMode.Private);
    }
}

namespace Android.Provider
{
    public partial class MediaStore : Java.Lang.Object
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
    }
}

namespace Android.Appwidget
{
    public partial class AppWidgetProvider : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            if (intent?.Action == AppWidgetManager.ActionAppwidgetUpdate)
                OnUpdate(context, AppWidgetManager.GetInstance(context), intent.Extras?.GetIntArray(AppWidgetManager.ExtraAppwidgetIds) ?? new[] { 1 });
        }
        public virtual void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds) { }
        public virtual void OnDeleted(Context context, int[] appWidgetIds) { }
        public virtual void OnEnabled(Context context) { }
        public virtual void OnDisabled(Context context) { }
    }

    public partial class AppWidgetManager : Java.Lang.Object
    {
        public const string ActionAppwidgetUpdate = "android.appwidget.action.APPWIDGET_UPDATE";
        public const string ExtraAppwidgetId = "appWidgetId";
        public const string ExtraAppwidgetIds = "appWidgetIds";
        public const int InvalidAppwidgetId = 0;

        static readonly AppWidgetManager instance = new AppWidgetManager();
        internal readonly System.Collections.Generic.Dictionary<int, Android.Widget.RemoteViews> Views = new System.Collections.Generic.Dictionary<int, Android.Widget.RemoteViews>();
        internal int StandInDataChanged;

        public static AppWidgetManager GetInstance(Context context) => instance;
        public int[] GetAppWidgetIds(ComponentName provider) => new[] { 1 };
        public void UpdateAppWidget(int appWidgetId, Android.Widget.RemoteViews views) { lock (Views) Views[appWidgetId] = views; }
        public void UpdateAppWidget(int[] appWidgetIds, Android.Widget.RemoteViews views) { foreach (var id in appWidgetIds) UpdateAppWidget(id, views); }
        public void UpdateAppWidget(ComponentName provider, Android.Widget.RemoteViews views) => UpdateAppWidget(1, views);
        public void NotifyAppWidgetViewDataChanged(int[] appWidgetIds, int viewId) => StandInDataChanged++;
        public void NotifyAppWidgetViewDataChanged(int appWidgetId, int viewId) => StandInDataChanged++;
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
        public string Name => System.IO.Path.GetFileName(Path);
        public string Parent => System.IO.Path.GetDirectoryName(Path);
        public bool Exists() => System.IO.File.Exists(Path) || System.IO.Directory.Exists(Path);
        public bool IsDirectory => System.IO.Directory.Exists(Path);
        public bool Mkdirs() { if (System.IO.Directory.Exists(Path)) return false; System.IO.Directory.CreateDirectory(Path); return true; }
        public bool Mkdir() => Mkdirs();
        public bool Delete() { if (System.IO.File.Exists(Path)) { System.IO.File.Delete(Path); return true; } return false; }
        public long Length() => System.IO.File.Exists(Path) ? new System.IO.FileInfo(Path).Length : 0;
        public override string ToString() => Path;
    }

    public partial class IOException : Java.Lang.Exception
    {
        public IOException() { }
        public IOException(string message) : base(message) { }
    }
}

namespace Javax.Security.Auth
{
    public partial interface IDestroyable : Android.Runtime.IJavaObject
    {
        void Destroy();
        bool IsDestroyed { get; }
    }
}
