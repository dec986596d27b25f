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
                // an async handler awaiting the camera scanner waits for the user: that counts as idle
                bool handlersDone = context.Operations == 0 || Device.PendingScan != null;
                // work the app hands to the thread pool (Task.Run) counts while queued, as a device's AsyncTask pool does
                bool poolDone = ThreadPool.PendingWorkItemCount == 0 && Java.Net.Socket.Connecting == 0;
                if (Volatile.Read(ref pending) == 0 && handlersDone && poolDone && HttpMonitor.InFlight == 0) { if (++quiet >= 3) return true; }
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

    public interface IBinder { }

    public class Binder : IBinder { }

    public class Bundle
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        internal void Put(string key, object value) => values[key] = value;
        internal object Get(string key) => values.TryGetValue(key, out var v) ? v : null;
        public void PutString(string key, string value) => values[key] = value;
        public string GetString(string key) => Get(key) as string;
    }

    public enum BuildVersionCodes { N = 24, O = 26, Tiramisu = 33 }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }

    public class PowerManager
    {
        public void WakeUp(long time) { }
    }

    public static class Environment
    {
        public static string DirectoryDownloads => "Download";

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
            => new Java.IO.File(Device.EnsureDir("sdcard", type));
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

    public class OperationCanceledException : Android.Util.AndroidException { }
}
