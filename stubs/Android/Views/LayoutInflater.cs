// Part of the Android stand-in: LayoutInflater, building real views from the app's Resources/layout XML.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.StandIn;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    public partial class InflateException : Exception
    {
        public InflateException(string message) : base(message) { }
        public InflateException(string message, Exception inner) : base(message, inner) { }
    }

    public partial class LayoutInflater : Java.Lang.Object
    {
        const string AndroidNs = "http://schemas.android.com/apk/res/android";
        /// <summary>
        /// Names match case-insensitively here, unlike Android, where a tag must name its view
        /// class exactly.
        /// </summary>
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        protected LayoutInflater(Context context) { Context = context; }

        public Context Context { get; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            string layout = ResourceTable.NameOf(resource) ?? resource.ToString();
            string file = ResourceTable.FindResourceFile("layout", resource);
            if (file == null) throw new InflateException("inflating " + layout + ": no Resources/layout/" + layout + ".xml");
            XElement top;
            try { top = XDocument.Load(file).Root; }
            catch (Exception e) { throw new InflateException("inflating " + layout + ": " + e.Message, e); }
            if (top.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot) throw new InflateException("inflating " + layout + ": <merge /> needs a root and attachToRoot");
                foreach (var child in top.Elements()) root.AddView(Build(child, layout));
                return root;
            }
            var view = Build(top, layout);
            if (root != null && attachToRoot) { root.AddView(view); return root; }
            // With a root but attachToRoot false, the view comes back without layout params;
            // Android still gives it LayoutParams generated by the root.
            return view;
        }

        View Build(XElement e, string layout)
        {
            var attrs = new XmlAttributes(e);
            // Tags such as include and requestFocus come here as plain view names, while Android's
            // inflater handles them specially.
            var type = ResolveType(e.Name.LocalName);
            if (type == null) throw new InflateException("inflating " + layout + ": no view type for <" + e.Name.LocalName + ">");
            View view;
            try
            {
                var ctor = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
                if (ctor == null) throw new InflateException("inflating " + layout + ": " + type.FullName + " has no (Context, IAttributeSet) constructor");
                view = (View)ctor.Invoke(new object[] { Context, attrs });
            }
            catch (System.Reflection.TargetInvocationException t)
            {
                throw new InflateException("inflating " + layout + ": creating " + type.FullName + ": " + t.InnerException?.Message, t.InnerException);
            }
            Apply(view, attrs, layout);
            if (view is ViewGroup group)
                foreach (var child in e.Elements()) group.AddView(Build(child, layout));
            return view;
        }

        internal static void Apply(View view, XmlAttributes a, string layout)
        {
            var id = a.Get("id");
            if (id != null) view.Id = ResolveId(id, layout);
            var vis = a.Get("visibility");
            if (vis != null) view.Visibility = vis == "gone" ? ViewStates.Gone : vis == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            if (view is TextView tv)
            {
                var text = a.Get("text");
                if (text != null) tv.Text = Resolve(text, layout);
                var hint = a.Get("hint");
                if (hint != null) tv.Hint = Resolve(hint, layout);
            }
            if (view is CompoundButton cb && a.Get("checked") == "true") cb.Checked = true;
            var entries = a.Get("entries");
            if (entries != null)
            {
                var name = entries.Substring(entries.IndexOf('/') + 1);
                var items = Android.StandIn.ResourceTable.GetStringArray(ResourceTable.IdOf("array", name));
                if (items == null) throw new InflateException("inflating " + layout + ": " + entries + " is not in Resource.Array or Resources/values");
                // Spinners and list views both get SimpleSpinnerItem rows here; Android gives a
                // ListView simple_list_item_1 rows and also sets a drop-down resource on a
                // spinner's adapter.
                var adapter = new ArrayAdapter<string>(view.Context, Android.Resource.Layout.SimpleSpinnerItem, items);
                if (view is AbsSpinner sp) sp.Adapter = adapter;
                else if (view is ListView lv) lv.Adapter = adapter;
            }
        }

        static string Resolve(string text, string layout)
        {
            try { return ResourceTable.ResolveText(text); }
            catch (InvalidOperationException e) { throw new InflateException("inflating " + layout + ": " + e.Message); }
        }

        static int ResolveId(string value, string layout)
        {
            int slash = value.IndexOf('/');
            var name = value.Substring(slash + 1);
            if (value.StartsWith("@android:id/") || value.StartsWith("@+android:id/"))
            {
                int aid = ResourceTable.AndroidIdOf("id", name);
                if (aid == 0) throw new InflateException("inflating " + layout + ": " + value + " is not in Android.Resource.Id");
                return aid;
            }
            int id = ResourceTable.IdOf("id", name);
            if (id == 0) throw new InflateException("inflating " + layout + ": " + value + " is not in Resource.Id");
            return id;
        }

        internal static Type ResolveType(string name)
        {
            lock (types)
            {
                if (types.TryGetValue(name, out var t)) return t;
                if (name.IndexOf('.') < 0)
                    t = typeof(View).Assembly.GetType("Android.Widget." + name) ?? typeof(View).Assembly.GetType("Android.Views." + name);
                else
                    foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        if (asm.IsDynamic) continue;
                        Type[] all;
                        try { all = asm.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException r) { all = r.Types.Where(x => x != null).ToArray(); }
                        t = all.FirstOrDefault(x => string.Equals(x.FullName, name, StringComparison.OrdinalIgnoreCase) && typeof(View).IsAssignableFrom(x));
                        if (t != null) break;
                    }
                if (t != null && typeof(View).IsAssignableFrom(t)) types[name] = t; else t = null;
                return t;
            }
        }

        internal sealed class XmlAttributes : Java.Lang.Object, IAttributeSet
        {
            readonly XElement e;
            public XmlAttributes(XElement e) { this.e = e; }
            public string Get(string name) => (string)e.Attribute(XName.Get(name, AndroidNs));
        }
    }
}
