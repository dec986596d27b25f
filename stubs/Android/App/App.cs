// Stand-in for the Android SDK's Android.App namespace (Mono.Android): services, dialogs, notifications and the
// manifest attributes. Not Google's or Microsoft's code.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Views;

namespace Android.App
{
    /// <summary>
    /// Imitates services, dialogs, the alert dialog builder and notifications by keeping what is
    /// started, shown or posted in Device's tables; service creation and start commands are posted
    /// to the main looper, and showing or dismissing a dialog is sent to it.
    /// </summary>
    public enum StartCommandResult { NotSticky = 2, Sticky = 1 }

    [Flags]
    public enum StartCommandFlags { }

    /// <summary>A service: StartService creates it once (OnCreate) and hands it each start (OnStartCommand) on the main thread.</summary>
    public abstract class Service : ContextWrapper
    {
        int startId;

        protected Service() : base(null) { }

        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public abstract IBinder OnBind(Intent intent);
        public virtual void OnDestroy() { }

        public void StopSelf() => Stop(GetType());

        internal static ComponentName Start(Intent intent)
        {
            Type type = intent.ComponentType;
            if (type == null || !typeof(Service).IsAssignableFrom(type)) return null;
            Looper.MainLooper.Post(() =>
            {
                Service s;
                lock (Device.Services)
                {
                    if (!Device.Services.TryGetValue(type, out s))
                    {
                        s = (Service)Activator.CreateInstance(type);
                        Device.Services[type] = s;
                        s.OnCreate();
                    }
                }
                s.OnStartCommand(intent, 0, ++s.startId);
            });
            // The returned ComponentName is empty here, whereas Android returns the name of the
            // service that was started.
            return new ComponentName();
        }

        internal static bool Stop(Type type)
        {
            Service s;
            lock (Device.Services)
            {
                if (type == null || !Device.Services.TryGetValue(type, out s)) return false;
                Device.Services.Remove(type);
            }
            Looper.MainLooper.Post(s.OnDestroy);
            return true;
        }
    }

    /// <summary>A dialog window; shown dialogs are in Android.Host.Device.Dialogs (top last).</summary>
    public class Dialog : IDialogInterface
    {
        public Dialog(Context context) { Context = context; }
        /// <summary>
        /// The theme id is dropped here, unlike Android, which styles the dialog with it.
        /// </summary>
        public Dialog(Context context, int themeResId) : this(context) { }

        Window window;
        internal Action Dismissed;

        public Context Context { get; }
        public Window Window => window ??= new Window(Context);
        public bool IsShowing { get; private set; }
        public bool IsCancelable { get; private set; } = true;
        public string Title { get; set; }
        public string Message { get; set; }

        /// <summary>The buttons shown (Positive, Negative, Neutral) with their labels.</summary>
        public readonly Dictionary<DialogButtonType, string> Buttons = new Dictionary<DialogButtonType, string>();
        internal readonly Dictionary<DialogButtonType, EventHandler<DialogClickEventArgs>> handlers = new();

        public void SetCancelable(bool flag) => IsCancelable = flag;
        public void SetContentView(View view) { Window.DecorView.RemoveAllViews(); Window.DecorView.AddView(view); }
        /// <summary>
        /// The message is ignored here; Android sends it when the dialog is dismissed.
        /// </summary>
        public void SetDismissMessage(Message msg) { }

        public T FindViewById<T>(int id) where T : View => Window.DecorView.FindViewById<T>(id);

        public virtual void Show()
        {
            Looper.MainLooper.Send(() =>
            {
                if (IsShowing) return;
                IsShowing = true;
                Device.Dialogs.Add(this);
            });
        }

        public virtual void Dismiss()
        {
            Looper.MainLooper.Send(() =>
            {
                if (!IsShowing) return;
                IsShowing = false;
                Device.Dialogs.Remove(this);
                Dismissed?.Invoke();
            });
        }

        public void Cancel() => Dismiss();

