// Stand-in for the Android SDK's Android.Content namespace (Mono.Android), not Google's or Microsoft's code.
// Every context of the app (the Application, activities, services) shares the one device: its data folder,
// its registered broadcast receivers and its running services (Android.Host.Device).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Host;
using Android.OS;

namespace Android.Content
{
    /// <summary>
    /// Context is one device-wide object here, not a per-component one: system services are created
    /// once and shared by every context, and files and receivers all go to Android.Host.Device.
    /// </summary>
    public class Context
    {
        public const string InputMethodService = "input_method";
        public const string NotificationService = "notification";
        public const string WifiService = "wifi";
        public const string PowerService = "power";

        static readonly Dictionary<string, object> systemServices = new Dictionary<string, object>();

        public virtual Context ApplicationContext => Application.Instance;
        public virtual string PackageName => Device.PackageName;
        public virtual PackageManager PackageManager => PackageManager.Instance;
        public virtual ContentResolver ContentResolver => ContentResolver.Instance;
        public virtual Resources Resources => Resources.Instance;
        public virtual Resources.Theme Theme => Resources.Instance.DeviceTheme;
        public virtual AssetManager Assets => AssetManager.Instance;
        public virtual Java.IO.File FilesDir => new Java.IO.File(Device.EnsureDir("files"));

        public virtual Java.IO.File GetExternalFilesDir(string type)
            => new Java.IO.File(type == null ? Device.EnsureDir("sdcard", "Android", "data", PackageName, "files")
                                             : Device.EnsureDir("sdcard", "Android", "data", PackageName, "files", type));

        public virtual Java.IO.File GetDir(string name, FileCreationMode mode) => new Java.IO.File(Device.EnsureDir("app_" + name));

        public virtual object GetSystemService(string name)
        {
            lock (systemServices)
            {
                if (systemServices.TryGetValue(name, out object s)) return s;
                s = name switch
                {
                    InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
                    NotificationService => new NotificationManager(),
                    WifiService => new Android.Net.Wifi.WifiManager(),
                    PowerService => new PowerManager(),
                    _ => null,
                };
                if (s != null) systemServices[name] = s;
                return s;
            }
        }

        /// <summary>
        /// Every permission is reported as granted in this stub; Android returns Denied for a
        /// runtime permission the user has not granted.
        /// </summary>
        public virtual Permission CheckSelfPermission(string permission) => Permission.Granted;

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Open(name);

        public virtual void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public virtual void StartActivity(Intent intent) => Activity.Launch(intent);

        public virtual ComponentName StartService(Intent service) => Service.Start(service);

        public virtual void SendBroadcast(Intent intent)
        {
            Looper.MainLooper.Post(() =>
            {
                List<(BroadcastReceiver receiver, IntentFilter filter, Context context)> list;
                lock (Device.Receivers) list = Device.Receivers.ToList();
                foreach (var r in list)
                    if (r.filter.HasAction(intent.Action))
                        r.receiver.OnReceive(r.context, intent);
            });
        }

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (Device.Receivers) Device.Receivers.Add((receiver, filter, this));
            // Always null in this stub; Android returns the current sticky broadcast matching the
            // filter, if there is one.
            return null;
        }

