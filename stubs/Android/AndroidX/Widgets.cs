// Stand-in for AndroidX widgets: SwipeRefreshLayout (a pull raises Refresh and shows the spinner until the code
// clears Refreshing), CardView (keeps its card colour) and ViewCompat.
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : this(context, null)
        {
        }

        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected SwipeRefreshLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>Whether the refresh spinner shows (setting it does not raise Refresh, as on Android).</summary>
        public bool Refreshing { get; set; }

        public event EventHandler Refresh;

        /// <summary>The user pulled the list down: the spinner shows and Refresh is raised.</summary>
        internal void Pull()
        {
            if (Refreshing || !Enabled)
            {
                return;
            }
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace AndroidX.CardView.Widget
{
    public class CardView : FrameLayout
    {
        public CardView(Context context) : base(context)
        {
        }

        public CardView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CardView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public Color CardBackgroundColor { get; private set; } = Color.White;

        public bool UseCompatPadding { get; set; }

        public void SetCardBackgroundColor(int color) => CardBackgroundColor = new Color(color);
    }
}

namespace AndroidX.Core.View
{
    public static class ViewCompat
    {
        public static void SetNestedScrollingEnabled(Android.Views.View view, bool enabled) => view.NestedScrollingEnabled = enabled;
    }
}
