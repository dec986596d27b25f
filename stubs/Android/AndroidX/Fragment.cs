// Stand-in for AndroidX Fragment (Xamarin.AndroidX.Fragment), not Google's or Microsoft's code.
// A transaction is carried out on the main thread after the current step (CommitNow / ExecutePendingTransactions at
// once): an added fragment gets OnAttach, OnCreate, OnCreateView (its view goes into the container view of that id),
// OnViewCreated, OnStart and, while the activity is resumed, OnResume; a removed one OnPause, OnStop, OnDestroyView
// and, unless a back-stack entry keeps it, OnDestroy and OnDetach. A DialogFragment added without a container
// (Show) puts its view in a Dialog on the screen (Android.Host.Device.Dialogs).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Host;
using Android.OS;
using Android.Views;

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : Activity
    {
        FragmentManager fm;
        public FragmentManager SupportFragmentManager => fm ??= new FragmentManager(this, null);

        internal bool IsResumedForFragments => stage == Stage.Resumed;

        /// <summary>Back: pops the fragment back stack if it has entries, else leaves the activity.</summary>
        public override void OnBackPressed()
        {
            if (fm != null && fm.BackStackEntryCount > 0) fm.PopBackStack();
            else base.OnBackPressed();
        }

        internal override void DispatchStart() => fm?.ExecutePendingTransactions();
        internal override void DispatchResume() => fm?.DispatchResume();
        internal override void DispatchPause() => fm?.DispatchPause();
        internal override void DispatchDestroy() => fm?.DispatchDestroy();
        internal override void DispatchCreateOptionsMenu(IMenu menu) => fm?.DispatchCreateOptionsMenu(menu, MenuInflater);
        internal override void DispatchPrepareOptionsMenu(IMenu menu) => fm?.DispatchPrepareOptionsMenu(menu);
        internal override bool DispatchOptionsItemSelected(IMenuItem item) => fm != null && fm.DispatchOptionsItemSelected(item);
    }

    public class Fragment
    {
        FragmentManager child;

        public Fragment() { }

        public FragmentActivity Activity { get; internal set; }
        public Context Context => Activity;
        /// <summary>
        /// With no activity, this stub falls back to the application's resources; AndroidX throws
        /// IllegalStateException because the fragment is not attached to a context.
        /// </summary>
        public Resources Resources => Activity?.Resources ?? Application.Context.Resources;
        public FragmentManager FragmentManager { get; internal set; }
        public FragmentManager ChildFragmentManager => child ??= new FragmentManager(Activity, this);
        public View View { get; internal set; }
        public string Tag { get; internal set; }
        /// <summary>The id of the container the fragment was added to (0 for none).</summary>
        public int Id { get; internal set; }
        public Bundle Arguments { get; set; }
        public bool RetainInstance { get; set; }
        public bool HasOptionsMenu { get; set; }
        public bool IsAdded { get; internal set; }
        public bool IsVisible => IsAdded && View != null && View.Visibility == ViewStates.Visible;
        internal bool created, viewCreated, started, resumed, removing;
        internal FragmentManager ChildManagerOrNull => child;

        public virtual void OnAttach(Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual void OnPrepareOptionsMenu(IMenu menu) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        /// <summary>Builds the fragment's view and, for a dialog, its dialog (DialogFragment).</summary>
        internal virtual void CreateView(ViewGroup container)
        {
            // This stub always passes null as savedInstanceState, here and to OnCreate and
            // OnViewCreated; AndroidX passes the saved Bundle when it recreates a fragment.
            View = OnCreateView(LayoutInflater.From(Activity), container, null);
            if (View != null && container != null) container.AddView(View);
            viewCreated = true;
            if (View != null) OnViewCreated(View, null);
        }

        internal virtual void DestroyView()
        {
            OnDestroyView();
            if (View?.Parent is ViewGroup parent) parent.RemoveView(View);
            View = null;
            viewCreated = false;
        }
    }

    public class DialogFragment : Fragment
    {
        public const int StyleNormal = 0;

        bool dismissed;
        int theme;

        public Dialog Dialog { get; private set; }
        public bool Cancelable { get; set; } = true;
        bool showsDialog;

        /// <summary>
        /// Only the theme is kept here, and the style argument is ignored; AndroidX uses the style
        /// to drop the dialog window's title or frame or to block its input.
        /// </summary>
        public void SetStyle(int style, int theme) => this.theme = theme;

        public virtual void Show(FragmentManager manager, string tag)
        {
            dismissed = false;
            manager.BeginTransaction().Add(this, tag).Commit();
        }

        public virtual void Dismiss() => DismissInternal();
        public void DismissAllowingStateLoss() => DismissInternal();

        void DismissInternal()
        {
            if (dismissed) return;
            dismissed = true;
            if (Dialog != null && Dialog.IsShowing) Dialog.Dismiss();
            if (FragmentManager != null) FragmentManager.BeginTransaction().Remove(this).Commit();
        }

        public virtual void OnDismiss(IDialogInterface dialog)
        {
            if (!dismissed)
            {
                dismissed = true;
                FragmentManager?.BeginTransaction().Remove(this).Commit();
            }
        }

        internal override void CreateView(ViewGroup container)
        {
            showsDialog = Id == 0;
            if (!showsDialog) { base.CreateView(container); return; }
            Dialog = new Dialog(Activity, theme);
            Dialog.SetCancelable(Cancelable);
            base.CreateView(null);
            if (View != null) Dialog.SetContentView(View);
            Dialog.Dismissed = () => { if (!removing) OnDismiss(Dialog); };
        }

        internal void ShowDialog()
        {
            if (showsDialog && Dialog != null && !dismissed)
            {
                Dialog.SetCancelable(Cancelable);
                Dialog.Show();
            }
        }

        internal override void DestroyView()
        {
            if (Dialog != null)
            {
                Dialog d = Dialog;
                d.Dismissed = null;
                if (d.IsShowing) d.Dismiss();
            }
            base.DestroyView();
            Dialog = null;
        }
    }

    public class FragmentManager
    {
        readonly FragmentActivity activity;
        readonly List<Fragment> added = new List<Fragment>();
        readonly List<List<(FragmentTransaction.OpKind kind, Fragment f, int container)>> backStack = new();
        readonly Queue<Action> pending = new Queue<Action>();

        internal FragmentManager(FragmentActivity activity, Fragment parent)
        {
            this.activity = activity;
            ParentFragment = parent;
        }

        internal Fragment ParentFragment { get; }
        FragmentActivity Host => activity ?? ParentFragment?.Activity;

        public int BackStackEntryCount => backStack.Count;

        /// <summary>The fragments added to this manager, in the order they were added.</summary>
        public IList<Fragment> Fragments => added.ToList();

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public Fragment FindFragmentById(int id)
            => added.LastOrDefault(f => f.Id == id) ?? added.LastOrDefault(f => f.View != null && f.View.Id == id);

        public Fragment FindFragmentByTag(string tag) => added.LastOrDefault(f => f.Tag == tag);

        public void PopBackStack() => Enqueue(PopNow);

        public bool ExecutePendingTransactions()
        {
            bool any = false;
            while (true)
            {
                Action a;
                lock (pending) { if (pending.Count == 0) break; a = pending.Dequeue(); }
                a();
                any = true;
            }
            return any;
        }

        internal void Enqueue(Action a)
        {
            lock (pending) pending.Enqueue(a);
            Looper.MainLooper.Post(() => ExecutePendingTransactions());
        }

        internal void Run(FragmentTransaction t)
        {
            var record = new List<(FragmentTransaction.OpKind, Fragment, int)>();
            foreach (var op in t.Ops)
            {
                switch (op.kind)
                {
                    case FragmentTransaction.OpKind.Add:
                        AddNow(op.f, op.container, op.tag);
                        record.Add((FragmentTransaction.OpKind.Add, op.f, op.container));
                        break;
                    case FragmentTransaction.OpKind.Replace:
                        foreach (Fragment old in added.Where(f => f.Id == op.container).ToList())
                        {
                            RemoveNow(old, t.AddedToBackStack);
                            record.Add((FragmentTransaction.OpKind.Remove, old, op.container));
                        }
                        AddNow(op.f, op.container, op.tag);
                        record.Add((FragmentTransaction.OpKind.Add, op.f, op.container));
                        break;
                    case FragmentTransaction.OpKind.Remove:
                        if (added.Contains(op.f))
                        {
                            record.Add((FragmentTransaction.OpKind.Remove, op.f, op.f.Id));
                            RemoveNow(op.f, t.AddedToBackStack);
                        }
                        break;
                }
            }
            if (t.AddedToBackStack) backStack.Add(record);
            if (Host != null && Host.IsResumedForFragments) Host.InvalidateOptionsMenu();
        }

        void PopNow()
        {
            if (backStack.Count == 0) return;
            var record = backStack[backStack.Count - 1];
            backStack.RemoveAt(backStack.Count - 1);
            for (int i = record.Count - 1; i >= 0; i--)
            {
                var (kind, f, container) = record[i];
                if (kind == FragmentTransaction.OpKind.Add) RemoveNow(f, false);
                else AddNow(f, container, f.Tag);
            }
            if (Host != null && Host.IsResumedForFragments) Host.InvalidateOptionsMenu();
        }

        ViewGroup Container(int id)
        {
            if (id == 0) return null;
            ViewGroup c = ParentFragment != null ? ParentFragment.View?.FindViewById<ViewGroup>(id) : activity?.FindViewById<ViewGroup>(id);
            return c ?? throw new Java.Lang.IllegalArgumentException(
                $"No view found for id 0x{id:x} ({ResourceMap.Name("id", id) ?? "?"}) for fragment");
        }

        void AddNow(Fragment f, int container, string tag)
        {
            if (added.Contains(f)) throw new Java.Lang.IllegalStateException("Fragment already added: " + f);
            FragmentActivity host = Host;
            f.Activity = host;
            f.FragmentManager = this;
            f.Id = container;
            if (tag != null) f.Tag = tag;
            f.removing = false;
            f.IsAdded = true;
            added.Add(f);
            if (!f.created)
            {
                f.OnAttach(host);
                f.OnCreate(null);
                f.created = true;
            }
            f.CreateView(Container(container));
            f.OnStart();
            f.started = true;
            (f as DialogFragment)?.ShowDialog();
            if (host != null && host.IsResumedForFragments) ResumeFragment(f);
        }

        static void ResumeFragment(Fragment f)
        {
            if (!f.resumed && f.started)
            {
                f.OnResume();
                f.resumed = true;
            }
            f.ChildManagerOrNull?.DispatchResume();
        }

        void RemoveNow(Fragment f, bool keep)
        {
            f.removing = true;
            f.ChildManagerOrNull?.DispatchDestroy();
            if (f.resumed) { f.OnPause(); f.resumed = false; }
            if (f.started) { f.OnStop(); f.started = false; }
            if (f.viewCreated) f.DestroyView();
            added.Remove(f);
            f.IsAdded = false;
            if (!keep)
            {
                f.OnDestroy();
                f.OnDetach();
                f.created = false;
                f.Activity = null;
            }
        }

        internal void DispatchResume() { foreach (Fragment f in added.ToList()) ResumeFragment(f); }

        internal void DispatchPause()
        {
            foreach (Fragment f in added.ToList())
            {
                f.ChildManagerOrNull?.DispatchPause();
                if (f.resumed) { f.OnPause(); f.resumed = false; }
            }
        }

        internal void DispatchDestroy()
        {
            ExecutePendingTransactions();
            foreach (Fragment f in added.ToList()) RemoveNow(f, false);
            backStack.Clear();
        }

        IEnumerable<Fragment> MenuFragments => added.Where(f => f.HasOptionsMenu).ToList();

        internal void DispatchCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            foreach (Fragment f in MenuFragments) f.OnCreateOptionsMenu(menu, inflater);
        }

        internal void DispatchPrepareOptionsMenu(IMenu menu)
        {
            foreach (Fragment f in MenuFragments) f.OnPrepareOptionsMenu(menu);
        }

        internal bool DispatchOptionsItemSelected(IMenuItem item) => MenuFragments.Any(f => f.OnOptionsItemSelected(item));
    }

    public class FragmentTransaction
    {
        internal enum OpKind { Add, Replace, Remove }

        readonly FragmentManager fm;
        bool committed;
        internal readonly List<(OpKind kind, Fragment f, int container, string tag)> Ops = new();
        internal bool AddedToBackStack;

        internal FragmentTransaction(FragmentManager fm) { this.fm = fm; }

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Op(OpKind.Add, fragment, containerViewId, null);
        public FragmentTransaction Add(Fragment fragment, string tag) => Op(OpKind.Add, fragment, 0, tag);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Op(OpKind.Replace, fragment, containerViewId, null);
        public FragmentTransaction Remove(Fragment fragment) => Op(OpKind.Remove, fragment, 0, null);

        /// <summary>
        /// The name is ignored in this stub; AndroidX keeps it on the back-stack entry, where
        /// PopBackStack(name, flags) and the entry's name can find it.
        /// </summary>
        public FragmentTransaction AddToBackStack(string name)
        {
            AddedToBackStack = true;
            return this;
        }

        FragmentTransaction Op(OpKind kind, Fragment f, int container, string tag)
        {
            if (kind != OpKind.Remove) f.FragmentManager = fm;   // as AndroidX does when the op is recorded
            Ops.Add((kind, f, container, tag));
            return this;
        }

        public int Commit()
        {
            if (committed) throw new Java.Lang.IllegalStateException("commit already called");
            committed = true;
            fm.Enqueue(() => fm.Run(this));
            return AddedToBackStack ? fm.BackStackEntryCount : -1;
        }

        /// <summary>
        /// This stub never checks for saved state, so Commit and CommitAllowingStateLoss behave
        /// alike; in AndroidX, Commit throws IllegalStateException once the activity has saved its
        /// state.
        /// </summary>
        public int CommitAllowingStateLoss() => Commit();
    }
}
