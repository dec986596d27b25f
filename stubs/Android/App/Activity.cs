// Stand-in for the Android SDK's Android.App.Activity and Application (Mono.Android), not Google's or Microsoft's code.
// Activities live in one task (Android.Host.Device.Activities, top last). StartActivity and Finish are carried out
// on the main thread after the current step, as Android does: the new activity gets OnCreate, OnStart, OnResume and
// its options menu; the one below it OnPause and OnStop; a finished one OnPause, OnStop, OnDestroy, and the activity
// it uncovers OnRestart, OnStart, OnResume.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    /// <summary>
    /// Drives each activity through Stage in Android's callback order, with the Dispatch* hooks for
    /// fragments called around its own callbacks, so that Uncover and Destroy run only the steps
    /// still due; for example, destroying a Started activity skips Pause and goes straight to
    /// OnStop.
    /// </summary>
    public class Activity : ContextWrapper
    {
        internal enum Stage { New, Created, Started, Resumed, Paused, Stopped, Destroyed }

        internal Stage stage = Stage.New;
        Window window;

        public Activity() : base(null) { }

        public string Title { get; set; }
        public bool IsFinishing { get; private set; }
        public Application Application => Application.Instance;
        public Window Window => window ??= new Window(this);

        /// <summary>The options menu as last created (null before the activity is resumed).</summary>
        public IMenu OptionsMenu { get; private set; }

        public MenuInflater MenuInflater => new MenuInflater(this);

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        /// <summary>Back: leaves the activity.</summary>
        public virtual void OnBackPressed() => Finish();

        /// <summary>
        /// The theme id is ignored here, unlike Android, where SetTheme applies that theme to the
        /// views inflated afterwards.
        /// </summary>
        public void SetTheme(int resid) { }

        public void SetContentView(int layoutResID)
        {
            Window.DecorView.RemoveAllViews();
            LayoutLoader.Inflate(this, layoutResID, Window.DecorView, true);
        }

        public void SetContentView(View view)
        {
            Window.DecorView.RemoveAllViews();
            Window.DecorView.AddView(view);
        }

        public T FindViewById<T>(int id) where T : View => Window.DecorView.FindViewById<T>(id);

        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread) action();
            else Looper.MainLooper.Post(action);
        }

        public virtual void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            Looper.MainLooper.Post(() =>
            {
                bool wasTop = Device.Activities.LastOrDefault() == this;
                Destroy();
                if (wasTop) Device.CurrentActivity?.Uncover();
            });
        }

        /// <summary>
        /// OnCreateOptionsMenu runs at once on the calling thread here, whereas Android only marks
        /// the menu invalid and rebuilds it later on the main thread.
        /// </summary>
        public void InvalidateOptionsMenu()
        {
            var menu = new Menu();
            if (OnCreateOptionsMenu(menu))
            {
                DispatchCreateOptionsMenu(menu);
                OptionsMenu = menu;
            }
            else OptionsMenu = null;
        }

        /// <summary>Opening the options menu: OnPrepareOptionsMenu runs, then the visible items are shown.</summary>
        public IMenu OpenOptionsMenu()
        {
            if (OptionsMenu == null) return null;
            OnPrepareOptionsMenu(OptionsMenu);
            DispatchPrepareOptionsMenu(OptionsMenu);
            return OptionsMenu;
        }

        /// <summary>Choosing a menu item: the activity first, then its fragments.</summary>
        public bool PerformOptionsItemSelected(IMenuItem item)
        {
            if (OnOptionsItemSelected(item)) return true;
            return DispatchOptionsItemSelected(item);
        }

        internal virtual void DispatchCreateOptionsMenu(IMenu menu) { }
        internal virtual void DispatchPrepareOptionsMenu(IMenu menu) { }
        internal virtual bool DispatchOptionsItemSelected(IMenuItem item) => false;
        internal virtual void DispatchStart() { }
        internal virtual void DispatchResume() { }
        internal virtual void DispatchPause() { }
        internal virtual void DispatchDestroy() { }

        // ---- the host's side ----

        internal static void Launch(Intent intent)
        {
            if (intent.ComponentType == null || !typeof(Activity).IsAssignableFrom(intent.ComponentType))
            {
                // An intent for another app (e.g. the package installer): the device shows it as a message.
                Looper.MainLooper.Post(() => Device.Toasts.Add($"[{intent.Action}] {intent.Data} {intent.Type}".Trim()));
                return;
            }
            Looper.MainLooper.Post(() =>
            {
                if ((intent.Flags & ActivityFlags.ClearTask) != 0)
                    foreach (Activity old in Device.Activities.ToList()) { old.IsFinishing = true; old.Destroy(); }
                Activity prev = Device.CurrentActivity;
                if (prev != null && prev.stage == Stage.Resumed) prev.Pause();
                var a = (Activity)System.Activator.CreateInstance(intent.ComponentType);
                Device.Activities.Add(a);
                // savedInstanceState is always null here because activities are never recreated,
                // unlike Android, which passes the saved Bundle when it recreates an activity.
                a.OnCreate(null);
                a.stage = Stage.Created;
                a.OnStart();
                a.stage = Stage.Started;
                a.DispatchStart();
                a.Resume();
                if (prev != null && !prev.IsFinishing && prev.stage == Stage.Paused) { prev.OnStop(); prev.stage = Stage.Stopped; }
            });
        }

        void Resume()
        {
            OnResume();
            stage = Stage.Resumed;
            DispatchResume();
            InvalidateOptionsMenu();
        }

        void Pause()
        {
            DispatchPause();
            OnPause();
            stage = Stage.Paused;
        }

        void Uncover()
        {
            if (stage == Stage.Resumed) return;
            if (stage == Stage.Stopped) { OnRestart(); OnStart(); DispatchStart(); }
            Resume();
        }

        void Destroy()
        {
            if (stage == Stage.Destroyed) return;
            if (stage == Stage.Resumed) Pause();
            if (stage == Stage.Paused || stage == Stage.Started) { OnStop(); stage = Stage.Stopped; }
            DispatchDestroy();
            foreach (Dialog d in Device.Dialogs.Where(d => d.Context == this).ToList()) Device.Dialogs.Remove(d);
            OnDestroy();
            stage = Stage.Destroyed;
            Device.Activities.Remove(this);
        }
    }

    public class Application : ContextWrapper
    {
        static Application instance;
        static readonly object sync = new object();

        public Application() : base(null) { lock (sync) instance ??= this; }

        internal static Application Instance { get { lock (sync) return instance ??= new Application(); } }

        public static Context Context => Instance;
        public override Context ApplicationContext => this;
        public override Context BaseContext => this;
    }
}
