// Stand-in for the Android host: resource ids and the app's resource files. Not Google's or Microsoft's code.
//
// How an id becomes a name: the app's own `Resource` class (Resource.designer.cs and its partial: nested classes
// Id, Layout, Menu, Drawable, Style, ... of int constants) is read by reflection. The app assembly is the one passed
// to Device.Launch, or else the first loaded assembly (other than this one) that holds a type named `Resource` with a
// nested `Layout` class. Layout XML is read from <Device.ResourcesFolder>/layout/<name>.xml, menus from menu/<name>.xml,
// strings from values/*.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Host
{
    public static class ResourceMap
    {
        static Assembly app;
        static Dictionary<string, Dictionary<string, int>> byName;   // kind ("id", "layout", ...) -> name -> value
        static Dictionary<string, Dictionary<int, string>> byValue;  // kind -> value -> name
        static Dictionary<string, string> values;
        static int nextId = 0x00ff0001;
        static readonly object sync = new object();

        public static Assembly AppAssembly
        {
            get
            {
                if (app == null)
                {
                    foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        if (a == typeof(ResourceMap).Assembly || a.IsDynamic) continue;
                        Type[] types;
                        try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                        if (types.Any(t => t.Name == "Resource" && t.GetNestedType("Layout") != null)) { app = a; break; }
                    }
                }
                return app;
            }
            set { lock (sync) { app = value; byName = null; byValue = null; } }
        }

        static void Load()
        {
            if (byName != null) return;
            lock (sync)
            {
                if (byName != null) return;
                var n = new Dictionary<string, Dictionary<string, int>>(StringComparer.OrdinalIgnoreCase);
                var v = new Dictionary<string, Dictionary<int, string>>(StringComparer.OrdinalIgnoreCase);
                Type res = AppAssembly?.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
                if (res != null)
                {
                    foreach (Type kind in res.GetNestedTypes())
                    {
                        string k = kind.Name.ToLowerInvariant();
                        var names = new Dictionary<string, int>(StringComparer.Ordinal);
                        var values = new Dictionary<int, string>();
                        foreach (FieldInfo f in kind.GetFields(BindingFlags.Public | BindingFlags.Static))
                        {
                            if (f.FieldType != typeof(int)) continue;
                            int val = (int)f.GetValue(null);
                            names[f.Name] = val;
                            values.TryAdd(val, f.Name);
                        }
                        n[k] = names;
                        v[k] = values;
                    }
                }
                byValue = v;
                byName = n;
            }
        }

        /// <summary>The name of resource <paramref name="value"/> of a kind ("id", "layout", "menu", "drawable", ...), or null.</summary>
        public static string Name(string kind, int value)
        {
            Load();
            lock (sync)
                return byValue.TryGetValue(kind, out var d) && d.TryGetValue(value, out var s) ? s : null;
        }

        /// <summary>The value of a named resource; an id not declared in Resource gets a new one (as "@+id/" does).</summary>
        public static int IdOf(string kind, string name)
        {
            Load();
            lock (sync)
            {
                if (!byName.TryGetValue(kind, out var d))
                {
                    byName[kind] = d = new Dictionary<string, int>(StringComparer.Ordinal);
                    byValue[kind] = new Dictionary<int, string>();
                }
                if (d.TryGetValue(name, out int val)) return val;
                val = nextId++;
                d[name] = val;
                byValue[kind][val] = name;
                return val;
            }
        }

        /// <summary>"@+id/x", "@id/x" or "@android:id/x" -> the id's value.</summary>
        public static int IdFromXml(string s)
        {
            int slash = s.IndexOf('/');
            return IdOf("id", slash >= 0 ? s.Substring(slash + 1) : s);
        }

        internal static XDocument ReadXml(string folder, string kind, int value)
        {
            string name = Name(kind, value)
                ?? throw new Android.Content.Res.Resources.NotFoundException($"Resource ID #0x{value:x} ({kind}) is not in the app's Resource class");
            string file = Path.Combine(Device.ResourcesFolder, folder, name + ".xml");
            if (!File.Exists(file))
                throw new Android.Content.Res.Resources.NotFoundException($"{kind} resource {name}: no file {file}");
            return XDocument.Load(file);
        }

        /// <summary>A value from values/*.xml: kind "string" or "color", name as in "@string/x" or "x"; null if absent.</summary>
        public static string ValuesEntry(string kind, string name)
        {
            int slash = name.IndexOf('/');
            if (name.StartsWith("@") && slash > 0) name = name.Substring(slash + 1);
            lock (sync)
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    string dir = Path.Combine(Device.ResourcesFolder, "values");
                    if (Directory.Exists(dir))
                        foreach (string f in Directory.GetFiles(dir, "*.xml"))
                            foreach (XElement e in XDocument.Load(f).Root.Elements())
                                if (e.Attribute("name") != null)
                                    values[e.Name.LocalName + "/" + (string)e.Attribute("name")] = e.Value;
                }
                return values.TryGetValue(kind + "/" + name, out var s) ? s : null;
            }
        }

        public static string String(string name) => ValuesEntry("string", name);

        /// <summary>Resolves "@string/x" references in attribute text; other text is returned as it is.</summary>
        public static string Text(string s) => s != null && s.StartsWith("@string/") ? String(s) ?? s : s;
    }
}
