// Stand-in for the third-party libraries the waiter app uses on Android: Google Material components,
// Xamarin.Essentials, ZXing.Net.Mobile's scanner and Firebase Crashlytics. Not the vendors' code.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;
using Android.Host;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.FloatingActionButton
{
    public class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context) : base(context) { }
        public ColorStateList BackgroundTintList { get; set; }
    }
}

namespace Google.Android.Material.Navigation
{
    /// <summary>The drawer's panel in the bill screen's layout.</summary>
    public class NavigationView : FrameLayout
    {
        public NavigationView(Context context) : base(context) { }
    }
}

namespace Google.Android.Material.Snackbar
{
    /// <summary>A shown snackbar goes to Android.Host.Device.Toasts like a toast.</summary>
    public class Snackbar
    {
        public const int LengthShort = -1;
        public const int LengthLong = 0;

        Snackbar(string text) { Text = text; }
        public string Text { get; }

        public static Snackbar Make(View view, string text, int duration) => new Snackbar(text);
        public Snackbar SetAction(string text, View.IOnClickListener listener) => this;
        public void Show() { lock (Device.Toasts) Device.Toasts.Add(Text); }
    }
}

namespace Xamarin.Essentials
{
    public enum NetworkAccess { Unknown = 0, None = 1, Internet = 4 }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public NetworkAccess NetworkAccess { get; }
    }

    /// <summary>The device is on Wi-Fi with internet access; it stays so (ConnectivityChanged is never raised).</summary>
    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => NetworkAccess.Internet;
        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged { add { } remove { } }
    }
}

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public List<ZXing.BarcodeFormat> PossibleFormats { get; set; } = new List<ZXing.BarcodeFormat>();
    }

    /// <summary>The camera scanner: Scan waits until the device reads a code (Device.Scan) or the user closes it.</summary>
    public class MobileBarcodeScanner
    {
        public static void Initialize(global::Android.App.Application application) { }

        public Task<ZXing.Result> Scan(MobileBarcodeScanningOptions options)
        {
            var tcs = new TaskCompletionSource<ZXing.Result>(TaskCreationOptions.RunContinuationsAsynchronously);
            Device.PendingScan?.TrySetResult(null);
            Device.PendingScan = tcs;
            return tcs.Task;
        }

    }
}

namespace Firebase.Crashlytics
{
    /// <summary>Crash reporting is not sent anywhere; nothing is recorded.</summary>
    public class FirebaseCrashlytics
    {
        public static FirebaseCrashlytics Instance { get; } = new FirebaseCrashlytics();
        public void Log(string message) { }
        public void SetUserId(string identifier) { }
        public void SetCustomKey(string key, string value) { }
    }
}
