// Part of the Android stand-in: Android.Content (Context, ContextWrapper, Intent, shared preferences, dialog interface).
using System;
using System.Collections.Generic;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.StandIn;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0 }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000,
        ClearTop = 0x04000000, ClearTask = 0x00008000,
    }

    public partial class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string InputMethodService = "input_method";
        public const string LayoutInflaterService = "layout_inflater";
        public const string WindowService = "window";

        Resources.Theme theme;

        public Context() { }
        public Context(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

        /// <summary>
        /// The mode is ignored, and values live only in memory for the life of the process. Android
        /// keeps each named store as an XML file under the app's data folder, so values outlast a
        /// restart there but not here.
        /// </summary>
        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Get(name);

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case ConnectivityService: return new Android.Net.ConnectivityManager();
                case InputMethodService: return new Android.Views.InputMethods.InputMethodManager();
                case LayoutInflaterService: return Android.Views.LayoutInflater.From(this);
                case WindowService: return new Android.Views.WindowManagerImpl();
                default: return null;
            }
        }

        public virtual void StartActivity(Intent intent) => Device.Current.StartActivity(intent, this as Android.App.Activity, -1, null);

        public virtual void SendBroadcast(Intent intent) => Device.Current.Record(intent);

        /// <summary>
        /// This is read from Properties/AndroidManifest.xml under the app folder, so it is null
        /// when that file or its package attribute is missing, which Android's PackageName never
        /// is.
        /// </summary>
        public virtual string PackageName => PackageManager.Manifest("package");

        public virtual PackageManager PackageManager => new PackageManager();

        public virtual Resources Resources => new Resources();

        public virtual Context ApplicationContext => Android.App.Application.Context ?? this;

        public virtual Resources.Theme Theme => theme ?? (theme = new Resources.Theme());

        public virtual void SetTheme(int resid) => Theme.ResourceId = resid;

        public virtual Android.Views.LayoutInflater LayoutInflater => Android.Views.LayoutInflater.From(this);


    }

    public partial class ContextWrapper : Context
    {
        readonly Context baseContext;
        public ContextWrapper() { }
        public ContextWrapper(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
        /// <summary>
        /// Nothing here assigns baseContext, so this always gives the wrapper itself. Android's
        /// ContextWrapper gives the context passed to its constructor or to AttachBaseContext.
        /// </summary>
        public virtual Context BaseContext => baseContext ?? this;
    }

    public partial class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context context, Type cls) { ClassName = cls.FullName; Type = cls; PackageName = context?.PackageName; }
        public string PackageName { get; }
        public string ClassName { get; }
        internal Type Type { get; }
    }

    public partial class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE";

        Bundle extras;

        public Intent() { }
        public Intent(Context packageContext, Type type) { Component = new ComponentName(packageContext, type); }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Intent o)
        {
            Action = o.Action; Data = o.Data; Component = o.Component; Flags = o.Flags; Type = o.Type;
            if (o.extras != null) extras = new Bundle(o.extras);
            StandInPayload = o.StandInPayload;
        }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public ComponentName Component { get; set; }
        public ActivityFlags Flags { get; set; }
        public string Type { get; set; }
        public Bundle Extras => extras == null ? null : new Bundle(extras);
        internal object StandInPayload { get; set; }

        Bundle E => extras ?? (extras = new Bundle());

        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent PutExtra(string name, string value) { E.PutString(name, value); return this; }
        public Intent PutExtra(string name, bool value) { E.PutBoolean(name, value); return this; }
        public Intent PutExtra(string name, int value) { E.PutInt(name, value); return this; }
        public string GetStringExtra(string name) => extras?.GetString(name);
        public bool GetBooleanExtra(string name, bool defaultValue) => extras == null ? defaultValue : extras.GetBoolean(name, defaultValue);
        /// <summary>
        /// The flags argument is ignored and 0 is always returned. Android's FillIn returns a mask
        /// of the fields it changed and uses the flags to let values from other overwrite ones
        /// already set.
        /// </summary>
        public int FillIn(Intent other, int flags)
        {
            if (other.Action != null && Action == null) Action = other.Action;
            if (other.Data != null && Data == null) Data = other.Data;
            if (other.extras != null) E.PutAll(other.extras);
            return 0;
        }

        public override string ToString()
        {
            var s = Action != null ? Action.Substring(Action.LastIndexOf('.') + 1) : Component?.ClassName;
            if (Data != null) s += " " + Data;
            if (extras != null) foreach (var k in extras.KeySet()) s += " " + k + "=" + extras.Get(k);
            return s;
        }
    }

    public partial interface IDialogInterface : Android.Runtime.IJavaObject
    {
    }

    public partial class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public static partial class DialogButtonType
    {
        public const int Positive = -1, Negative = -2, Neutral = -3;
    }

    public partial interface ISharedPreferences : Android.Runtime.IJavaObject
    {
        ISharedPreferencesEditor Edit();
        bool GetBoolean(string key, bool defValue);
        string GetString(string key, string defValue);
    }

    public partial interface ISharedPreferencesEditor : Android.Runtime.IJavaObject
    {
        bool Commit();
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Remove(string key);
    }

    /// <summary>Stand-in store: one in-memory map per name, process-wide (cleared by Device.Stop).</summary>
    sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> stores = new Dictionary<string, SharedPreferences>();
        readonly Dictionary<string, object> map = new Dictionary<string, object>();

        internal static SharedPreferences Get(string name)
        {
            lock (stores)
            {
                if (!stores.TryGetValue(name ?? "", out var p)) stores[name ?? ""] = p = new SharedPreferences();
                return p;
            }
        }

        internal static void ClearAll() { lock (stores) stores.Clear(); }

        /// <summary>
        /// A value stored under another type yields the default here, whereas Android's
        /// SharedPreferences throws a ClassCastException on a type mismatch.
        /// </summary>
        T Read<T>(string key, T def) { lock (map) return map.TryGetValue(key, out var v) && v is T t ? t : def; }

        public ISharedPreferencesEditor Edit() => new Editor(this);
        public bool GetBoolean(string key, bool defValue) => Read(key, defValue);
        public string GetString(string key, string defValue) => Read(key, defValue);

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly List<KeyValuePair<string, object>> edits = new List<KeyValuePair<string, object>>();
            static readonly object Removed = new object();
            bool clear;

            public Editor(SharedPreferences prefs) { this.prefs = prefs; }

            ISharedPreferencesEditor Put(string key, object value) { edits.Add(new KeyValuePair<string, object>(key, value)); return this; }
            public bool Commit()
            {
                lock (prefs.map)
                {
                    if (clear) prefs.map.Clear();
                    foreach (var e in edits)
                        if (e.Value == Removed || e.Value == null) prefs.map.Remove(e.Key); else prefs.map[e.Key] = e.Value;
                }
                edits.Clear(); clear = false;
                return true;
            }
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor Remove(string key) => Put(key, Removed);
        }
    }

    public abstract partial class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class BroadcastReceiverAttribute : Attribute
    {
        public string Label { get; set; }
        public string Name { get; set; }
    }
}
