// Part of the Android stand-in: Android.OS (Bundle, Build, IParcelable, IBinder, Environment, Handler, Looper).
using System;
using System.Collections.Generic;
using System.IO;
using Android.StandIn;

namespace Android.OS
{
    public partial interface IParcelable : Android.Runtime.IJavaObject { }

    public partial interface IBinder : Android.Runtime.IJavaObject { }

    public partial class Binder : Java.Lang.Object, IBinder { }

    public partial class Bundle : Java.Lang.Object, IParcelable
    {
        readonly Dictionary<string, object> map = new Dictionary<string, object>();

        public Bundle() { }
        public Bundle(Bundle b) { if (b != null) PutAll(b); }

        public static readonly Bundle Empty = new Bundle();

        public int Size() => map.Count;
        public bool IsEmpty => map.Count == 0;
        public bool ContainsKey(string key) => map.ContainsKey(key);
        public ICollection<string> KeySet() => new List<string>(map.Keys);
        public void Remove(string key) => map.Remove(key);
        public void Clear() => map.Clear();
        public void PutAll(Bundle b) { foreach (var kv in b.map) map[kv.Key] = kv.Value; }
        public Java.Lang.Object Get(string key) => map.TryGetValue(key, out var v) ? v as Java.Lang.Object ?? (v == null ? null : new Java.Lang.String(v.ToString())) : null;
        T Read<T>(string key, T def) => map.TryGetValue(key, out var v) && v is T t ? t : def;

        public void PutString(string key, string value) => map[key] = value;
        public string GetString(string key) => Read<string>(key, null);
        public string GetString(string key, string defaultValue) => Read(key, defaultValue);
        public void PutInt(string key, int value) => map[key] = value;
        public int GetInt(string key) => Read(key, 0);
        public int GetInt(string key, int defaultValue) => Read(key, defaultValue);
        public void PutLong(string key, long value) => map[key] = value;
        public long GetLong(string key) => Read(key, 0L);
        public long GetLong(string key, long defaultValue) => Read(key, defaultValue);
        public void PutBoolean(string key, bool value) => map[key] = value;
        public bool GetBoolean(string key) => Read(key, false);
        public bool GetBoolean(string key, bool defaultValue) => Read(key, defaultValue);
        public void PutFloat(string key, float value) => map[key] = value;
        public float GetFloat(string key) => Read(key, 0f);
        public void PutDouble(string key, double value) => map[key] = value;
        public double GetDouble(string key) => Read(key, 0d);
        public void PutLongArray(string key, long[] value) => map[key] = value;
        public long[] GetLongArray(string key) => Read<long[]>(key, null);
        public void PutIntArray(string key, int[] value) => map[key] = value;
        public int[] GetIntArray(string key) => Read<int[]>(key, null);
        public void PutStringArray(string key, string[] value) => map[key] = value;
        public string[] GetStringArray(string key) => Read<string[]>(key, null);
        public void PutParcelable(string key, IParcelable value) => map[key] = value;
        public Java.Lang.Object GetParcelable(string key) => Read<object>(key, null) as Java.Lang.Object;
        public void PutParcelableArray(string key, IParcelable[] value) => map[key] = value;
        public IParcelable[] GetParcelableArray(string key) => Read<IParcelable[]>(key, null);
        public void PutBundle(string key, Bundle value) => map[key] = value;
        public Bundle GetBundle(string key) => Read<Bundle>(key, null);
        public void SetClassLoader(Java.Lang.ClassLoader loader) { }
    }

    public enum BuildVersionCodes
    {
        Kitkat = 19, KitkatWatch = 20, Lollipop = 21, LollipopMr1 = 22, M = 23, N = 24, NMr1 = 25, O = 26, OMr1 = 27, P = 28,
    }

    public static partial class Build
    {
        public static string Model => "StandIn";
        public static string Manufacturer => "StandIn";
        public static string Brand => "StandIn";

        public static partial class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
            public static string Release => "9";
            public static int Sdk => 28;
        }
    }

    public static partial class Environment
    {
        public const string DirectoryPictures = "Pictures";
        public const string DirectoryDownloads = "Download";
        public const string DirectoryDocuments = "Documents";
        public const string MediaMounted = "mounted";

        static string Root => Path.Combine(Device.DataDirectory, "sdcard");

        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Root);
        public static string ExternalStorageState => MediaMounted;
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(Path.Combine(Root, type ?? ""));
    }

    public partial class Looper : Java.Lang.Object
    {
        public static Looper MainLooper { get; } = new Looper();
        public static Looper MyLooper() => Device.Current != null && Device.Current.Ui.IsCurrent ? MainLooper : null;
    }

    public partial class Handler : Java.Lang.Object
    {
        public Handler() { }
        public Handler(Looper looper) { }
        public bool Post(Action action) { Device.Current.Ui.Enqueue(action); return true; }
        public bool Post(Java.Lang.IRunnable r) => Post(r.Run);
        public bool PostDelayed(Action action, long delayMillis)
        {
            var ui = Device.Current.Ui;
            System.Threading.Tasks.Task.Delay((int)delayMillis).ContinueWith(_ => ui.Enqueue(action));
            return true;
        }
        public bool PostDelayed(Java.Lang.IRunnable r, long delayMillis) => PostDelayed(r.Run, delayMillis);
    }
}
