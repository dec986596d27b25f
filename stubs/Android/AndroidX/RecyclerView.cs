// Stand-in for AndroidX RecyclerView (Xamarin.AndroidX.RecyclerView), not Google's or Microsoft's code.
// The list shows every item. As on a device, binding happens in a layout pass on the main thread after the current
// step: after SetAdapter or NotifyDataSetChanged the adapter creates a holder for each of its ItemCount items
// (OnCreateViewHolder) and binds it (OnBindViewHolder), and the item views become the list's children; after
// NotifyItemChanged that item is bound again.
// SwipeItem is the swipe gesture handed to an attached ItemTouchHelper's callback.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    /// <summary>
    /// Imitates RecyclerView by merging SetAdapter and Adapter.Notify* requests under a lock into
    /// one layout pass posted to the main looper, which binds only the changed items again or, when
    /// the whole set changed or the count no longer matches, rebuilds every holder.
    /// </summary>
    public class RecyclerView : ViewGroup
    {
        public const int NoPosition = -1;

        Adapter adapter;
        LayoutManager layout;
        readonly List<ViewHolder> holders = new List<ViewHolder>();
        readonly HashSet<int> changedItems = new HashSet<int>();
        bool layoutPosted, dataSetChanged;
        internal ItemTouchHelper touchHelper;

        public RecyclerView(Context context) : base(context) { }

        public bool HasFixedSize { get; set; }

        /// <summary>The holders of the items shown, by position.</summary>
        public IReadOnlyList<ViewHolder> Holders => holders;

        public void SetLayoutManager(LayoutManager layoutManager) => layout = layoutManager;
        public LayoutManager GetLayoutManager() => layout;

        public void SetAdapter(Adapter a)
        {
            adapter?.lists.Remove(this);
            adapter = a;
            a?.lists.Add(this);
            RequestLayoutPass(-1);
        }

        public Adapter GetAdapter() => adapter;

        /// <summary>Every item is shown: there is nothing to scroll.</summary>
        public void ScrollToPosition(int position) { }

        /// <summary>Schedules a layout pass: of the whole list (position -1) or of one item.</summary>
        internal void RequestLayoutPass(int position)
        {
            lock (changedItems)
            {
                if (position < 0) dataSetChanged = true; else changedItems.Add(position);
                if (layoutPosted) return;
                layoutPosted = true;
            }
            Android.OS.Looper.MainLooper.Post(LayoutPass);
        }

        void LayoutPass()
        {
            int[] items;
            bool all;
            lock (changedItems)
            {
                layoutPosted = false;
                all = dataSetChanged;
                dataSetChanged = false;
                items = changedItems.ToArray();
                changedItems.Clear();
            }
            if (all || adapter == null || holders.Count != adapter.ItemCount) { Rebind(); return; }
            foreach (int i in items)
                if (i >= 0 && i < holders.Count) adapter.OnBindViewHolder(holders[i], i);
        }

        /// <summary>
        /// Each full pass here drops every holder and creates a new one per item, whereas AndroidX
        /// recycles holders and creates them only for items on screen, so OnCreateViewHolder runs
        /// far more often here.
        /// </summary>
        void Rebind()
        {
            foreach (ViewHolder h in holders) h.position = NoPosition;
            holders.Clear();
            RemoveAllViews();
            if (adapter == null) return;
            int count = adapter.ItemCount;
            for (int i = 0; i < count; i++)
            {
                ViewHolder h = adapter.OnCreateViewHolder(this, adapter.GetItemViewType(i));
                h.position = i;
                holders.Add(h);
                if (h.ItemView.Parent is ViewGroup p) p.RemoveView(h.ItemView);
                AddView(h.ItemView);
                adapter.OnBindViewHolder(h, i);
            }
        }

        /// <summary>A swipe of item <paramref name="position"/> to the left (ItemTouchHelper.Left) or right.</summary>
        public bool SwipeItem(int position, int direction)
        {
            ViewHolder h = position >= 0 && position < holders.Count ? holders[position] : null;
            ItemTouchHelper.Callback cb = touchHelper?.callback;
            if (h == null || cb == null) return false;
            int flags = cb.GetMovementFlags(this, h);
            if (((flags >> 8) & direction) == 0) return false;
            float dx = direction == ItemTouchHelper.Left ? -h.ItemView.Width : h.ItemView.Width;
            cb.OnChildDraw(new Canvas(), this, h, dx, 0, ItemTouchHelper.ActionStateSwipe, true);
            cb.OnSwiped(h, direction);
            return true;
        }

        public abstract class Adapter
        {
            internal readonly List<RecyclerView> lists = new List<RecyclerView>();

            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual int GetItemViewType(int position) => 0;

            public void NotifyDataSetChanged() { foreach (RecyclerView r in lists.ToList()) r.RequestLayoutPass(-1); }
            public void NotifyItemChanged(int position) { foreach (RecyclerView r in lists.ToList()) r.RequestLayoutPass(position); }
        }

        public abstract class ViewHolder
        {
            internal int position = NoPosition;

            protected ViewHolder(View itemView)
            {
                ItemView = itemView ?? throw new Java.Lang.IllegalArgumentException("itemView may not be null");
            }

            public View ItemView { get; }
            public int AdapterPosition => position;
        }

        public abstract class LayoutManager { }

        public abstract class ItemDecoration { }
    }

    /// <summary>
    /// Both constructors here and GridLayoutManager's ignore their arguments, and the list never
    /// consults its layout manager, so orientation, reverse layout and span count have no effect,
    /// unlike AndroidX, where they set how items are arranged.
    /// </summary>
    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public LinearLayoutManager(Context context) { }
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { }
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : base(context) { }
    }

    public class ItemTouchHelper : RecyclerView.ItemDecoration
    {
        public const int Left = 4;
        public const int Right = 8;
        public const int ActionStateSwipe = 1;

        internal readonly Callback callback;

        public ItemTouchHelper(Callback callback) { this.callback = callback; }

        public void AttachToRecyclerView(RecyclerView recyclerView)
        {
            if (recyclerView != null) recyclerView.touchHelper = this;
        }

        public abstract class Callback
        {
            public abstract int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder);
            public abstract bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target);
            public abstract void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction);

            public virtual void OnChildDraw(Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder,
                float dX, float dY, int actionState, bool isCurrentlyActive) { }

            public static int MakeMovementFlags(int dragFlags, int swipeFlags)
                => (dragFlags | swipeFlags) | (swipeFlags << 8) | (dragFlags << 16);
        }

        public abstract class SimpleCallback : Callback
        {
            protected SimpleCallback(int dragDirs, int swipeDirs) { this.dragDirs = dragDirs; this.swipeDirs = swipeDirs; }
            readonly int dragDirs, swipeDirs;

            public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
                => MakeMovementFlags(dragDirs, swipeDirs);
        }
    }
}
