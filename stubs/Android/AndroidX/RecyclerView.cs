// Stand-in for AndroidX RecyclerView. On each layout (after SetAdapter, SetLayoutManager or a change notified by the
// adapter, on the main looper as Android lays out on the next frame) it asks the adapter for every position's view
// type, takes a holder of that type from its pool or creates one (OnCreateViewHolder), binds it (OnBindViewHolder) and
// makes the item views its children in order; item decorations give their offsets; scroll listeners hear OnScrolled(0, 0).
// Scrolling moves the first visible position: a vertical list shows 8 items, a horizontal one a page of its span count.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Host;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    /// <summary>
    /// Unlike AndroidX, which binds only the positions on screen, this stub creates, binds and adds
    /// a child view for every adapter position on each layout, and it reckons the visible range
    /// from a fixed item count rather than from measured views.
    /// </summary>
    public class RecyclerView : ViewGroup
    {
        public const int NoPosition = -1;
        public const int Horizontal = 0;
        public const int Vertical = 1;
        public const int ScrollStateIdle = 0;
        public const int ScrollStateDragging = 1;
        public const int ScrollStateSettling = 2;

        private readonly List<ItemDecoration> _decorations = new List<ItemDecoration>();
        private readonly List<OnScrollListener> _scrollListeners = new List<OnScrollListener>();
        private readonly List<IOnItemTouchListener> _touchListeners = new List<IOnItemTouchListener>();
        private readonly List<ViewHolder> _holders = new List<ViewHolder>();
        private Adapter _adapter;
        private LayoutManager _layout;
        private bool _layoutPending;

        public RecyclerView(Context context) : this(context, null)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int ScrollState { get; private set; }

        public void SetAdapter(Adapter adapter)
        {
            _adapter?.Observers.Remove(this);
            _adapter = adapter;
            _adapter?.Observers.Add(this);
            _holders.Clear();
            RemoveAllViews();
            RequestLayout();
        }

        public Adapter GetAdapter() => _adapter;

        public void SetLayoutManager(LayoutManager layout)
        {
            _layout?.Attach(null);
            _layout = layout;
            _layout?.Attach(this);
            RequestLayout();
        }

        public LayoutManager GetLayoutManager() => _layout;

        public void AddItemDecoration(ItemDecoration decor)
        {
            _decorations.Add(decor);
            RequestLayout();
        }

        /// <summary>
        /// Unlike AndroidX, which marks item insets dirty and requests a layout when a decoration
        /// is removed, this stub only drops the decoration from the list.
        /// </summary>
        public void RemoveItemDecoration(ItemDecoration decor) => _decorations.Remove(decor);

        public void AddOnScrollListener(OnScrollListener listener) => _scrollListeners.Add(listener);

        public void RemoveOnScrollListener(OnScrollListener listener) => _scrollListeners.Remove(listener);

        public void AddOnItemTouchListener(IOnItemTouchListener listener) => _touchListeners.Add(listener);

        public void ScrollToPosition(int position) => _layout?.ScrollToPosition(position);

        /// <summary>Scrolls as a fling would: settling, the move, then idle.</summary>
        public void SmoothScrollToPosition(int position)
        {
            if (_layout == null)
            {
                return;
            }
            SetScrollState(ScrollStateSettling);
            _layout.IsSmoothScrolling = true;
            _layout.MoveTo(position, notify: true);
            Phone.Post(() =>
            {
                if (_layout != null)
                {
                    _layout.IsSmoothScrolling = false;
                }
                SetScrollState(ScrollStateIdle);
            });
        }

        public void StopScroll()
        {
            if (_layout != null)
            {
                _layout.IsSmoothScrolling = false;
            }
            SetScrollState(ScrollStateIdle);
        }

        /// <summary>The adapter position of a child item view, or NoPosition.</summary>
        public int GetChildAdapterPosition(View child) => HolderOf(child)?.AdapterPosition ?? NoPosition;

        public int GetChildLayoutPosition(View child) => HolderOf(child)?.LayoutPosition ?? NoPosition;

        public override bool OnInterceptTouchEvent(MotionEvent ev)
            => _touchListeners.ToList().Any(l => l.OnInterceptTouchEvent(this, ev));

        /// <summary>
        /// No item touch listener's OnTouchEvent is ever called here, whereas AndroidX hands the
        /// rest of a gesture to the listener that intercepted it.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e) => true;

        private ViewHolder HolderOf(View child) => child == null ? null : _holders.FirstOrDefault(h => h.ItemView == child);

        /// <summary>A layout is wanted: it runs on the main looper after the current work (one for many requests).</summary>
        internal void RequestLayout()
        {
            if (_layoutPending)
            {
                return;
            }
            _layoutPending = true;
            Phone.Post(() =>
            {
                _layoutPending = false;
                Layout();
            });
        }

        /// <summary>Rebinds the holder of one position (an item changed).</summary>
        internal void RebindItem(int position)
        {
            if (_layoutPending)
            {
                return;
            }
            Phone.Post(() =>
            {
                var holder = _holders.FirstOrDefault(h => h.LayoutPosition == position);
                if (holder != null && !_layoutPending && _adapter != null && position < _adapter.ItemCount)
                {
                    _adapter.OnBindViewHolder(holder, position);
                }
            });
        }

        private void Layout()
        {
            if (_adapter == null || _layout == null)
            {
                return;
            }
            var pool = _holders.ToList();
            _holders.Clear();
            RemoveAllViews();
            var count = _adapter.ItemCount;
            for (var position = 0; position < count; position++)
            {
                var type = _adapter.GetItemViewType(position);
                var holder = pool.FirstOrDefault(h => h.ItemViewType == type);
                if (holder != null)
                {
                    pool.Remove(holder);
                }
                else
                {
                    holder = _adapter.OnCreateViewHolder(this, type)
                        ?? throw new Java.Lang.IllegalStateException("OnCreateViewHolder returned null");
                    holder.ItemViewType = type;
                }
                holder.Owner = this;
                holder.LayoutPosition = position;
                _holders.Add(holder);
                _adapter.OnBindViewHolder(holder, position);
                if (holder.ItemView.Parent != null)
                {
                    throw new Java.Lang.IllegalStateException("ViewHolder views must not be attached when created.");
                }
                AddView(holder.ItemView);
                foreach (var decoration in _decorations.ToList())
                {
                    // The offsets go into a throwaway Rect and are discarded, so decorations add
                    // no space around items, unlike AndroidX, which applies them as insets around
                    // each child.
                    decoration.GetItemOffsets(new Rect(), holder.ItemView, this, new State());
                }
            }
            foreach (var stale in pool)
            {
                stale.Owner = null;
                stale.LayoutPosition = NoPosition;
            }
            _layout.Clamp(count);
            DispatchScrolled(0, 0);
        }

        internal void DispatchScrolled(int dx, int dy)
        {
            foreach (var listener in _scrollListeners.ToList())
            {
                listener.OnScrolled(this, dx, dy);
            }
        }

        internal void SetScrollState(int state)
        {
            if (ScrollState == state)
            {
                return;
            }
            ScrollState = state;
            foreach (var listener in _scrollListeners.ToList())
            {
                listener.OnScrollStateChanged(this, state);
            }
        }

        /// <summary>The holder of the item view at an adapter position among the laid-out children, or null.</summary>
        internal View ViewAt(int position) => _holders.FirstOrDefault(h => h.LayoutPosition == position)?.ItemView;

        public abstract class Adapter : Java.Lang.Object
        {
            internal readonly List<RecyclerView> Observers = new List<RecyclerView>();

            protected Adapter()
            {
            }

            protected Adapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public abstract int ItemCount { get; }

            public virtual int GetItemViewType(int position) => 0;

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public void NotifyDataSetChanged() => Observers.ToList().ForEach(r => r.RequestLayout());

            public void NotifyItemChanged(int position) => Observers.ToList().ForEach(r => r.RebindItem(position));

        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                ItemView = itemView ?? throw new ArgumentNullException(nameof(itemView), "itemView may not be null");
            }

            protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public View ItemView { get; }

            public int ItemViewType { get; internal set; }

            public int LayoutPosition { get; internal set; } = NoPosition;

            public int AdapterPosition => Owner == null ? NoPosition : LayoutPosition;

            internal RecyclerView Owner { get; set; }
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            protected LayoutManager()
            {
            }

            internal RecyclerView Recycler { get; private set; }

            /// <summary>The adapter's item count (0 without a recycler view).</summary>
            public int ItemCount => Recycler?.GetAdapter()?.ItemCount ?? 0;

            public bool IsSmoothScrolling { get; internal set; }

            internal int FirstVisible { get; private set; }

            internal virtual int VisibleCount => 8;

            public virtual void ScrollToPosition(int position) => MoveTo(position, notify: true);

            internal void Attach(RecyclerView recycler) => Recycler = recycler;

            internal void MoveTo(int position, bool notify)
            {
                var count = ItemCount;
                FirstVisible = Math.Max(0, Math.Min(position, Math.Max(0, count - 1)));
                if (notify && Recycler != null)
                {
                    var recycler = Recycler;
                    Phone.Post(() => recycler.DispatchScrolled(0, 0));
                }
            }

            internal void Clamp(int count) => FirstVisible = Math.Max(0, Math.Min(FirstVisible, Math.Max(0, count - 1)));
        }

        public abstract class OnScrollListener : Java.Lang.Object
        {
            protected OnScrollListener()
            {
            }

            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy)
            {
            }

            public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState)
            {
            }
        }

        public abstract class ItemDecoration : Java.Lang.Object
        {
            protected ItemDecoration()
            {
            }

            protected ItemDecoration(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public virtual void GetItemOffsets(Rect outRect, View view, RecyclerView parent, State state)
            {
            }
        }

        public class State : Java.Lang.Object
        {
        }

        public interface IOnItemTouchListener : IJavaObject
        {
            bool OnInterceptTouchEvent(RecyclerView recyclerView, MotionEvent e);

            void OnTouchEvent(RecyclerView recyclerView, MotionEvent e);

            void OnRequestDisallowInterceptTouchEvent(bool disallowIntercept);
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public LinearLayoutManager(Context context) : this(context, Vertical, false)
        {
        }

        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            Orientation = orientation;
            ReverseLayout = reverseLayout;
        }

        public int Orientation { get; set; }

        /// <summary>
        /// This flag is stored but never read in this stub, while in AndroidX a reversed layout
        /// fills items from the end.
        /// </summary>
        public bool ReverseLayout { get; set; }

        /// <summary>A vertical list shows 8 items on the phone's screen; a horizontal one a page.</summary>
        internal override int VisibleCount => Orientation == Vertical ? 8 : 1;

        /// <summary>
        /// The result comes from FirstVisible and the fixed VisibleCount, not from measured child
        /// views as in AndroidX: FirstVisible 10 in a vertical list of 12 gives Math.Min(17, 11) =
        /// 11.
        /// </summary>
        public int FindLastVisibleItemPosition()
            => ItemCount == 0 ? RecyclerView.NoPosition : Math.Min(FirstVisible + VisibleCount - 1, ItemCount - 1);

        /// <summary>
        /// The offset argument is ignored here, whereas AndroidX places the item that many pixels
        /// from the start edge.
        /// </summary>
        public void ScrollToPositionWithOffset(int position, int offset) => MoveTo(position, notify: true);
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : base(context, Vertical, false)
        {
            SpanCount = spanCount;
        }

        public int SpanCount { get; set; }

        internal override int VisibleCount => Orientation == Vertical ? 8 * SpanCount : SpanCount;
    }

    /// <summary>Snaps the list to an item after a fling; the snapped item is the first visible one.</summary>
    public abstract class SnapHelper : Java.Lang.Object
    {
        /// <summary>
        /// This body is empty in the stub, so no fling or scroll listeners are attached, unlike
        /// AndroidX, which hooks into the recycler view and snaps after a fling.
        /// </summary>
        public void AttachToRecyclerView(RecyclerView recyclerView)
        {
        }

        public virtual View FindSnapView(RecyclerView.LayoutManager layoutManager)
            => layoutManager?.ItemCount > 0 ? layoutManager.Recycler?.ViewAt(layoutManager.FirstVisible) : null;
    }

    public class PagerSnapHelper : SnapHelper
    {
    }

    public class LinearSnapHelper : SnapHelper
    {
    }
}
