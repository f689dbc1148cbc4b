// Stand-in for the Android platform: adapter views (Spinner) and list adapters (BaseAdapter, ArrayAdapter). A spinner
// shows its selected item's view; setting its adapter selects the first item, and a change of selection raises
// ItemSelected on the main looper, as Android does after layout.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Host;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public interface IAdapter : IJavaObject
    {
        int Count { get; }

        Java.Lang.Object GetItem(int position);

        long GetItemId(int position);

        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, ISpinnerAdapter
    {
        protected BaseAdapter()
        {
        }

        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);

        public virtual bool IsEnabled(int position) => true;

        internal event EventHandler DataSetChanged;

        public virtual void NotifyDataSetChanged() => DataSetChanged?.Invoke(this, EventArgs.Empty);
    }

    public class ArrayAdapter : BaseAdapter
    {
        private readonly Context _context;
        private readonly int _resource;
        private readonly IList<object> _objects;

        private protected ArrayAdapter(Context context, int resource, IList<object> objects)
        {
            _context = context;
            _resource = resource;
            _objects = objects;
        }

        public override int Count => _objects.Count;

        public override Java.Lang.Object GetItem(int position)
            => _objects[position] is Java.Lang.Object item ? item : _objects[position] == null ? null : new Java.Lang.String(_objects[position].ToString());

        public override long GetItemId(int position) => position;

        /// <summary>The layout resource inflated with the item's text (the resource must be a TextView, as on Android).</summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? LayoutInflater.From(_context).Inflate(_resource, parent, false);
            var text = view as TextView ?? throw new Java.Lang.IllegalStateException("ArrayAdapter requires the resource ID to be a TextView");
            text.Text = _objects[position]?.ToString();
            return view;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        /// <summary>
        /// Both constructors copy the items into a new list, so later changes to the caller's array
        /// or list are not seen. Android's ArrayAdapter keeps the given list, and wraps an array
        /// with Arrays.asList, so it reads the caller's items.
        /// </summary>
        public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : base(context, textViewResourceId, objects.Cast<object>().ToList())
        {
        }

        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : base(context, textViewResourceId, objects.Cast<object>().ToList())
        {
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        public const int InvalidPosition = -1;

        protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int SelectedItemPosition { get; private protected set; } = InvalidPosition;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        private protected void RaiseItemSelected(int position, View view, long id)
            => ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, view, position, id));

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }

            public View View { get; }

            public int Position { get; }

            public long Id { get; }
        }
    }

    public class Spinner : AdapterView
    {
        private ISpinnerAdapter _adapter;
        private int _notified = InvalidPosition;

        public Spinner(Context context) : this(context, null)
        {
        }

        public Spinner(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public Spinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected Spinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ISpinnerAdapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter is BaseAdapter old)
                {
                    old.DataSetChanged -= OnDataSetChanged;
                }
                _adapter = value;
                if (_adapter is BaseAdapter adapter)
                {
                    adapter.DataSetChanged += OnDataSetChanged;
                }
                _notified = InvalidPosition;
                SelectedItemPosition = InvalidPosition;
                Select(_adapter?.Count > 0 ? 0 : InvalidPosition);
            }
        }

        public void SetSelection(int position) => Select(position);

        private void OnDataSetChanged(object sender, EventArgs e)
            => Select(SelectedItemPosition < 0 || SelectedItemPosition >= _adapter.Count ? (_adapter.Count > 0 ? 0 : InvalidPosition) : SelectedItemPosition, force: true);

        private void Select(int position, bool force = false)
        {
            if (position == SelectedItemPosition && !force)
            {
                return;
            }
            SelectedItemPosition = position;
            RemoveAllViews();
            if (position >= 0)
            {
                AddView(_adapter.GetView(position, null, this));
            }
            // Android tells the listener after the next layout, and only of a selection it has not told yet.
            Phone.Post(() =>
            {
                var selected = SelectedItemPosition;
                // A selection that becomes InvalidPosition raises nothing here, while Android's
                // AdapterView calls onNothingSelected when the selection turns negative.
                if (selected != _notified && selected >= 0 && _adapter != null && selected < _adapter.Count)
                {
                    _notified = selected;
                    RaiseItemSelected(selected, GetChildAt(0), _adapter.GetItemId(selected));
                }
            });
        }
    }
}
