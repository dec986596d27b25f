// Stand-in for the Android SDK's Android.Widget namespace (Mono.Android), not Google's or Microsoft's code.
// Thin views over Android.Views.View: they keep their text, checked state, image and the like; setting the text
// raises TextChanged as a TextWatcher sees it on a device; a tap on a check box toggles it before Click runs.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public class TextView : View
    {
        string text = "";

        public TextView(Context context) : base(context) { }

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;

        public string Text
        {
            get => text;
            set
            {
                text = value ?? "";
                TextChanged?.Invoke(this, new TextChangedEventArgs(text));
            }
        }

        internal void SetTextQuiet(string value) => text = value ?? "";

        public string Hint { get; set; }
        public Color CurrentTextColor { get; private set; } = Color.Black;
        public float TextSize { get; set; } = 14f;
        public GravityFlags Gravity { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public InputTypes InputType { get; set; }

        public void SetText(string value, BufferType type) => Text = value;
        public void Append(string value) => Text = text + value;
        public void SetTextColor(Color color) => CurrentTextColor = color;
        /// <summary>
        /// The unit argument is ignored and the number is stored as it is, so TextSize reads back
        /// what was passed; Android converts the size from the given unit to pixels, and its
        /// TextSize getter returns pixels.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;
        /// <summary>
        /// Does nothing in this stub; Android's SetWidth makes the TextView exactly that many
        /// pixels wide.
        /// </summary>
        public void SetWidth(int pixels) { }
        public void SetHeight(int pixels) { }

        /// <summary>The keyboard's action key (Done, Go, ...): the EditorAction handlers run.</summary>
        public bool PerformEditorAction(ImeAction action)
        {
            if (EditorAction == null) return false;
            var args = new EditorActionEventArgs(true, action);
            EditorAction(this, args);
            return args.Handled;
        }

        public enum BufferType { Normal = 0 }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId) { Handled = handled; ActionId = actionId; }
            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        /// <summary>
        /// Does nothing in this stub; Android's EditText moves the cursor to the index and throws
        /// when the index is outside the text.
        /// </summary>
        public void SetSelection(int index) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class CompoundButton : Button
    {
        public CompoundButton(Context context) : base(context) { }

        public bool Checked { get; set; }

        public void Toggle() => Checked = !Checked;

        public override bool PerformClick()
        {
            // A disabled button stays as it is and returns false here, without running Click;
            // Android's PerformClick toggles and runs the click listener whatever the enabled
            // state.
            if (!Enabled) return false;
            Toggle();
            return base.PerformClick();
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public Drawable Drawable { get; private set; }
        public void SetImageResource(int resId) => Drawable = resId == 0 ? null : new ResourceDrawable(resId);
        public void SetImageBitmap(Bitmap bm) => Drawable = bm == null ? null : new BitmapDrawable(Context?.Resources, bm);
        public void SetImageDrawable(Drawable drawable) => Drawable = drawable;
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public int Max { get; set; } = 100;
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
    }

    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public Orientation Orientation { get; set; }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
    }

    public enum ToastLength { Short = 0, Long = 1 }

    /// <summary>A shown toast goes to Android.Host.Device.Toasts.</summary>
    public class Toast
    {
        Toast(string text) { Text = text; }
        public string Text { get; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        /// <summary>
        /// Nothing appears on screen: the text is only added to Device.Toasts, and the duration
        /// passed to MakeText is dropped.
        /// </summary>
        public void Show() { lock (Device.Toasts) Device.Toasts.Add(Text); }
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes { ClassText = 1, ClassNumber = 2, NumberFlagDecimal = 0x2000 }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text) { Text = text; }
        public IEnumerable<char> Text { get; }
    }
}

namespace Android.Text.Format
{
    public static class Formatter
    {
        /// <summary>An IPv4 address held as an int in network order (lowest byte first) as dotted text.</summary>
        public static string FormatIpAddress(int ipv4Address)
            => $"{ipv4Address & 0xff}.{(ipv4Address >> 8) & 0xff}.{(ipv4Address >> 16) & 0xff}.{(ipv4Address >> 24) & 0xff}";
    }
}
