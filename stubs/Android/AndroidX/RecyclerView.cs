// Stand-in for AndroidX RecyclerView (Xamarin.AndroidX.RecyclerView), not Google's or Microsoft's code.
// The list shows every item: setting the adapter or a Notify* call has the adapter create a holder for each of its
// ItemCount items (OnCreateViewHolder) and bind it (OnBindViewHolder); the item views become the list's children.
// SwipeItem is the swipe gesture handed to an attached ItemTouchHelper's callback.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    public class RecyclerView : ViewGroup
    {
        public const int NoPosition = -1;
        public const int Horizontal = 0;
        public const int Vertical = 1;

        Adapter adapter;
        LayoutManager layout;
        readonly List<ViewHolder> holders = new List<ViewHolder>();
        internal ItemTouchHelper touchHelper;

        public RecyclerView(Context context) : base(context) { }

        public bool HasFixedSize { get; set; }
        public void SetHasFixedSize(bool hasFixedSize) => HasFixedSize = hasFixedSize;

        /// <summary>The holders of the items shown, by position.</summary>
        public IReadOnlyList<ViewHolder> Holders => holders;

        public void SetLayoutManager(LayoutManager layoutManager) => layout = layoutManager;
        public LayoutManager GetLayoutManager() => layout;

        public void SetAdapter(Adapter a)
        {
            adapter?.lists.Remove(this);
            adapter = a;
            a?.lists.Add(this);
            Rebind();
        }

        public Adapter GetAdapter() => adapter;

        public void ScrollToPosition(int position) => layout?.ScrollToPosition(position);
        public void SmoothScrollToPosition(int position) => ScrollToPosition(position);
        public void AddItemDecoration(ItemDecoration decor) { }

        public ViewHolder FindViewHolderForAdapterPosition(int position)
            => position >= 0 && position < holders.Count ? holders[position] : null;

        internal void Rebind()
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
                h.ItemViewType = adapter.GetItemViewType(i);
                holders.Add(h);
                if (h.ItemView.Parent is ViewGroup p) p.RemoveView(h.ItemView);
                AddView(h.ItemView);
                adapter.OnBindViewHolder(h, i);
            }
        }

        internal void RebindItem(int position)
        {
            if (adapter == null) return;
            if (position < 0 || position >= holders.Count || holders.Count != adapter.ItemCount) { Rebind(); return; }
            adapter.OnBindViewHolder(holders[position], position);
        }

        /// <summary>A swipe of item <paramref name="position"/> to the left (ItemTouchHelper.Left) or right.</summary>
        public bool SwipeItem(int position, int direction)
        {
            ViewHolder h = FindViewHolderForAdapterPosition(position);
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
            public virtual long GetItemId(int position) => NoPosition;
            public bool HasStableIds { get; set; }

            public void NotifyDataSetChanged() { foreach (RecyclerView r in lists.ToList()) r.Rebind(); }
            public void NotifyItemChanged(int position) { foreach (RecyclerView r in lists.ToList()) r.RebindItem(position); }
            public void NotifyItemRangeChanged(int positionStart, int itemCount) => NotifyDataSetChanged();
            public void NotifyItemInserted(int position) => NotifyDataSetChanged();
            public void NotifyItemRemoved(int position) => NotifyDataSetChanged();
            public void NotifyItemRangeInserted(int positionStart, int itemCount) => NotifyDataSetChanged();
            public void NotifyItemRangeRemoved(int positionStart, int itemCount) => NotifyDataSetChanged();
            public void NotifyItemMoved(int fromPosition, int toPosition) => NotifyDataSetChanged();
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
            public int BindingAdapterPosition => position;
            public int AbsoluteAdapterPosition => position;
            public int LayoutPosition => position;
            public int ItemViewType { get; internal set; }
            public bool IsRecyclable { get; set; } = true;
            public void SetIsRecyclable(bool recyclable) => IsRecyclable = recyclable;
        }

        public abstract class LayoutManager
        {
            public int ScrolledTo { get; private set; }
            public virtual void ScrollToPosition(int position) => ScrolledTo = position;
        }

        public abstract class ItemDecoration { }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public LinearLayoutManager(Context context) : this(context, Vertical, false) { }
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { Orientation = orientation; ReverseLayout = reverseLayout; }

        public int Orientation { get; set; }
        public bool ReverseLayout { get; set; }
        public bool StackFromEnd { get; set; }
        public void ScrollToPositionWithOffset(int position, int offset) => ScrollToPosition(position);
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : base(context) { SpanCount = spanCount; }
        public GridLayoutManager(Context context, int spanCount, int orientation, bool reverseLayout) : base(context, orientation, reverseLayout) { SpanCount = spanCount; }
        public int SpanCount { get; set; }
    }

    public class ItemTouchHelper : RecyclerView.ItemDecoration
    {
        public const int Up = 1;
        public const int Down = 2;
        public const int Left = 4;
        public const int Right = 8;
        public const int Start = 16;
        public const int End = 32;
        public const int ActionStateIdle = 0;
        public const int ActionStateSwipe = 1;
        public const int ActionStateDrag = 2;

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

            public virtual void ClearView(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder) { }
            public virtual float GetSwipeThreshold(RecyclerView.ViewHolder viewHolder) => 0.5f;

            public static int MakeMovementFlags(int dragFlags, int swipeFlags)
                => (dragFlags | swipeFlags) | (swipeFlags << 8) | (dragFlags << 16);
        }

        public abstract class SimpleCallback : Callback
        {
            protected SimpleCallback(int dragDirs, int swipeDirs) { DefaultDragDirs = dragDirs; DefaultSwipeDirs = swipeDirs; }
            public int DefaultDragDirs { get; set; }
            public int DefaultSwipeDirs { get; set; }
            public virtual int GetSwipeDirs(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder) => DefaultSwipeDirs;
            public virtual int GetDragDirs(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder) => DefaultDragDirs;

            public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
                => MakeMovementFlags(GetDragDirs(recyclerView, viewHolder), GetSwipeDirs(recyclerView, viewHolder));
        }
    }
}
