// Stand-in for the Android platform: android.view.ViewGroup, a view holding child views in order. Children added to a
// group that is in a shown window are attached to that window; removed ones are detached.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public abstract class ViewGroup : View, IViewParent
    {
        private readonly List<View> _children = new List<View>();

        protected ViewGroup(Context context) : base(context)
        {
        }

        protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int ChildCount => _children.Count;

        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        public virtual void AddView(View child) => AddView(child, -1);

        public virtual void AddView(View child, ViewGroup.LayoutParams @params)
        {
            child.LayoutParameters = @params;
            AddView(child, -1);
        }

        public virtual void AddView(View child, int index)
        {
            // A null child throws ArgumentNullException in this stub, while Android throws
            // IllegalArgumentException ("Cannot add a null child view to a ViewGroup").
            if (child == null)
            {
                throw new ArgumentNullException(nameof(child));
            }
            if (child.Parent != null)
            {
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }
            child.LayoutParameters ??= GenerateDefaultLayoutParams();
            child.Parent = this;
            child.FocusedInTree = null;
            // An index past the end appends here: with 3 children, index 7 puts the child at 3.
            // Android appends only for -1 or an index equal to the count and throws
            // IndexOutOfBoundsException for a larger one.
            _children.Insert(index < 0 || index > _children.Count ? _children.Count : index, child);
            if (AttachedWindow != null)
            {
                child.DispatchAttachedToWindow(AttachedWindow);
            }
        }

        public virtual void RemoveView(View view)
        {
            var index = _children.IndexOf(view);
            if (index >= 0)
            {
                RemoveViewAt(index);
            }
        }

        public virtual void RemoveViewAt(int index)
        {
            var child = _children[index];
            if (child.HasFocus)
            {
                child.ClearFocus();
            }
            _children.RemoveAt(index);
            if (child.AttachedWindow != null)
            {
                child.DispatchDetachedFromWindow();
            }
            child.Parent = null;
        }

        public virtual void RemoveAllViews()
        {
            while (_children.Count > 0)
            {
                RemoveViewAt(_children.Count - 1);
            }
        }

        /// <summary>Whether this group takes the touch away from its children (asked on the way down to the touched view).</summary>
        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        /// <summary>The layout parameters the inflater gives a child of this group from its layout_* attributes.</summary>
        internal virtual LayoutParams GenerateLayoutParams(int width, int height) => new MarginLayoutParams(width, height);

        /// <summary>
        /// The base GenerateLayoutParams makes these defaults MarginLayoutParams, while Android's
        /// ViewGroup gives plain LayoutParams(WRAP_CONTENT, WRAP_CONTENT).
        /// </summary>
        private LayoutParams GenerateDefaultLayoutParams() => GenerateLayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

        internal override View FindViewTraversal(int id)
        {
            if (id != NoId && id == Id)
            {
                return this;
            }
            foreach (var child in _children)
            {
                var found = child.FindViewTraversal(id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        internal override void DispatchAttachedToWindow(Window window)
        {
            base.DispatchAttachedToWindow(window);
            foreach (var child in _children.ToArray())
            {
                child.DispatchAttachedToWindow(window);
            }
        }

        internal override void DispatchDetachedFromWindow()
        {
            foreach (var child in _children.ToArray())
            {
                child.DispatchDetachedFromWindow();
            }
            base.DispatchDetachedFromWindow();
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }
    }
}
