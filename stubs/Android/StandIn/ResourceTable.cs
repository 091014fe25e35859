// Part of the Android stand-in: the resource table (the app's Resource ids by reflection, Resources/values, resource files).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.StandIn
{
    /// <summary>Ids to names and back, the app's resource folder and its values (strings, arrays, colours...).</summary>
    public static class ResourceTable
    {
        static readonly object gate = new object();
        static Dictionary<int, string> names = new Dictionary<int, string>();
        static Dictionary<string, int> ids = new Dictionary<string, int>(StringComparer.Ordinal);
        static Dictionary<string, int> androidIds = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        static Dictionary<string, XElement> values;

        public static string AppDirectory { get; private set; }

        public static void Load(Assembly app)
        {
            lock (gate)
            {
                names = new Dictionary<int, string>();
                ids = new Dictionary<string, int>(StringComparer.Ordinal);
                androidIds = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                values = null;
                AppDirectory = Path.GetDirectoryName(app.Location);
                var own = typeof(ResourceTable).Assembly.GetType("Android.Resource");
                if (own != null) Read(own, androidIds, false);
                var attr = app.GetCustomAttribute<Android.Runtime.ResourceDesignerAttribute>();
                var designer = attr == null ? null : app.GetType(attr.FullName);
                if (designer != null) Read(designer, ids, true);
            }
        }

        static void Read(Type designer, Dictionary<string, int> into, bool app)
        {
            foreach (var kind in designer.GetNestedTypes())
                foreach (var f in kind.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (f.FieldType != typeof(int) || !(f.IsLiteral || f.IsInitOnly || f.IsStatic)) continue;
                    int id = (int)f.GetValue(null);
                    into[kind.Name + "/" + f.Name] = id;
                    if (app || !names.ContainsKey(id)) names[id] = f.Name;
                }
        }

        public static string NameOf(int id)
        {
            lock (gate) return names.TryGetValue(id, out var n) ? n : null;
        }

        public static int IdOf(string kind, string name)
        {
            lock (gate)
            {
                if (kind == null || name == null) return 0;
                // Names may differ by case only ("Title", "title"): the exact name first, else any case.
                return ids.Where(p => string.Equals(p.Key, kind + "/" + name, StringComparison.OrdinalIgnoreCase))
                    .OrderBy(p => p.Key.EndsWith("/" + name, StringComparison.Ordinal) ? 0 : 1).Select(p => p.Value).FirstOrDefault();
            }
        }

        /// <summary>Android's own resource id ("id", "text1" finds Android.Resource.Id.Text1), 0 if none.</summary>
        public static int AndroidIdOf(string kind, string name)
        {
            lock (gate)
            {
                if (androidIds.TryGetValue(kind + "/" + name, out var id)) return id;
                return androidIds.TryGetValue(kind + "/" + name.Replace("_", ""), out id) ? id : 0;
            }
        }

        public static string FindResourceFile(string folder, int id)
        {
            var name = NameOf(id);
            if (name == null || AppDirectory == null) return null;
            var res = Path.Combine(AppDirectory, "Resources");
            if (!Directory.Exists(res)) return null;
            string best = null;
            foreach (var dir in Directory.GetDirectories(res))
            {
                var d = Path.GetFileName(dir);
                // Any folder named after the kind, with or without a qualifier, is searched, and
                // the first .xml or .axml match wins, whereas Android picks the folder that best
                // fits the device configuration.
                if (!d.Equals(folder, StringComparison.OrdinalIgnoreCase) && !d.StartsWith(folder + "-", StringComparison.OrdinalIgnoreCase)) continue;
                foreach (var file in Directory.GetFiles(dir))
                {
                    if (!Path.GetFileNameWithoutExtension(file).Equals(name, StringComparison.OrdinalIgnoreCase)) continue;
                    var ext = Path.GetExtension(file).ToLowerInvariant();
                    if (ext == ".xml" || ext == ".axml") return file;
                    best = best ?? file;
                }
            }
            return best;
        }

        static Dictionary<string, XElement> Values()
        {
            lock (gate)
            {
                if (values != null) return values;
                values = new Dictionary<string, XElement>(StringComparer.OrdinalIgnoreCase);
                // Only the unqualified values folder is read, so values folders with qualifiers,
                // which Android would choose by configuration, are ignored.
                var dir = AppDirectory == null ? null : Path.Combine(AppDirectory, "Resources", "values");
                if (dir != null && Directory.Exists(dir))
                    foreach (var file in Directory.GetFiles(dir, "*.xml"))
                        foreach (var e in XDocument.Load(file).Root.Elements())
                        {
                            var n = (string)e.Attribute("name");
                            if (n == null) continue;
                            var kind = e.Name.LocalName == "item" ? (string)e.Attribute("type") : e.Name.LocalName;
                            if (kind == "string-array" || kind == "integer-array" || kind == "array") kind = "array";
                            values[kind + "/" + n] = e;
                        }
                return values;
            }
        }

        static XElement Find(string kind, int id)
        {
            var name = NameOf(id);
            return name != null && Values().TryGetValue(kind + "/" + name, out var e) ? e : null;
        }

        static string Unescape(string s)
        {
            s = s.Trim();
            if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"') s = s.Substring(1, s.Length - 2);
            return s.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\@", "@");
        }

        public static string GetString(int id)
        {
            var e = Find("string", id);
            // An unknown id gives null here, whereas Android's Resources.GetString throws
            // Resources.NotFoundException.
            return e == null ? null : ResolveText(Unescape(e.Value));
        }

        public static string[] GetStringArray(int id)
        {
            var e = Find("array", id);
            // An unknown id gives null here too, where Android's GetStringArray throws
            // Resources.NotFoundException.
            return e?.Elements("item").Select(i => ResolveText(Unescape(i.Value))).ToArray();
        }

        public static string ResolveText(string value)
        {
            if (value == null || !value.StartsWith("@")) return value;
            int slash = value.IndexOf('/');
            if (slash < 0) return value;
            var kind = value.Substring(1, slash - 1).TrimStart('+');
            var name = value.Substring(slash + 1);
            if (kind == "string")
            {
                var s = GetString(IdOf("string", name));
                if (s == null) throw new InvalidOperationException("@string/" + name + " is not in Resource.String or Resources/values");
                return s;
            }
            return value;
        }
    }
}
