// Stand-in for the Android host: the device's side of things (folders, the main thread, the screen).
// Not Google's or Microsoft's code; written from what the waiter app calls.
//
// Folders (set before starting the app, or through environment variables):
//   Device.ResourcesFolder  ANDROID_RES_DIR     default <folder of the app dll>/Resources  (layout/, menu/, values/)
//   Device.AssetsFolder     ANDROID_ASSETS_DIR  default <folder of the app dll>/Assets
//   Device.DataFolder       ANDROID_DATA_DIR    default <folder of the app dll>/device-data (shared_prefs/, files/, app_*/)
//
// The screen a console prints: Device.Activities (the task, top last), Device.CurrentActivity with its view tree
// (Activity.Window.DecorView), Device.Dialogs (shown dialogs, top last), Device.Toasts (toasts and snackbars not yet
// read), Device.Notifications, Device.PendingScan (the camera scanner waiting for a code), Device.Crashes (exceptions
// nothing caught on the main thread: they go to AndroidEnvironment.UnhandledExceptionRaiser and are kept here, and
// the app goes on running).
// Everything the app does runs on one main ("UI") thread: Looper.MainLooper; a console hands its steps to it with
// Device.Run and waits with Device.WaitIdle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.Host
{
    public static class Device
    {
        static string resourcesFolder, assetsFolder, dataFolder;

        static string AppFolder
        {
            get
            {
                Assembly app = ResourceMap.AppAssembly;
                string loc = app != null ? app.Location : null;
                return !string.IsNullOrEmpty(loc) ? Path.GetDirectoryName(loc) : AppContext.BaseDirectory;
            }
        }

        public static string ResourcesFolder
        {
            get => resourcesFolder ?? System.Environment.GetEnvironmentVariable("ANDROID_RES_DIR") ?? Path.Combine(AppFolder, "Resources");
            set => resourcesFolder = value;
        }

        public static string AssetsFolder
        {
            get => assetsFolder ?? System.Environment.GetEnvironmentVariable("ANDROID_ASSETS_DIR") ?? Path.Combine(AppFolder, "Assets");
            set => assetsFolder = value;
        }

        public static string DataFolder
        {
            get => dataFolder ?? System.Environment.GetEnvironmentVariable("ANDROID_DATA_DIR") ?? Path.Combine(AppFolder, "device-data");
            set => dataFolder = value;
        }

        public static string PackageName { get; set; } = "pl.zaltaren.zenvatix";

        /// <summary>The ANDROID_ID of this device (16 hex digits).</summary>
        public static string AndroidId { get; set; } = "5f3a9c01d2e4b786";

        public static string IpAddress { get; set; } = "127.0.0.1";

        // ---- screen model ----
        public static readonly List<Activity> Activities = new List<Activity>();
        public static Activity CurrentActivity => Activities.LastOrDefault(a => !a.IsFinishing);
        public static readonly List<Dialog> Dialogs = new List<Dialog>();
        /// <summary>The dialogs on the screen: those of the current activity (another's lie under it), top last.</summary>
        public static List<Dialog> ShownDialogs => Dialogs.Where(d => !(d.Context is Activity a) || a == CurrentActivity).ToList();
        public static readonly List<string> Toasts = new List<string>();
        public static readonly Dictionary<int, Notification> Notifications = new Dictionary<int, Notification>();
        public static readonly List<Exception> Crashes = new List<Exception>();

        /// <summary>The camera scanner waiting for a code (ZXing.Mobile), or null.</summary>
        public static TaskCompletionSource<ZXing.Result> PendingScan;

        // ---- the running app ----
        internal static readonly List<(BroadcastReceiver receiver, IntentFilter filter, Context context)> Receivers = new();
        internal static readonly Dictionary<Type, Service> Services = new();
        internal static Android.Nfc.NfcAdapter.IReaderCallback NfcReader;

        /// <summary>Starts the activity marked MainLauncher = true in the app assembly, as the launcher does.</summary>
        public static void Launch(Assembly app)
        {
            ResourceMap.AppAssembly = app;
            Intent intent = Application.Context.PackageManager.GetLaunchIntentForPackage(PackageName)
                ?? throw new InvalidOperationException($"{app.GetName().Name} has no activity marked [Activity(MainLauncher = true)]");
            Run(() => Application.Context.StartActivity(intent));
        }

        /// <summary>Runs an action on the main thread and waits for it (not for what it posts).</summary>
        public static void Run(Action action) => Looper.MainLooper.Send(action);

        /// <summary>Waits until the main thread has nothing queued, no async handler is still running (other than one
        /// awaiting the camera scanner), the thread pool has no work queued (Task.Run), no socket is connecting and
        /// no HTTP request of the app is in flight.</summary>
        public static bool WaitIdle(TimeSpan timeout) => Looper.MainLooper.WaitIdle(timeout);

        /// <summary>The Back key: closes the top dialog if it may be cancelled, else goes to the activity.</summary>
        public static void Back()
        {
            Run(() =>
            {
                Dialog top = ShownDialogs.LastOrDefault();
                if (top != null)
                {
                    if (top.IsCancelable) top.Cancel();
                    return;
                }
                CurrentActivity?.OnBackPressed();
            });
        }

        /// <summary>Holds a tag with this id to the reader; the app's reader callback gets it on a binder thread.</summary>
        public static Task ReadNfcTag(byte[] id)
        {
            var reader = NfcReader;
            if (reader == null) return Task.CompletedTask;
            return Task.Run(() => reader.OnTagDiscovered(new Android.Nfc.Tag(id)));
        }

        /// <summary>The camera reads a code (null: the user closes the scanner).</summary>
        public static void Scan(string text, ZXing.BarcodeFormat format = ZXing.BarcodeFormat.QR_CODE)
        {
            var scan = PendingScan;
            PendingScan = null;
            scan?.TrySetResult(text == null ? null : new ZXing.Result(text, null, null, format));
        }

        internal static void ReportCrash(Exception ex)
        {
            var args = new Android.Runtime.RaiseThrowableEventArgs(ex);
            try { Android.Runtime.AndroidEnvironment.Raise(args); } catch { }
            lock (Crashes) Crashes.Add(ex);
            Console.Error.WriteLine("[android] unhandled exception on the main thread" + (args.Handled ? " (handled by the app)" : "") + ": " + ex);
        }

        internal static string EnsureDir(params string[] parts)
        {
            string dir = Path.Combine(new[] { DataFolder }.Concat(parts).ToArray());
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
