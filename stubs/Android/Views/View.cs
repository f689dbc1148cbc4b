// Stand-in for the Android platform: android.view.View. A view holds its id, visibility, enabled and focus state,
// background, tag and layout parameters; it raises Click, Touch and FocusChange as Xamarin's events; it learns when its
// tree is attached to (and detached from) a shown window. There is no measuring or drawing: sizes are those of the
// layout parameters.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views.Animations;

namespace Android.Views
{
    public interface IViewParent
    {
        IViewParent Parent { get; }
    }

    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    [Flags]
    public enum SystemUiFlags
    {
        Visible = 0,
        LightStatusBar = 8192
    }

    [Flags]
    public enum StatusBarVisibility
    {
        Visible = 0
    }

    public class View : Java.Lang.Object
    {
        private bool _focusable;
        private bool _focusableInTouchMode;
        private ViewStates _visibility = ViewStates.Visible;
        private EventHandler _click;
        private EventHandler<TouchEventArgs> _touch;
        private ViewPropertyAnimator _animator;

        public View(Context context) : this(context, null)
        {
        }

        public View(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            Context = context;
            Clickable = ClickableByDefault;
            FocusableInTouchMode = FocusableByDefault;
            Focusable = FocusableByDefault;
            if (attrs is XmlAttributeSet xml)
            {
                LayoutInflater.ApplyViewAttributes(this, xml);
            }
        }

        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Context Context { get; }

        public int Id { get; set; } = NoId;

        public const int NoId = -1;

        public Java.Lang.Object Tag { get; set; }

