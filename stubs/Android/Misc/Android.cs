// Stand-in for smaller parts of the Android SDK (Mono.Android): Android (Manifest, framework Resource ids),
// Android.Runtime, Android.Util, Android.Media, Android.Net(.Wifi), Android.Nfc, Android.Preferences,
// Android.Provider. Not Google's or Microsoft's code.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Host;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
        }
    }

    /// <summary>Framework resources (android.R) the app names.</summary>
    public sealed class Resource
    {
        public sealed class Attribute
        {
            public const int ColorPrimaryDark = 16843828;
            public const int ColorPrimary = 16843827;
            public const int ColorAccent = 16843829;
        }

        public sealed class Drawable
        {
            public const int StatSysDownload = 17301633;
            public const int StatSysDownloadDone = 17301634;
        }
    }
}

namespace Android.Runtime
{
    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception e) { Exception = e; }
        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public static class AndroidEnvironment
    {
        /// <summary>Raised for an exception nothing caught on the main thread.</summary>
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        internal static void Raise(RaiseThrowableEventArgs e) => UnhandledExceptionRaiser?.Invoke(null, e);
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public static class ResourceIdManager
    {
        /// <summary>Library resource ids need no remapping on the stand-in.</summary>
        public static void UpdateIdValues() { }
    }
}

namespace Android.Util
{
    public class AndroidException : Exception
    {
        public AndroidException() { }
        public AndroidException(string message) : base(message) { }
    }

    public enum ComplexUnitType { Sp = 2 }

    public class TypedValue
    {
        public int ResourceId { get; set; }
    }

    /// <summary>A 1080x1920 phone at 420 dpi.</summary>
    public class DisplayMetrics
    {
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 1920;
        public float Density { get; set; } = 2.625f;
    }

    /// <summary>Logcat: lines go to System.Diagnostics.Trace.</summary>
    public static class Log
    {
        /// <summary>
        /// Each Log method returns 0 here; Android returns the number of bytes written.
        /// </summary>
        static int Write(string level, string tag, string msg) { System.Diagnostics.Trace.WriteLine($"{level}/{tag}: {msg}"); return 0; }
        public static int Debug(string tag, string msg) => Write("D", tag, msg);
        public static int Info(string tag, string msg) => Write("I", tag, msg);
        public static int Warn(string tag, string msg) => Write("W", tag, msg);
        public static int Error(string tag, string msg) => Write("E", tag, msg);
    }
}

namespace Android.Media
{
    public enum RingtoneType { Notification = 2 }

    public static class RingtoneManager
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) => Android.Net.Uri.Parse("content://settings/system/notification_sound");
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string text;
        Uri(string s) { text = s; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);
        public override string ToString() => text;
    }
}

namespace Android.Net.Wifi
{
    public class WifiManager
    {
        public WifiInfo ConnectionInfo => new WifiInfo();
    }

    public class WifiInfo
    {
        /// <summary>The device's address (Device.IpAddress) as an int, lowest byte first, as Android gives it.</summary>
        public int IpAddress
        {
            get
            {
                byte[] b = System.Net.IPAddress.Parse(Device.IpAddress).GetAddressBytes();
                return b[0] | (b[1] << 8) | (b[2] << 16) | (b[3] << 24);
            }
        }

    }
}

namespace Android.Nfc
{
    [Flags]
    public enum NfcReaderFlags { NfcA = 1, NfcB = 2, NfcF = 4, NfcV = 8, NfcBarcode = 16, SkipNdefCheck = 128 }

    public class Tag
    {
        readonly byte[] id;
        public Tag(byte[] id) { this.id = id; }
        public byte[] GetId() => (byte[])id.Clone();
    }

    /// <summary>The NFC reader: in reader mode a tag held to the device (Device.ReadNfcTag) goes to the callback.</summary>
    public class NfcAdapter
    {
        static readonly NfcAdapter instance = new NfcAdapter();

        /// <summary>
        /// This stub returns the same adapter for every caller, so it is never null; Android
        /// returns null on a device without NFC.
        /// </summary>
        public static NfcAdapter GetDefaultAdapter(Context context) => instance;

        /// <summary>
        /// The flags and extras are ignored here, so any tag goes to the callback; Android reports
        /// only tags of the technologies the flags name.
        /// </summary>
        public void EnableReaderMode(Activity activity, IReaderCallback callback, NfcReaderFlags flags, Android.OS.Bundle extras)
            => Device.NfcReader = callback;

        public void DisableReaderMode(Activity activity) => Device.NfcReader = null;

        public interface IReaderCallback
        {
            void OnTagDiscovered(Tag tag);
        }
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        /// <summary>The app's default preferences file, &lt;package&gt;_preferences.</summary>
        public static ISharedPreferences GetDefaultSharedPreferences(Context context)
            => context.GetSharedPreferences(context.PackageName + "_preferences", FileCreationMode.Private);
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>
            /// Only the android_id name gives a value in this stub, and any other name gives null;
            /// Android looks up any secure setting by name.
            /// </summary>
            public static string GetString(ContentResolver resolver, string name) => name == AndroidId ? Device.AndroidId : null;
        }
    }
}
