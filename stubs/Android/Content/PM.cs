// Part of the Android stand-in: Android.Content.PM and Android.Content.Res (package info from the manifest, resources).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.StandIn;

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128, ScreenSize = 1024,
    }

    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum PackageInfoFlags { }

    public partial class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
    }

    public partial class PackageManager : Java.Lang.Object
    {
        static readonly XNamespace A = "http://schemas.android.com/apk/res/android";

        internal static string Manifest(string attribute)
        {
            var path = Path.Combine(ResourceTable.AppDirectory ?? "", "Properties", "AndroidManifest.xml");
            if (!File.Exists(path)) return null;
            var root = XDocument.Load(path).Root;
            return (string)root.Attribute(attribute) ?? (string)root.Attribute(A + attribute);
        }

        /// <summary>
        /// Flags are ignored, any package name is accepted and echoed back, and a missing or
        /// non-numeric versionCode gives 0. Android throws NameNotFoundException for a package that
        /// is not installed.
        /// </summary>
        public virtual PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            int.TryParse(Manifest("versionCode"), out var code);
            return new PackageInfo { PackageName = packageName, VersionName = Manifest("versionName"), VersionCode = code };
        }
    }
}

namespace Android.Content.Res
{
    public partial class Resources : Java.Lang.Object
    {
        static Dictionary<string, string> colors;

        public partial class Theme : Java.Lang.Object
        {
            public int ResourceId { get; set; }
        }

        /// <summary>
        /// The values here are fixed, density 1 and a 1080 by 1920 screen, whatever the host.
        /// Android reports the metrics of the actual display.
        /// </summary>
        public virtual Android.Util.DisplayMetrics DisplayMetrics => new Android.Util.DisplayMetrics { Density = 1f, ScaledDensity = 1f, WidthPixels = 1080, HeightPixels = 1920 };

        internal static int ColorOf(int id)
        {
            if (id == Android.Resource.Color.Transparent) return 0;
            if (id == Android.Resource.Color.White) return -1;
            if (id == Android.Resource.Color.Black) return unchecked((int)0xFF000000);
            return ParseColorValue(ResourceTable.NameOf(id), 0);
        }

        static int ParseColorValue(string name, int depth)
        {
            if (name == null || depth > 8) return 0;
            if (colors == null)
            {
                var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                var dir = Path.Combine(ResourceTable.AppDirectory ?? "", "Resources", "values");
                if (Directory.Exists(dir))
                    foreach (var f in Directory.GetFiles(dir, "*.xml"))
                        foreach (var e in XDocument.Load(f).Root.Elements("color"))
                            map[(string)e.Attribute("name")] = e.Value.Trim();
                colors = map;
            }
            if (!colors.TryGetValue(name, out var v)) return 0;
            if (v.StartsWith("@color/")) return ParseColorValue(v.Substring(7), depth + 1);
            if (v.StartsWith("@android:color/")) return v.EndsWith("white") ? -1 : v.EndsWith("black") ? unchecked((int)0xFF000000) : 0;
            var hex = v.TrimStart('#');
            if (hex.Length == 3 || hex.Length == 4) hex = string.Concat(hex.Select(c => new string(c, 2)));
            if (hex.Length == 6) hex = "FF" + hex;
            return int.TryParse(hex, global::System.Globalization.NumberStyles.HexNumber, null, out var argb) ? argb : 0;
        }

        internal static void Reset() => colors = null;

        internal static Android.Graphics.Drawables.Drawable DrawableOf(int id)
        {
            var name = ResourceTable.NameOf(id);
            var res = Path.Combine(ResourceTable.AppDirectory ?? "", "Resources");
            if (name != null && Directory.Exists(res))
                foreach (var dir in Directory.GetDirectories(res).Where(d => Path.GetFileName(d).StartsWith("drawable") || Path.GetFileName(d).StartsWith("mipmap")))
                    foreach (var f in Directory.GetFiles(dir))
                    {
                        var ext = Path.GetExtension(f).ToLowerInvariant();
                        if ((ext == ".png" || ext == ".jpg" || ext == ".jpeg") && string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
                            return new Android.Graphics.Drawables.BitmapDrawable(new Resources(), Android.Graphics.BitmapFactory.DecodeFile(f));
                    }
            return new Android.Graphics.Drawables.ColorDrawable(new Android.Graphics.Color(ColorOf(id)));
        }
    }
}