        public IViewParent Parent { get; internal set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public Drawable Background { get; set; }

        public float Alpha { get; set; } = 1f;

        public float TranslationX { get; set; }

        public int MinimumHeight { get; private set; }

        public bool NestedScrollingEnabled { get; set; } = true;

        public StatusBarVisibility SystemUiVisibility { get; set; }

        public virtual ViewStates Visibility
        {
            get => _visibility;
            set
            {
                _visibility = value;
                if (value != ViewStates.Visible && HasFocus)
                {
                    ClearFocus();
                }
            }
        }

        public virtual bool Enabled { get; set; } = true;

        /// <summary>Whether a tap ends in a click (buttons by default; any view once it has a Click handler).</summary>
        public bool Clickable { get; set; }

        /// <summary>Whether the view can take focus (false also stops it taking focus on a tap, as on Android).</summary>
        public bool Focusable
        {
            get => _focusable;
            set
            {
                _focusable = value;
                if (!value)
                {
                    _focusableInTouchMode = false;
                    if (IsFocused)
                    {
                        ClearFocus();
                    }
                }
            }
        }

        /// <summary>Whether a tap or RequestFocus gives the view focus (the phone is always in touch mode).</summary>
        public bool FocusableInTouchMode
        {
            get => _focusableInTouchMode;
            set
            {
                _focusableInTouchMode = value;
                _focusable |= value;
            }
        }

        /// <summary>Whether this view itself has the focus of its window.</summary>
        public bool IsFocused => Root.FocusedInTree == this;

        /// <summary>Whether this view or one of its descendants has focus.</summary>
        public bool HasFocus
        {
            get
            {
                for (var focused = Root.FocusedInTree; focused != null; focused = focused.Parent as View)
                {
                    if (focused == this)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>The window the view's tree is attached to, or null.</summary>
        internal Window AttachedWindow { get; private set; }

        public bool IsAttachedToWindow => AttachedWindow != null;

        public IBinder WindowToken => AttachedWindow?.Token;

        /// <summary>The top of the view's tree (the window's decor view once attached).</summary>
        public View RootView => Root;

        /// <summary>Whether the view and all its ancestors are visible and the tree is in a window.</summary>
        public bool IsShown
        {
            get
            {
                View view = this;
                while (true)
                {
                    if (view.Visibility != ViewStates.Visible)
                    {
                        return false;
                    }
                    if (view.Parent is View parent)
                    {
                        view = parent;
                        continue;
                    }
                    return view.AttachedWindow != null && view.AttachedWindow.DecorView == view;
                }
            }
        }

        /// <summary>The layout's width in pixels (0 for match/wrap: nothing is measured on this phone).</summary>
        public int Width => Math.Max(LayoutParameters?.Width ?? 0, 0);

        public int Height => Math.Max(LayoutParameters?.Height ?? 0, 0);

        public float GetX() => TranslationX;

        /// <summary>The view that has focus in this tree (kept by the root).</summary>
        internal View FocusedInTree { get; set; }

        private View Root
        {
            get
            {
                var view = this;
                while (view.Parent is View parent)
                {
                    view = parent;
                }
                return view;
            }
        }

        public event EventHandler Click
        {
            add
            {
                _click += value;
                Clickable = true;
            }
            remove => _click -= value;
        }

        public event EventHandler<TouchEventArgs> Touch
        {
            add => _touch += value;
            remove => _touch -= value;
        }

        public event EventHandler<FocusChangeEventArgs> FocusChange;

        /// <summary>Runs the Click handlers when the view is enabled; false when none ran.</summary>
        public virtual bool PerformClick()
        {
            if (!Enabled || _click == null)
            {
                return false;
            }
            _click(this, EventArgs.Empty);
            return true;
        }

        /// <summary>Gives the view (or, for a group that can't take it, its first descendant that can) the focus.</summary>
        public bool RequestFocus()
        {
            if (Visibility != ViewStates.Visible)
            {
                return false;
            }
            if (FocusableInTouchMode && Enabled)
            {
                TakeFocus();
                return true;
            }
            if (this is ViewGroup group)
            {
                for (var i = 0; i < group.ChildCount; i++)
                {
                    if (group.GetChildAt(i).RequestFocus())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public virtual void ClearFocus()
        {
            var root = Root;
            var focused = root.FocusedInTree;
            if (focused != null && HasFocus)
            {
                root.FocusedInTree = null;
                focused.FocusChange?.Invoke(focused, new FocusChangeEventArgs(false));
            }
        }

        private void TakeFocus()
        {
            var root = Root;
            var previous = root.FocusedInTree;
            if (previous == this)
            {
                return;
            }
            root.FocusedInTree = this;
            previous?.FocusChange?.Invoke(previous, new FocusChangeEventArgs(false));
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
        }

        public T FindViewById<T>(int id) where T : View
        {
            var view = FindViewTraversal(id);
            return view == null ? null : view as T ?? throw new InvalidCastException(
                $"Unable to convert instance of type '{view.GetType().FullName}' to type '{typeof(T).FullName}'.");
        }

        public View FindViewById(int id) => FindViewTraversal(id);

        internal virtual View FindViewTraversal(int id) => id != NoId && id == Id ? this : null;

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

        /// <summary>A drawable of the app's resources as background (0 for none; an unknown id throws, as on Android).</summary>
        public void SetBackgroundResource(int resid) => Background = resid == 0 ? null : Resources.System.GetDrawable(resid);

        public void SetMinimumHeight(int minHeight) => MinimumHeight = minHeight;

        /// <summary>The animation runs at once to its end on this phone; the view's own state is what the code sets.</summary>
        public void StartAnimation(Animation animation) => animation?.Run();

        public ViewPropertyAnimator Animate() => _animator ??= new ViewPropertyAnimator(this);

        public virtual void Draw(Canvas canvas) => Background?.Draw(canvas);

        /// <summary>Inflates a layout into <paramref name="root"/> (attached to it when given).</summary>
        public static View Inflate(Context context, int resource, ViewGroup root) => LayoutInflater.From(context).Inflate(resource, root);

        protected virtual void OnAttachedToWindow()
        {
        }

        protected virtual void OnDetachedFromWindow()
        {
        }

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            if (!Clickable)
            {
                return false;
            }
            if (Enabled && e.Action == MotionEventActions.Up)
            {
                if (FocusableInTouchMode && !IsFocused)
                {
                    TakeFocus();
                }
                else
                {
                    PerformClick();
                }
            }
            return true;
        }

        /// <summary>Delivers a touch to this view: its Touch handlers first, then OnTouchEvent.</summary>
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (_touch != null && Enabled)
            {
                var args = new TouchEventArgs(true, e);
                _touch(this, args);
                if (args.Handled)
                {
                    return true;
                }
            }
            return OnTouchEvent(e);
        }

        internal virtual void DispatchAttachedToWindow(Window window)
        {
            AttachedWindow = window;
            OnAttachedToWindow();
        }

        internal virtual void DispatchDetachedFromWindow()
        {
            OnDetachedFromWindow();
            AttachedWindow = null;
        }

        /// <summary>Views that are clickable without a handler (buttons, image buttons, check boxes).</summary>
        private protected virtual bool ClickableByDefault => false;

        /// <summary>Views that take focus on a tap (text fields).</summary>
        private protected virtual bool FocusableByDefault => false;

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus)
            {
                HasFocus = hasFocus;
            }

            public bool HasFocus { get; }
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }

            public MotionEvent Event { get; }
        }
    }

    /// <summary>Animates view properties; on this phone the view takes the end values at once.</summary>
    public class ViewPropertyAnimator : Java.Lang.Object
    {
        private readonly View _view;

        internal ViewPropertyAnimator(View view)
        {
            _view = view;
        }

        public ViewPropertyAnimator SetDuration(long duration) => this;

        public ViewPropertyAnimator TranslationX(float value)
        {
            _view.TranslationX = value;
            return this;
        }
    }

    public class ViewConfiguration : Java.Lang.Object
    {
        private static readonly ViewConfiguration _instance = new ViewConfiguration();

        public static ViewConfiguration Get(Context context) => _instance;

        /// <summary>The distance in pixels a touch can wander before it is a scroll (8dp at density 3).</summary>
        public int ScaledTouchSlop => 24;
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        private readonly float _x;
        private readonly float _y;

        internal MotionEvent(MotionEventActions action, float x, float y)
        {
            Action = action;
            _x = x;
            _y = y;
        }

        public MotionEventActions Action { get; }

        public float GetX() => _x;

        public static MotionEvent Obtain(MotionEvent other) => new MotionEvent(other.Action, other._x, other._y);
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        CenterHorizontal = 1,
        Left = 3,
        Right = 5,
        CenterVertical = 16,
        Center = 17,
        Top = 48,
        Bottom = 80,
        Start = 8388611,
        End = 8388613
    }
}
