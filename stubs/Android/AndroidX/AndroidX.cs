// Stand-in for AndroidX AppCompat, Core, ConstraintLayout, DrawerLayout and SwipeRefreshLayout (Xamarin.AndroidX.*),
// not Google's or Microsoft's code.
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Views;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
        /// <summary>The console shows the options menu with the activity, whichever view carries it.</summary>
        public void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar) { }
    }

    public class AppCompatDialog : Dialog
    {
        public AppCompatDialog(Context context) : base(context) { }
    }

    public class AlertDialog : AppCompatDialog
    {
        protected AlertDialog(Context context) : base(context) { }

        public class Builder : AlertDialogBuilder<Builder, AlertDialog>
        {
            public Builder(Context context) : base(context, c => new AlertDialog(c)) { }
            /// <summary>
            /// The theme id is ignored here, whereas AndroidX applies it to the built dialog.
            /// </summary>
            public Builder(Context context, int themeResId) : this(context) { }
        }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
        public string Title { get; set; }
        public void SetTitleTextColor(int color) { }
    }
}

namespace AndroidX.ConstraintLayout.Widget
{
    public class ConstraintLayout : ViewGroup
    {
        public ConstraintLayout(Context context) : base(context) { }
    }
}

namespace AndroidX.DrawerLayout.Widget
{
    /// <summary>A drawer (a child with layout_gravity start) over the content. Nothing opens it on the stand-in,
    /// which keeps the drawer's views on the screen either way.</summary>
    public class DrawerLayout : ViewGroup
    {
        public DrawerLayout(Context context) : base(context) { }

        /// <summary>
        /// Always false here, unlike AndroidX's DrawerLayout, which reports whether that drawer is
        /// open; CloseDrawer below does nothing at all.
        /// </summary>
        public bool IsDrawerOpen(int gravity) => false;
        public void CloseDrawer(int gravity) { }
    }
}

namespace AndroidX.Core.View
{
    public static class GravityCompat
    {
        public const int Start = 8388611;
    }
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { }

        public event EventHandler Refresh;
        public bool Refreshing { get; set; }

        /// <summary>The pull-down gesture: the spinner shows and the Refresh handlers run.</summary>
        public void PerformRefresh()
        {
            if (!Enabled) return;
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        /// <summary>The stand-in's user grants every permission asked for.</summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) { }
    }

    public static class NotificationCompat
    {
        public class Builder
        {
            readonly Notification n = new Notification();
            public Builder(Context context) { }
            public Builder(Context context, string channelId) { }
            public Builder SetContentTitle(string title) { n.Title = title; return this; }
            public Builder SetContentText(string text) { n.Text = text; return this; }
            /// <summary>
            /// This and the setters below ignore their argument, unlike AndroidX, where they set
            /// the notification's icon, progress, vibration, auto-cancel and tap intent.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetProgress(int max, int progress, bool indeterminate) => this;
            public Builder SetVibrate(long[] pattern) => this;
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetContentIntent(PendingIntent intent) => this;
            public Notification Build() => n;
        }
    }

    public class NotificationManagerCompat
    {
        readonly NotificationManager manager;
        NotificationManagerCompat(Context context) { manager = NotificationManager.FromContext(context); }
        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat(context);
        public void Notify(int id, Notification notification) => manager.Notify(id, notification);
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        /// <summary>A colour resource from values/*.xml (#RRGGBB / #AARRGGBB), black when missing.</summary>
        public static int GetColor(Context context, int id)
        {
            string name = ResourceMap.Name("color", id);
            string v = name == null ? null : ResourceMap.ValuesEntry("color", name);
            // A colour that cannot be found gives black here, whereas Android throws
            // Resources.NotFoundException.
            return v != null && v.StartsWith("#") ? Color.ParseColor(v).ToArgb() : Color.Black.ToArgb();
        }

        public static Drawable GetDrawable(Context context, int id) => new ResourceDrawable(id);
    }

    public class FileProvider
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
            => Android.Net.Uri.Parse("content://" + authority + "/files/" + file.Name);
    }
}
