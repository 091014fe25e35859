// Part of the Android stand-in: Android.OS (Bundle, Build, IParcelable, IBinder, Environment, Handler, Looper).
using System;
using System.Collections.Generic;
using System.IO;
using Android.StandIn;

namespace Android.OS
{
    public partial interface IParcelable : Android.Runtime.IJavaObject { }

    public partial interface IBinder : Android.Runtime.IJavaObject { }

    public partial class Bundle : Java.Lang.Object, IParcelable
    {
        readonly Dictionary<string, object> map = new Dictionary<string, object>();

        public Bundle() { }
        public Bundle(Bundle b) { if (b != null) PutAll(b); }

        public ICollection<string> KeySet() => new List<string>(map.Keys);
        public void PutAll(Bundle b) { foreach (var kv in b.map) map[kv.Key] = kv.Value; }
        /// <summary>
        /// Values that are not Java objects come back as a Java.Lang.String of their text (an int 5
        /// as "5"), where Xamarin.Android gives the boxed Java type.
        /// </summary>
        public Java.Lang.Object Get(string key) => map.TryGetValue(key, out var v) ? v as Java.Lang.Object ?? (v == null ? null : new Java.Lang.String(v.ToString())) : null;
        T Read<T>(string key, T def) => map.TryGetValue(key, out var v) && v is T t ? t : def;

        public void PutString(string key, string value) => map[key] = value;
        public string GetString(string key) => Read<string>(key, null);
        public string GetString(string key, string defaultValue) => Read(key, defaultValue);
        public void PutInt(string key, int value) => map[key] = value;
        public int GetInt(string key) => Read(key, 0);
        public int GetInt(string key, int defaultValue) => Read(key, defaultValue);
        public void PutBoolean(string key, bool value) => map[key] = value;
        public bool GetBoolean(string key) => Read(key, false);
        public bool GetBoolean(string key, bool defaultValue) => Read(key, defaultValue);
        public void PutLongArray(string key, long[] value) => map[key] = value;
        public long[] GetLongArray(string key) => Read<long[]>(key, null);
        public int[] GetIntArray(string key) => Read<int[]>(key, null);
        public void PutParcelableArray(string key, IParcelable[] value) => map[key] = value;
        public IParcelable[] GetParcelableArray(string key) => Read<IParcelable[]>(key, null);
        public void SetClassLoader(Java.Lang.ClassLoader loader) { }
    }

    public enum BuildVersionCodes
    {
        P = 28,
    }

    public static partial class Build
    {

        public static partial class VERSION
        {
            /// <summary>
            /// Always API level 28, whatever the host runs.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    public static partial class Environment
    {
        public const string DirectoryPictures = "Pictures";

        static string Root => Path.Combine(Device.DataDirectory, "sdcard");

        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(Path.Combine(Root, type ?? ""));
    }

}
