// The device console of the Android stand-in (not Google's or Microsoft's code): carries out one command line as
// the device's touch screen, keys, NFC reader and camera would (Program.Usage lists the commands). Views are looked
// up by their id name, in the top dialog first, then in the activity; views without an id by "-" and their text, index
// or place.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace Android.Host
{
    internal static class Commands
    {
        public static void Run(string line)
        {
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string Arg(int i) => i < w.Length ? w[i] : throw new ArgumentException($"{w[0]}: argument {i} missing (help lists the commands)");
            switch (w[0])
            {
                case "tap":
                case "long":
                    {
                        View v = Arg(1) == "-" && w.Length >= 3 && !(int.TryParse(w[2], out _) && Shown<RecyclerView>() != null)
                            ? Shown<View>(line.Substring(line.IndexOf(" - ") + 3).Trim()) ?? throw new ArgumentException("no view without an id shows that text")
                            : w.Length >= 3 ? ListItem(Arg(1), Arg(2), w.Length > 3 ? w[3] : null) : Find(Arg(1));
                        bool done = false, enabled = true;
                        Device.Run(() => { enabled = v.Enabled; done = w[0] == "tap" ? v.PerformClick() : v.PerformLongClick(); });
                        if (!enabled) Console.WriteLine($"({Arg(1)} is disabled)");
                        else if (!done) Console.WriteLine("(nothing handles it)");
                        break;
                    }
                case "type":
                    {
                        var t = Field(Arg(1));
                        string text = line.Substring(line.IndexOf(Arg(1), line.IndexOf(' ')) + Arg(1).Length).Trim();
                        Device.Run(() => { t.RequestFocusFromTouch(); t.Text = text; });
                        break;
                    }
                case "key":
                    {
                        var t = Field(Arg(1));
                        string k = Arg(2);
                        if (k == "done") { Device.Run(() => t.PerformEditorAction(ImeAction.Done)); break; }
                        Keycode code = k == "enter" ? Keycode.Enter : k == "del" ? Keycode.Del
                            : k.Length == 1 && char.IsDigit(k[0]) ? Keycode.Num0 + (k[0] - '0') : throw new ArgumentException("key: enter, del, done or a digit");
                        Device.Run(() =>
                        {
                            bool handled = t.DispatchKey(code);   // the key goes down
                            t.DispatchKey(code);                  // and up
                            if (handled || !(t is EditText)) return;
                            // When no handler takes the key, the console edits the EditText
                            // itself: del drops the last character and a digit goes on the end. A
                            // real EditText's key listener edits at the cursor instead.
                            if (code == Keycode.Del && t.Text.Length > 0) t.Text = t.Text.Substring(0, t.Text.Length - 1);
                            else if (code != Keycode.Del && code != Keycode.Enter) t.Append(k);
                        });
                        break;
                    }
                case "swipe":
                    {
                        var list = Find<RecyclerView>(Arg(1));
                        int dir = Arg(3) == "left" ? ItemTouchHelper.Left : Arg(3) == "right" ? ItemTouchHelper.Right : throw new ArgumentException("swipe: left or right");
                        bool done = false;
                        Device.Run(() => done = list.SwipeItem(Index(Arg(2)), dir));
                        if (!done) Console.WriteLine("(the item does not swipe that way)");
                        break;
                    }
                case "refresh":
                    {
                        var r = Find<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(Arg(1));
                        Device.Run(r.PerformRefresh);
                        break;
                    }
                case "touch":
                    {
                        View v = Find(Arg(1));
                        var points = w.Skip(2).Select(p => p.Split(',')).Select(p => (x: Number(p[0]), y: Number(p[1]))).ToList();
                        if (points.Count == 0) throw new ArgumentException("touch: at least one point x,y");
                        Device.Run(() =>
                        {
                            for (int i = 0; i < points.Count; i++)
                            {
                                var action = i == 0 ? MotionEventActions.Down : MotionEventActions.Move;
                                v.DispatchTouch(new MotionEvent(action, points[i].x, points[i].y));
                            }
                            v.DispatchTouch(new MotionEvent(MotionEventActions.Up, points[^1].x, points[^1].y));
                        });
                        break;
                    }
                case "menu":
                    {
                        Activity a = Device.CurrentActivity ?? throw new InvalidOperationException("no activity");
                        Device.Run(() =>
                        {
                            var menu = (Menu)a.OpenOptionsMenu() ?? throw new InvalidOperationException("the activity has no options menu");
                            if (w.Length < 2)
                            {
                                if (!menu.Items.Any(i => i.IsVisible)) Console.WriteLine("  (the menu is empty)");
                                foreach (MenuItem i in menu.Items.Where(i => i.IsVisible))
                                    Console.WriteLine($"  {i.IdName ?? "-"} \"{i.Title}\"" + (i.IsEnabled ? "" : " disabled"));
                                return;
                            }
                            MenuItem item = menu.Items.FirstOrDefault(i => i.IsVisible && i.IdName == w[1])
                                ?? throw new ArgumentException($"the menu has no item {w[1]}");
                            if (item.IsEnabled) a.PerformOptionsItemSelected(item);
                        });
                        break;
                    }
                case "button":
                    {
                        Dialog d = Device.ShownDialogs.LastOrDefault() ?? throw new InvalidOperationException("no dialog on the screen");
                        var which = Arg(1) switch
                        {
                            "positive" => DialogButtonType.Positive,
                            "negative" => DialogButtonType.Negative,
                            "neutral" => DialogButtonType.Neutral,
                            _ => throw new ArgumentException("button: positive, negative or neutral"),
                        };
                        Device.Run(() => d.ClickButton(which));
                        break;
                    }
                case "back":
                    Device.Back();
                    break;
                case "nfc":
                    Device.ReadNfcTag(Convert.FromHexString(Arg(1))).Wait();
                    break;
                case "scan":
                    if (Device.PendingScan == null) throw new InvalidOperationException("the camera scanner is not open");
                    Device.Scan(w.Length > 1 ? line.Substring(line.IndexOf(' ') + 1).Trim() : null);
                    break;
                case "wait":
                    Thread.Sleep(TimeSpan.FromSeconds(w.Length > 1 ? Number(w[1]) : 1));
                    break;
                case "waitfor":
                    {
                        string text = w.Length > 2 ? line.Substring(line.IndexOf(w[1], line.IndexOf(' ')) + w[1].Length).Trim() : null;
                        DateTime end = DateTime.UtcNow.AddSeconds(60);
                        while (true)
                        {
                            View v = null;
                            Device.Run(() => v = Search(w[1], text));
                            if (v != null && v.Enabled) break;
                            if (DateTime.UtcNow > end) throw new TimeoutException($"waitfor: {w[1]} did not show in 60 s");
                            Thread.Sleep(200);
                        }
                        break;
                    }
                case "show":
                    break;
                default:
                    throw new ArgumentException($"unknown command {w[0]} (help lists the commands)");
            }
        }

        static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        static int Index(string s) => int.TryParse(s, out int i) ? i : throw new ArgumentException($"{s} is not an item index");

        static T Find<T>(string id) where T : View
            => (id == "-" ? Shown<T>() : Find(id) as T) ?? throw new ArgumentException($"{id} is not a {typeof(T).Name}");

        /// <summary>A field by its id name; "-" the first field without an id of the top dialog (else of the activity),
        /// "-2" the second.</summary>
        static TextView Field(string id)
        {
            if (!id.StartsWith("-")) return Find<TextView>(id);
            int n = id == "-" ? 1 : Index(id.Substring(1));
            EditText f = null;
            Device.Run(() => f = Roots().Select(r => Unnamed(r).OfType<EditText>().Skip(n - 1).FirstOrDefault()).FirstOrDefault(e => e != null));
            return f ?? throw new ArgumentException($"no field {id} without an id on the screen");
        }

        /// <summary>The first shown T without an id ("-"): in the dialogs (top first), then in the activity; with a text,
        /// the one showing just that text, else the first whose text holds it.</summary>
        static T Shown<T>(string text = null) where T : View
        {
            T v = null;
            Device.Run(() =>
            {
                var all = Roots().SelectMany(Unnamed).OfType<T>().ToList();
                v = text == null ? all.FirstOrDefault()
                    : all.FirstOrDefault(x => x is TextView t && t.Text == text) ?? all.FirstOrDefault(x => x is TextView t && t.Text.Contains(text));
            });
            return v;
        }

        static IEnumerable<View> Roots()
        {
            foreach (Dialog d in Enumerable.Reverse(Device.ShownDialogs)) yield return d.Window.DecorView;
            if (Device.CurrentActivity != null) yield return Device.CurrentActivity.Window.DecorView;
        }

        /// <summary>The shown views without an id under v, in the order the screen prints them.</summary>
        static IEnumerable<View> Unnamed(View v)
        {
            if (v.Visibility == ViewStates.Gone) yield break;
            if (v.IdName == null) yield return v;
            if (v is ViewGroup g)
                foreach (View c in g.Children.ToList())
                    foreach (View f in Unnamed(c)) yield return f;
        }

        static View Find(string id)
        {
            View v = null;
            Device.Run(() => v = Search(id));
            return v ?? throw new ArgumentException($"no view {id} on the screen");
        }

        /// <summary>The first shown view with this id name ("-": one without an id, as the screen prints it) showing the
        /// text, if given: in the dialogs (top first), then in the activity.</summary>
        static View Search(string id, string text = null) => Roots().Select(r => Search(r, id, text)).FirstOrDefault(v => v != null);

        static View Search(View v, string id, string text = null)
        {
            if (v.Visibility == ViewStates.Gone) return null;
            if ((v.IdName ?? "-") == id && (text == null || v is TextView t && t.Text.Contains(text))) return v;
            if (v is ViewGroup g)
                foreach (View c in g.Children.ToList())
                {
                    View f = Search(c, id, text);
                    if (f != null) return f;
                }
            return null;
        }

        static View ListItem(string listId, string index, string viewId)
        {
            var list = Find<RecyclerView>(listId);
            View item = null;
            Device.Run(() =>
            {
                int i = Index(index);
                if (i < 0 || i >= list.Holders.Count) throw new ArgumentException($"{listId} has {list.Holders.Count} items, no item {i}");
                item = list.Holders[i].ItemView;
            });
            if (viewId == null) return item;
            View v = null;
            Device.Run(() => v = Search(item, viewId));
            return v ?? throw new ArgumentException($"item {index} of {listId} has no view {viewId}");
        }
    }
}
