// Stand-in for Android's layout and menu inflation: builds views and menu items from the app's XML resources.
// Not Google's code. An element names a view class by its simple name (TextView) or full Java name
// (androidx.recyclerview.widget.RecyclerView); the view is the stand-in's class of that simple name, else a class of
// the app with that full name, else a plain ViewGroup (with children) or View. Every attribute is kept in
// View.Attributes; id, text, hint, visibility, enabled, checked, tag, orientation, src and background are applied.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.Host
{
    /// <summary>
    /// Inflation builds views and menu items directly from the layout and menu XML instead of going
    /// through Android's LayoutInflater and MenuInflater.
    /// </summary>
    internal static class LayoutLoader
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        static Dictionary<string, Type> viewTypes;

        static Type ViewType(string xmlName, bool hasChildren)
        {
            if (viewTypes == null)
            {
                var d = new Dictionary<string, Type>();
                foreach (Type t in typeof(View).Assembly.GetTypes())
                    if (typeof(View).IsAssignableFrom(t) && !t.IsAbstract && t.IsPublic)
                        d.TryAdd(t.Name, t);
                viewTypes = d;
            }
            string simple = xmlName.Substring(xmlName.LastIndexOf('.') + 1);
            if (xmlName == "view" || xmlName == "View") return typeof(View);
            if (viewTypes.TryGetValue(simple, out Type found)) return found;
            Assembly app = ResourceMap.AppAssembly;
            Type own = app?.GetTypes().FirstOrDefault(t => typeof(View).IsAssignableFrom(t)
                && string.Equals(t.FullName, xmlName, StringComparison.OrdinalIgnoreCase));
            if (own != null) return own;
            // An element naming no known class becomes a plain ViewGroup or View here; Android's
            // LayoutInflater throws an InflateException instead.
            return hasChildren ? typeof(ViewGroup) : typeof(View);
        }

        public static View Inflate(Context context, int layoutId, ViewGroup root, bool attachToRoot)
        {
            XElement top = ResourceMap.ReadXml("layout", "layout", layoutId).Root;
            if (top.Name.LocalName == "merge")
            {
                foreach (XElement child in top.Elements())
                    root.AddView(Build(context, child));
                return root;
            }
            View view = Build(context, top);
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        static View Build(Context context, XElement e)
        {
            string name = e.Name.LocalName;
            if (name == "include")
            {
                string layout = (string)e.Attribute("layout");
                int layoutId = ResourceMap.IdOf("layout", layout.Substring(layout.IndexOf('/') + 1));
                View included = Inflate(context, layoutId, null, false);
                string incId = (string)e.Attribute(AndroidNs + "id");
                if (incId != null) included.Id = ResourceMap.IdFromXml(incId);
                return included;
            }
            Type type = ViewType(name, e.HasElements);
            var view = (View)Activator.CreateInstance(type, context);
            view.XmlName = name;
            foreach (XAttribute a in e.Attributes())
                if (!a.IsNamespaceDeclaration)
                    view.Attributes[a.Name.LocalName] = a.Value;
            // Only the attributes handled in Apply take effect; layout parameters, sizes, margins
            // and styles are kept in Attributes but not applied, unlike Android.
            Apply(view, e);
            if (e.HasElements)
            {
                if (view is ViewGroup group)
                {
                    foreach (XElement child in e.Elements())
                        group.AddView(Build(context, child));
                }
            }
            return view;
        }

        static void Apply(View view, XElement e)
        {
            string A(string n) => (string)e.Attribute(AndroidNs + n);
            string id = A("id");
            if (id != null) view.Id = ResourceMap.IdFromXml(id);
            string vis = A("visibility");
            if (vis == "gone") view.Visibility = ViewStates.Gone;
            else if (vis == "invisible") view.Visibility = ViewStates.Invisible;
            if (A("enabled") == "false") view.Enabled = false;
            if (A("tag") != null) view.Tag = A("tag");
            if (view is TextView tv)
            {
                if (A("text") != null) tv.SetTextQuiet(ResourceMap.Text(A("text")));
                if (A("hint") != null) tv.Hint = ResourceMap.Text(A("hint"));
            }
            if (view is CompoundButton cb && A("checked") == "true") cb.Checked = true;
            if (view is ImageView iv && A("src") is string src && src.StartsWith("@") && src.Contains('/'))
                iv.SetImageResource(ResourceMap.IdOf(src.Substring(1, src.IndexOf('/') - 1), src.Substring(src.IndexOf('/') + 1)));
            if (A("background") is string bg)
            {
                if (bg.StartsWith("@color/")) bg = ResourceMap.ValuesEntry("color", bg) ?? bg;
                if (bg.StartsWith("#") && (bg.Length == 4 || bg.Length == 5))   // XML's #RGB / #ARGB
                    bg = "#" + string.Concat(bg.Substring(1).Select(c => new string(c, 2)));
                if (bg.StartsWith("#")) view.SetBackgroundColor(Android.Graphics.Color.ParseColor(bg));
                else if (bg.StartsWith("@") && bg.Contains('/'))
                    view.SetBackgroundResource(ResourceMap.IdOf(bg.Substring(1, bg.IndexOf('/') - 1), bg.Substring(bg.IndexOf('/') + 1)));
            }
            if (view is LinearLayout ll && A("orientation") == "vertical") ll.Orientation = Orientation.Vertical;
        }

        public static void InflateMenu(Context context, int menuRes, IMenu menu)
        {
            XElement top = ResourceMap.ReadXml("menu", "menu", menuRes).Root;
            AddItems(context, top, (Menu)menu);
        }

        static void AddItems(Context context, XElement parent, Menu menu)
        {
            foreach (XElement e in parent.Elements())
            {
                if (e.Name.LocalName == "group") { AddItems(context, e, menu); continue; }
                if (e.Name.LocalName != "item") continue;
                string A(string n) => (string)e.Attribute(AndroidNs + n);
                var item = new MenuItem(A("id") != null ? ResourceMap.IdFromXml(A("id")) : 0, ResourceMap.Text(A("title")) ?? "");
                if (A("visible") == "false") item.SetVisible(false);
                if (A("enabled") == "false") item.SetEnabled(false);
                menu.Items.Add(item);
                XElement sub = e.Element("menu");
                // A nested menu's items are added flat into the same menu; Android builds a
                // SubMenu under the item instead.
                if (sub != null) AddItems(context, sub, menu);
            }
        }
    }
}
