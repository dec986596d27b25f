// The device console of the Android stand-in (not Google's or Microsoft's code): prints what the device shows:
// the activity (title, options menu, fragments, views), the dialogs on top of it, toasts, notifications and
// exceptions nothing caught. A view is printed as: id name (or -), type, "text", then its state; views that have
// neither an id nor text are left out (their children are printed); a list prints its items as [index].
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;

namespace Android.Host
{
    internal sealed class Screen
    {
        int crashesShown;

        public void Print()
        {
            var o = new StringBuilder();
            Device.Run(() => Build(o));
            Console.Write(o.ToString());
            Console.Out.Flush();
        }

        void Build(StringBuilder o)
        {
            Activity a = Device.CurrentActivity;
            var fragments = a is FragmentActivity fa ? All(fa.SupportFragmentManager).ToList() : new List<Fragment>();
            if (a == null) o.AppendLine("== (no activity: the app has ended)");
            else
            {
                o.AppendLine($"== {a.GetType().Name}" + (string.IsNullOrEmpty(a.Title) ? "" : $" \"{a.Title}\""));
                if (a.OptionsMenu is Menu m && m.Items.Any(i => i.IsVisible))
                    o.AppendLine("menu: " + string.Join(", ", m.Items.Where(i => i.IsVisible).Select(i => $"{i.IdName ?? "-"} \"{i.Title}\"")));
                if (fragments.Count > 0)
                    o.AppendLine("fragments: " + string.Join(", ", fragments.Select(f => f.GetType().Name
                        + (f.Id != 0 ? " in " + (ResourceMap.Name("id", f.Id) ?? f.Id.ToString()) : "")
                        + (f.Tag != null ? $" \"{f.Tag}\"" : "")
                        + (f is DialogFragment df && df.Dialog != null ? " (dialog)" : ""))));
                Tree(a.Window.DecorView, 0, o);
            }
            foreach (Dialog d in Device.ShownDialogs)
            {
                var owner = fragments.OfType<DialogFragment>().FirstOrDefault(f => f.Dialog == d);
                o.Append("-- dialog" + (owner != null ? " " + owner.GetType().Name : ""));
                if (!string.IsNullOrEmpty(d.Title)) o.Append($" title \"{Text(d.Title)}\"");
                if (!string.IsNullOrEmpty(d.Message)) o.Append($" message \"{Text(d.Message)}\"");
                foreach (var b in d.Buttons) o.Append($" [{b.Key.ToString().ToLowerInvariant()} \"{b.Value}\"]");
                o.AppendLine();
                Tree(d.Window.DecorView, 1, o);
            }
            lock (Device.Toasts)
            {
                foreach (string t in Device.Toasts) o.AppendLine($"toast: \"{Text(t)}\"");
                Device.Toasts.Clear();
            }
            lock (Device.Notifications)
                foreach (var n in Device.Notifications)
                    o.AppendLine($"notification {n.Key}: \"{Text(n.Value.Title)}\" \"{Text(n.Value.Text)}\"");
            if (Device.PendingScan != null) o.AppendLine("camera: the scanner waits for a code (scan <text>)");
            lock (Device.Crashes)
            {
                for (; crashesShown < Device.Crashes.Count; crashesShown++)
                    o.AppendLine($"crash: {Device.Crashes[crashesShown].GetType().Name}: {Text(Device.Crashes[crashesShown].Message)}");
            }
        }

        static IEnumerable<Fragment> All(FragmentManager fm)
        {
            foreach (Fragment f in fm.Fragments)
            {
                yield return f;
                if (f.IsAdded && f.Activity != null)
                    foreach (Fragment c in All(f.ChildFragmentManager)) yield return c;
            }
        }

        static void Tree(View v, int depth, StringBuilder o)
        {
            if (v.Visibility == ViewStates.Gone) return;
            bool shown = v.IdName != null || v is TextView t && t.Text.Length > 0;
            if (shown) o.Append(' ', depth * 2).AppendLine(Describe(v));
            int d = shown ? depth + 1 : depth;
            if (v is RecyclerView list)
            {
                if (!shown) o.Append(' ', depth * 2).AppendLine(Describe(v));
                for (int i = 0; i < list.Holders.Count; i++)
                {
                    o.Append(' ', d * 2).AppendLine($"[{i}]");
                    Tree(list.Holders[i].ItemView, d + 1, o);
                }
                return;
            }
            if (v is ViewGroup g)
                foreach (View c in g.Children.ToList()) Tree(c, d, o);
        }

        static string Describe(View v)
        {
            var s = new StringBuilder((v.IdName ?? "-") + " " + v.GetType().Name);
            if (v is TextView t)
            {
                if (t.Text.Length > 0) s.Append($" \"{Text(t.Text)}\"");
                else if (!string.IsNullOrEmpty(t.Hint)) s.Append($" hint \"{Text(t.Hint)}\"");
                if (t.CurrentTextColor != Color.Black) s.Append(" fg=" + t.CurrentTextColor);
            }
            if (v is CompoundButton c) s.Append(c.Checked ? " checked" : " unchecked");
            if (v is RecyclerView r) s.Append($" ({r.Holders.Count} items)");
            if (v is AndroidX.AppCompat.Widget.Toolbar tb && !string.IsNullOrEmpty(tb.Title)) s.Append($" title \"{Text(tb.Title)}\"");
            if (v is AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout sr && sr.Refreshing) s.Append(" refreshing");
            if (!v.Enabled) s.Append(" disabled");
            if (v.Visibility == ViewStates.Invisible) s.Append(" invisible");
            if (v.Background != null) s.Append(" bg=" + v.Background);
            if (v is ImageView iv && iv.Drawable != null) s.Append(" img=" + (iv.Drawable is Android.Graphics.Drawables.BitmapDrawable ? "bitmap" : iv.Drawable.ToString()));
            return s.ToString();
        }

        static string Text(string s) => (s ?? "").Replace("\r", "").Replace("\n", "\\n");
    }
}
