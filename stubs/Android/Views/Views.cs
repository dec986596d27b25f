// Stand-in for the Android SDK's Android.Views namespace (Mono.Android), not Google's or Microsoft's code.
// A view keeps its state (id, visibility, enabled, background, tag, the XML attributes it was built from) and raises
// its events when the device does: PerformClick / PerformLongClick / DispatchKey / DispatchTouch are the taps and
// keys a console hands it. ViewGroup holds the children; FindViewById searches the view and its descendants.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.OS;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public class View
    {
        public const int NoId = -1;

        public View(Context context) { Context = context; }

        public Context Context { get; }
        public int Id { get; set; } = NoId;
        public IViewParent Parent => parent;
        internal ViewGroup parent;

        /// <summary>The XML element this view was inflated from (e.g. "TextView"), or null when created in code.</summary>
        public string XmlName { get; internal set; }
        /// <summary>The attributes of that element by local name (e.g. "text", "layout_width").</summary>
        public readonly Dictionary<string, string> Attributes = new Dictionary<string, string>();

        /// <summary>The id's name from the app's Resource.Id, or null.</summary>
        public string IdName => Id == NoId ? null : ResourceMap.Name("id", Id);

        public ViewStates Visibility { get; set; } = ViewStates.Visible;
        public virtual bool Enabled { get; set; } = true;
        public object Tag { get; set; }
        public Drawable Background { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public float Rotation { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int Right => Left + Width;
        public int Bottom => Top + Height;

        /// <summary>The width the device's layout gives the view (see Measure).</summary>
        public int Width => Measure(true);
        /// <summary>The height the device's layout gives the view (see Measure).</summary>
        public int Height => Measure(false);

        /// <summary>A plain layout pass on a 1080x1920 screen: a size in dp/sp/px is taken as it is; match_parent is
        /// the parent's size (the screen's for a root); wrap_content is the parent's width and, for the height, the
        /// children's (stacked in a vertical LinearLayout, else the tallest) or 48dp for a view without children.</summary>
        int Measure(bool width)
        {
            float density = Android.Content.Res.Resources.Instance.DisplayMetrics.Density;
            int? lp = width ? LayoutParameters?.Width : LayoutParameters?.Height;
            string xml = Attributes.TryGetValue(width ? "layout_width" : "layout_height", out string a) ? a : null;
            if (lp > 0) return lp.Value;
            if (lp == null && xml != null)
            {
                string num = new string(xml.TakeWhile(c => char.IsDigit(c) || c == '.').ToArray());
                if (num.Length > 0 && float.TryParse(num, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float v))
                    return (int)(xml.EndsWith("px") ? v : v * density);
            }
            bool match = lp == ViewGroup.LayoutParams.MatchParent || xml == "match_parent" || xml == "fill_parent";
            if (width || match)
            {
                if (parent == null)
                {
                    var dm = Android.Content.Res.Resources.Instance.DisplayMetrics;
                    return width ? dm.WidthPixels : dm.HeightPixels - (int)(80 * density);
                }
                if (width || !parent.WrapsHeight) return parent.Measure(width);
            }
            return WrapHeight(density);
        }

        internal bool WrapsHeight
        {
            get
            {
                int? lp = LayoutParameters?.Height;
                string xml = Attributes.TryGetValue("layout_height", out string a) ? a : null;
                return lp == ViewGroup.LayoutParams.WrapContent || (lp == null && (xml == null || xml == "wrap_content"));
            }
        }

        internal virtual int WrapHeight(float density) => (int)(48 * density);
        public IBinder WindowToken { get; } = new Binder();

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<KeyEventArgs> KeyPress;

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
        public void SetBackgroundResource(int resid) => Background = resid == 0 ? null : new ResourceDrawable(resid);
        public void SetPadding(int left, int top, int right, int bottom) { }
        public bool Post(Action action) { Looper.MainLooper.Post(action); return true; }
        public void StartAnimation(Android.Views.Animations.Animation animation) { }
        public bool RequestFocusFromTouch() => true;
        public void ClearFocus() { }

        public T FindViewById<T>(int id) where T : View
        {
            View v = FindView(id);
            if (v == null) return null;
            return v as T ?? throw new InvalidCastException(
                $"view {v.IdName ?? id.ToString()} is a {v.GetType().Name} ({v.XmlName}), not a {typeof(T).Name}");
        }

        internal virtual View FindView(int id) => Id == id ? this : null;

        // ---- what the device does ----

        /// <summary>A tap: the click listener and Click handlers run (nothing when disabled).</summary>
        public virtual bool PerformClick()
        {
            if (!Enabled) return false;
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        public bool CallOnClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        /// <summary>A long press: the LongClick handlers run.</summary>
        public bool PerformLongClick()
        {
            if (!Enabled || LongClick == null) return false;
            var args = new LongClickEventArgs(true);
            LongClick(this, args);
            return args.Handled;
        }

        public bool DispatchTouch(MotionEvent e)
        {
            if (Touch == null) return false;
            var args = new TouchEventArgs(true, e);
            Touch(this, args);
            return args.Handled;
        }

        /// <summary>The key going down or up: the KeyPress handlers run.</summary>
        public bool DispatchKey(Keycode keyCode)
        {
            if (KeyPress == null) return false;
            var args = new KeyEventArgs(true, keyCode);
            KeyPress(this, args);
            return args.Handled;
        }

        protected virtual void OnDraw(Canvas canvas) { }

        public interface IOnClickListener { }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }

        public class KeyEventArgs : EventArgs
        {
            public KeyEventArgs(bool handled, Keycode keyCode) { Handled = handled; KeyCode = keyCode; }
            public bool Handled { get; set; }
            public Keycode KeyCode { get; }
        }
    }

    public interface IViewParent { }

    public class ViewGroup : View, IViewParent
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public IReadOnlyList<View> Children => children;

        public void AddView(View child) => AddView(child, -1);

        public void AddView(View child, int index)
        {
            if (child.parent != null)
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.parent = this;
            if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child);
        }

        public void AddView(View child, LayoutParams lp)
        {
            child.LayoutParameters = lp;
            AddView(child);
        }

        public void RemoveView(View child)
        {
            if (children.Remove(child)) child.parent = null;
        }

        public void RemoveAllViews()
        {
            foreach (View c in children) c.parent = null;
            children.Clear();
        }

        public void RemoveAllViewsInLayout() => RemoveAllViews();

        internal override int WrapHeight(float density)
        {
            if (children.Count == 0) return 0;
            var shown = children.Where(c => c.Visibility != ViewStates.Gone).Select(c => c.Height).DefaultIfEmpty(0);
            return this is Android.Widget.LinearLayout ll && ll.Orientation == Android.Widget.Orientation.Vertical ? shown.Sum() : shown.Max();
        }

        internal override View FindView(int id)
        {
            if (Id == id) return this;
            foreach (View c in children)
            {
                View f = c.FindView(id);
                if (f != null) return f;
            }
            return null;
        }

        public class LayoutParams
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
        }
    }

    public class LayoutInflater
    {
        LayoutInflater(Context context) { Context = context; }
        public Context Context { get; }
        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        /// <summary>Builds the view tree of layout <paramref name="resource"/> from the app's layout XML.</summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot) => LayoutLoader.Inflate(Context, resource, root, attachToRoot);
    }

    /// <summary>A window: a dialog's or an activity's; its DecorView holds the content.</summary>
    public class Window
    {
        internal Window(Context context) { DecorView = new Android.Widget.FrameLayout(context); }
        public Android.Widget.FrameLayout DecorView { get; }
        public void SetLayout(int width, int height) { }
    }

    [Flags]
    public enum GravityFlags { Center = 17 }

    public enum TextAlignment { Gravity = 1 }

    /// <summary>Num0 + n is the key of digit n.</summary>
    public enum Keycode { Num0 = 7, Enter = 66, Del = 67 }

    public enum MotionEventActions { Down = 0, Up = 1, Move = 2 }

    public class MotionEvent
    {
        readonly float x, y;
        public MotionEvent(MotionEventActions action, float x, float y) { Action = action; this.x = x; this.y = y; }
        public MotionEventActions Action { get; }
        public float GetX() => x;
        public float GetY() => y;
    }

    // ---- menus ----

    public interface IMenu
    {
        IMenuItem FindItem(int id);
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        IMenuItem SetVisible(bool visible);
        IMenuItem SetIcon(int iconRes);
    }

    /// <summary>An options menu: its items in XML order.</summary>
    public class Menu : IMenu
    {
        internal Menu() { }
        public readonly List<MenuItem> Items = new List<MenuItem>();
        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);
    }

    public class MenuItem : IMenuItem
    {
        internal MenuItem(int id, string title) { ItemId = id; Title = title; }
        public int ItemId { get; }
        public string Title { get; }
        public string IdName => ResourceMap.Name("id", ItemId);
        public bool IsVisible { get; private set; } = true;
        public bool IsEnabled { get; private set; } = true;
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        internal void SetEnabled(bool enabled) => IsEnabled = enabled;
        public IMenuItem SetIcon(int iconRes) => this;
    }

    public class MenuInflater
    {
        readonly Context context;
        public MenuInflater(Context context) { this.context = context; }

        /// <summary>Adds the items of the app's menu XML <paramref name="menuRes"/> to <paramref name="menu"/>.</summary>
        public void Inflate(int menuRes, IMenu menu) => LayoutLoader.InflateMenu(context, menuRes, menu);
    }
}

namespace Android.Views.Animations
{
    public class Animation { }

    public class AlphaAnimation : Animation
    {
        public AlphaAnimation(float fromAlpha, float toAlpha) { }
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1 }

    [Flags]
    public enum ShowFlags { Forced = 2 }

    public enum ImeAction { Done = 6 }

    /// <summary>The soft keyboard: the stand-in only remembers whether it is shown.</summary>
    public class InputMethodManager
    {
        public bool IsKeyboardShown { get; private set; }
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) { bool was = IsKeyboardShown; IsKeyboardShown = false; return was; }
        public bool ShowSoftInput(View view, ShowFlags flags) { IsKeyboardShown = true; return true; }
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) => IsKeyboardShown = !IsKeyboardShown;
    }
}