        public virtual void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (Device.Receivers)
            {
                if (Device.Receivers.RemoveAll(r => r.receiver == receiver) == 0)
                    throw new Java.Lang.IllegalArgumentException("Receiver not registered: " + receiver);
            }
        }
    }

    public class ContextWrapper : Context
    {
        readonly Context baseContext;
        /// <summary>
        /// Unlike Android's ContextWrapper, this one does not forward calls to the base context:
        /// inherited members keep the device-wide behaviour, and BaseContext falls back to the
        /// Application when none was given.
        /// </summary>
        public ContextWrapper(Context baseContext) { this.baseContext = baseContext; }
        public virtual Context BaseContext => baseContext ?? Application.Instance;
    }

    public enum FileCreationMode { Private = 0 }

    public class ComponentName { }

    public class ContentResolver
    {
        internal static readonly ContentResolver Instance = new ContentResolver();
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        GrantWriteUriPermission = 0x2,
        GrantPersistableUriPermission = 0x40,
        NewTask = 0x10000000,
        ClearTask = 0x8000,
    }

    public class Intent
    {
        public const string ActionInstallPackage = "android.intent.action.INSTALL_PACKAGE";

        public Intent(string action) { Action = action; }
        /// <summary>
        /// The package context is ignored and only the class is kept; Android also records the
        /// package in the intent's component name.
        /// </summary>
        public Intent(Context packageContext, Type type) { ComponentType = type; }

        /// <summary>The activity or service class this intent names, if any.</summary>
        public Type ComponentType { get; set; }
        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public ActivityFlags Flags { get; set; }
        public Bundle Extras { get; } = new Bundle();

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }

        public Intent PutExtra(string name, string value) { Extras.Put(name, value); return this; }
        public Intent PutExtra(string name, bool value) { Extras.Put(name, value); return this; }
        public Intent PutExtra(string name, int value) { Extras.Put(name, value); return this; }

        public string GetStringExtra(string name) => Extras.Get(name)?.ToString();
        public int GetIntExtra(string name, int defaultValue) => Extras.Get(name) is int i ? i : defaultValue;
    }

    public class IntentFilter
    {
        readonly List<string> actions = new List<string>();
        /// <summary>
        /// A filter holds just the one action given here; there is no AddAction, and categories and
        /// data are not matched.
        /// </summary>
        public IntentFilter(string action) { actions.Add(action); }
        public bool HasAction(string action) => actions.Contains(action);
    }

    public abstract class BroadcastReceiver
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
    }

    public interface IDialogInterface { }

    public class DialogClickEventArgs : EventArgs { }

    public interface ISharedPreferences
    {
        bool GetBoolean(string key, bool defValue);
        string GetString(string key, string defValue);
        int GetInt(string key, int defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutInt(string key, int value);
        void Apply();
    }

    /// <summary>A shared-preferences file: a JSON object in &lt;DataFolder&gt;/shared_prefs/&lt;name&gt;.json.</summary>
    internal sealed class SharedPreferences : ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences>();
        readonly string file;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static SharedPreferences Open(string name)
        {
            lock (open)
            {
                string file = Path.Combine(Device.EnsureDir("shared_prefs"), name + ".json");
                if (!open.TryGetValue(file, out var p)) open[file] = p = new SharedPreferences(file);
                return p;
            }
        }

        SharedPreferences(string file)
        {
            this.file = file;
            if (!File.Exists(file)) return;
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
            foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                values[p.Name] = p.Value.ValueKind switch
                {
                    JsonValueKind.True => true,
                    JsonValueKind.False => false,
                    JsonValueKind.Number => p.Value.TryGetInt32(out int i) ? i : (object)p.Value.GetInt64(),
                    _ => p.Value.GetString(),
                };
        }

        object Get(string key) { lock (values) return values.TryGetValue(key, out object v) ? v : null; }

        public bool GetBoolean(string key, bool defValue) => Get(key) is bool b ? b : defValue;
        public string GetString(string key, string defValue) => Get(key) is string s ? s : defValue;
        public int GetInt(string key, int defValue) => Get(key) is int i ? i : defValue;
        public ISharedPreferencesEditor Edit() => new Editor(this);

        sealed class Editor : ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly List<Action<Dictionary<string, object>>> changes = new List<Action<Dictionary<string, object>>>();
            public Editor(SharedPreferences p) { prefs = p; }
            ISharedPreferencesEditor Put(string key, object value) { changes.Add(d => d[key] = value); return this; }
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            /// <summary>
            /// Android's apply updates memory at once and writes to disk in the background; here
            /// the whole map is written to the JSON file synchronously, under the lock, before
            /// Apply returns.
            /// </summary>
            public void Apply()
            {
                lock (prefs.values)
                {
                    foreach (var c in changes) c(prefs.values);
                    changes.Clear();
                    File.WriteAllText(prefs.file, JsonSerializer.Serialize(prefs.values, new JsonSerializerOptions { WriteIndented = true }));
                }
            }
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Granted = 0 }

    public enum ScreenOrientation { Portrait = 1, Locked = 14 }

    public class PackageManager
    {
        internal static readonly PackageManager Instance = new PackageManager();

        /// <summary>An intent for the app's launcher activity (the one marked MainLauncher = true).</summary>
        public Intent GetLaunchIntentForPackage(string packageName)
        {
            if (packageName != Device.PackageName) return null;
            Type launcher = ResourceMap.AppAssembly?.GetTypes().FirstOrDefault(t =>
                t.GetCustomAttributes(typeof(ActivityAttribute), false).Cast<ActivityAttribute>().Any(a => a.MainLauncher));
            if (launcher == null) return null;
            return new Intent(Application.Instance, launcher);
        }
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        internal static readonly Resources Instance = new Resources();
        internal readonly Theme DeviceTheme = new Theme();

        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

        public class Theme
        {
            /// <summary>The theme's colours (colorPrimary, colorPrimaryDark, colorAccent) are the app's colour
            /// resources of those names in values/*.xml; other attributes do not resolve.</summary>
            public bool ResolveAttribute(int resid, Android.Util.TypedValue outValue, bool resolveRefs)
            {
                // Only these three colour attributes resolve, and only outValue.ResourceId is set;
                // Android resolves any theme attribute and fills in the value's type and data as
                // well.
                string name = resid switch
                {
                    Android.Resource.Attribute.ColorPrimary => "colorPrimary",
                    Android.Resource.Attribute.ColorPrimaryDark => "colorPrimaryDark",
                    Android.Resource.Attribute.ColorAccent => "colorAccent",
                    _ => null,
                };
                string value = name == null ? null : ResourceMap.ValuesEntry("color", name);
                if (value == null) return false;
                outValue.ResourceId = ResourceMap.IdOf("color", name);
                return true;
            }
        }

        public class NotFoundException : Android.Util.AndroidException
        {
            public NotFoundException(string message) : base(message) { }
        }
    }

    public class ColorStateList
    {
        ColorStateList() { }
        /// <summary>
        /// The colour is ignored and every result is the same empty object; on Android the list
        /// holds that colour for every state.
        /// </summary>
        public static ColorStateList ValueOf(Android.Graphics.Color color) => new ColorStateList();
    }

    public class AssetManager
    {
        internal static readonly AssetManager Instance = new AssetManager();
        public Stream Open(string fileName) => File.OpenRead(Path.Combine(Device.AssetsFolder, fileName));
    }
}
