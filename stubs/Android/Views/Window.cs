// Stand-in for the Android platform: android.view.Window, the window of an activity or a dialog. Its decor view is the
// root of the window's view tree and holds the content view; the tree is attached while the window is on screen.
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Widget;

namespace Android.Views
{
    public class Window : Java.Lang.Object
    {
        /// <summary>android.R.id.content, the frame that holds the window's content view.</summary>
        public const int ContentId = 0x01020002;

        private readonly FrameLayout _content;

        internal Window(Context context)
        {
            Context = context;
            DecorView = new DecorView(context, this);
            _content = new FrameLayout(context) { Id = ContentId };
            ((ViewGroup)DecorView).AddView(_content, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }

        public Context Context { get; }

        /// <summary>The root of the window's views (the content frame is its child).</summary>
        public View DecorView { get; }

        public WindowManagerLayoutParams Attributes { get; } = new WindowManagerLayoutParams();

        public Color StatusBarColor { get; private set; } = Color.Black;

        internal ViewGroup ContentParent => _content;

        internal IBinder Token { get; } = new WindowToken();

        public void AddFlags(WindowManagerFlags flags) => Attributes.Flags |= flags;

        public void SetDimAmount(float amount) => Attributes.DimAmount = amount;

        public void SetStatusBarColor(Color color) => StatusBarColor = color;

        internal void SetContentView(View view)
        {
            _content.RemoveAllViews();
            view.LayoutParameters ??= new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            _content.AddView(view);
        }

        /// <summary>The window is added to the screen: its views are attached (OnAttachedToWindow).</summary>
        internal void Attach()
        {
            if (!DecorView.IsAttachedToWindow)
            {
                DecorView.DispatchAttachedToWindow(this);
            }
        }

        /// <summary>The window is removed from the screen: its views are detached (OnDetachedFromWindow).</summary>
        internal void Detach()
        {
            if (DecorView.IsAttachedToWindow)
            {
                DecorView.DispatchDetachedFromWindow();
            }
        }

        private sealed class WindowToken : Java.Lang.Object, IBinder
        {
        }
    }

    /// <summary>The root view of a window.</summary>
    internal sealed class DecorView : FrameLayout
    {
        public DecorView(Context context, Window window) : base(context)
        {
            Window = window;
        }

        public Window Window { get; }
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, MatchParent)
        {
        }

        public WindowManagerFlags Flags { get; set; }

        public float DimAmount { get; set; } = 0.6f;
    }

    [Flags]
    public enum WindowManagerFlags
    {
        DimBehind = 0x2,
        Fullscreen = 0x400,
        Secure = 0x2000,
        TranslucentStatus = 0x4000000,
        DrawsSystemBarBackgrounds = unchecked((int)0x80000000)
    }

    public enum WindowFeatures
    {
        NoTitle = 1
    }
}
