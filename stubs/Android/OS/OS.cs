// Stand-in for the Android SDK's Android.OS namespace (Mono.Android), not Google's or Microsoft's code.
// Looper.MainLooper is the device's main thread: one thread with a queue and a SynchronizationContext, so that
// RunOnUiThread, Handler.Post, View.Post and the continuations of async handlers all run on it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Android.Host;

namespace Android.OS
{
    public sealed class Looper
    {
        static Looper main;
        static readonly object sync = new object();
        [ThreadStatic] static Looper current;

        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;
        readonly MainThreadContext context;
        int pending;

        Looper()
        {
            context = new MainThreadContext(this);
            HttpMonitor.Start();
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public static Looper MainLooper
        {
            get { lock (sync) return main ??= new Looper(); }
        }

        public static Looper MyLooper() => current;

        public Thread Thread => thread;

        internal bool IsCurrentThread => Thread.CurrentThread == thread;

        void Loop()
        {
            current = this;
            SynchronizationContext.SetSynchronizationContext(context);
            foreach (Action a in queue.GetConsumingEnumerable())
            {
                try { a(); }
                catch (Exception ex) { Device.ReportCrash(ex); }
                finally { Interlocked.Decrement(ref pending); }
            }
        }

        internal void Post(Action a)
        {
            Interlocked.Increment(ref pending);
            queue.Add(a);
        }

        internal void PostDelayed(Action a, long delayMillis)
            => System.Threading.Tasks.Task.Delay(TimeSpan.FromMilliseconds(delayMillis)).ContinueWith(_ => Post(a));

        /// <summary>Runs the action on this thread and waits for it; inline when called on it.</summary>
        internal void Send(Action a)
        {
            if (IsCurrentThread) { a(); return; }
            using var done = new ManualResetEventSlim();
            Exception error = null;
            Post(() => { try { a(); } catch (Exception ex) { error = ex; } finally { done.Set(); } });
            done.Wait();
            if (error != null) throw new AggregateException(error);
        }

        internal bool WaitIdle(TimeSpan timeout)
        {
            DateTime end = DateTime.UtcNow + timeout;
            int quiet = 0;
            while (DateTime.UtcNow < end)
            {
                if (Volatile.Read(ref pending) == 0 && context.Operations == 0 && HttpMonitor.InFlight == 0) { if (++quiet >= 3) return true; }
                else quiet = 0;
                Thread.Sleep(10);
            }
            return false;
        }

        sealed class MainThreadContext : SynchronizationContext
        {
            readonly Looper looper;
            int operations;
            public MainThreadContext(Looper l) { looper = l; }
            public int Operations => Volatile.Read(ref operations);
            public override void Post(SendOrPostCallback d, object state) => looper.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => looper.Send(() => d(state));
            public override void OperationStarted() => Interlocked.Increment(ref operations);
            public override void OperationCompleted() => Interlocked.Decrement(ref operations);
            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public class Handler
    {
        readonly Looper looper;
        public Handler() : this(Looper.MyLooper() ?? Looper.MainLooper) { }
        public Handler(Looper looper) { this.looper = looper; }
        public Looper Looper => looper;
        public bool Post(Action action) { looper.Post(action); return true; }
        public bool PostDelayed(Action action, long delayMillis) { looper.PostDelayed(action, delayMillis); return true; }
    }

    public interface IBinder { }

    public class Binder : IBinder { }

    public class Bundle
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Bundle() { }
        public Bundle(Bundle other) { if (other != null) foreach (var kv in other.values) values[kv.Key] = kv.Value; }
        public bool ContainsKey(string key) => values.ContainsKey(key);
        public ICollection<string> KeySet() => values.Keys;
        public bool IsEmpty => values.Count == 0;
        public void Remove(string key) => values.Remove(key);
        internal void Put(string key, object value) => values[key] = value;
        internal object Get(string key) => values.TryGetValue(key, out var v) ? v : null;
        public void PutString(string key, string value) => values[key] = value;
        public string GetString(string key) => Get(key) as string;
        public string GetString(string key, string defaultValue) => Get(key) as string ?? defaultValue;
        public void PutInt(string key, int value) => values[key] = value;
        public int GetInt(string key, int defaultValue = 0) => Get(key) is int i ? i : defaultValue;
        public void PutLong(string key, long value) => values[key] = value;
        public long GetLong(string key, long defaultValue = 0) => Get(key) is long l ? l : defaultValue;
        public void PutBoolean(string key, bool value) => values[key] = value;
        public bool GetBoolean(string key, bool defaultValue = false) => Get(key) is bool b ? b : defaultValue;
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21, M = 23, N = 24, NMr1 = 25, O = 26, OMr1 = 27, P = 28, Q = 29, R = 30, S = 31, Tiramisu = 33,
    }

    public static class Build
    {
        public static string Manufacturer => "ZenvaTix";
        public static string Model => "Android stand-in";
        public static string Serial => Device.AndroidId;

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
            public static string Release => "13";
        }
    }

    public class PowerManager
    {
        public bool IsInteractive { get; private set; } = true;
        public void WakeUp(long time) { IsInteractive = true; }
    }

    public static class Environment
    {
        public static string DirectoryDownloads => "Download";

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
            => new Java.IO.File(Device.EnsureDir("sdcard", type));

        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Device.EnsureDir("sdcard"));
    }

    public static class Process
    {
        public static int MyPid() => System.Environment.ProcessId;

        /// <summary>Killing the app's own process ends it, as on a device.</summary>
        public static void KillProcess(int pid)
        {
            if (pid == MyPid()) System.Environment.Exit(0);
        }
    }

    public class OperationCanceledException : Android.Util.AndroidException
    {
        public OperationCanceledException() { }
        public OperationCanceledException(string message) : base(message) { }
    }
}