        /// <summary>A tap on one of the dialog's buttons: its handler runs, then the dialog closes.</summary>
        public void ClickButton(DialogButtonType which)
        {
            if (!Buttons.ContainsKey(which)) throw new InvalidOperationException($"the dialog has no {which} button");
            handlers.TryGetValue(which, out var h);
            h?.Invoke(this, new DialogClickEventArgs());
            Dismiss();
        }
    }

    /// <summary>AlertDialog.Builder of Android.App and of AndroidX: collects the title, message, view and buttons,
    /// then makes the dialog (TDialog) with them.</summary>
    public abstract class AlertDialogBuilder<TBuilder, TDialog> where TBuilder : AlertDialogBuilder<TBuilder, TDialog> where TDialog : Dialog
    {
        readonly Context context;
        readonly Func<Context, TDialog> nowy;
        string title, message;
        View view;
        bool cancelable = true;
        readonly List<(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)> buttons = new();

        protected AlertDialogBuilder(Context context, Func<Context, TDialog> nowy) { this.context = context; this.nowy = nowy; }
        public TBuilder SetTitle(string title) { this.title = title; return (TBuilder)this; }
        public TBuilder SetMessage(string message) { this.message = message; return (TBuilder)this; }
        public TBuilder SetView(View view) { this.view = view; return (TBuilder)this; }
        public TBuilder SetCancelable(bool cancelable) { this.cancelable = cancelable; return (TBuilder)this; }
        public TBuilder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { buttons.Add((DialogButtonType.Positive, text, handler)); return (TBuilder)this; }
        public TBuilder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { buttons.Add((DialogButtonType.Negative, text, handler)); return (TBuilder)this; }

        public TDialog Create()
        {
            TDialog d = nowy(context);
            d.Title = title;
            d.Message = message;
            if (view != null) d.SetContentView(view);
            d.SetCancelable(cancelable);
            foreach (var b in buttons)
            {
                d.Buttons[b.which] = b.text;
                d.handlers[b.which] = b.handler;
            }
            return d;
        }

        public TDialog Show() { TDialog d = Create(); d.Show(); return d; }
    }

    public class AlertDialog : Dialog
    {
        protected AlertDialog(Context context) : base(context) { }

        public class Builder : AlertDialogBuilder<Builder, AlertDialog>
        {
            public Builder(Context context) : base(context, c => new AlertDialog(c)) { }
        }
    }

    // ---- notifications ----

    public enum NotificationImportance { Low = 2, Default = 3 }

    public class Notification
    {
        public string Title { get; internal set; }
        public string Text { get; internal set; }
        public Android.Net.Uri Sound { get; set; }
    }

    public class NotificationChannel
    {
        /// <summary>
        /// The name and importance are dropped here, whereas Android keeps them on the channel and
        /// shows the name in the system settings.
        /// </summary>
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; }
        public string Id { get; }
        public string Description { get; set; }
    }

    /// <summary>Posted notifications are kept in Android.Host.Device.Notifications by id.</summary>
    public class NotificationManager
    {
        internal readonly Dictionary<string, NotificationChannel> Channels = new Dictionary<string, NotificationChannel>();

        public static NotificationManager FromContext(Context context) => (NotificationManager)context.GetSystemService(Context.NotificationService);
        public void CreateNotificationChannel(NotificationChannel channel) { lock (Channels) Channels[channel.Id] = channel; }
        public void Notify(int id, Notification notification) { lock (Device.Notifications) Device.Notifications[id] = notification; }
    }

    [Flags]
    public enum PendingIntentFlags { Immutable = 0x4000000 }

    /// <summary>Nothing taps a notification on the stand-in, so a pending intent is never sent.</summary>
    public class PendingIntent
    {
        PendingIntent() { }
        /// <summary>
        /// Every argument is ignored here, so the returned object carries no intent, request code
        /// or flags.
        /// </summary>
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent();
    }

    // ---- manifest attributes ----

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
        public bool Enabled { get; set; }
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { }
    }
}

namespace Android.Content
{
    public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }
}

namespace Android.OS
{
    public class Message { }
}
