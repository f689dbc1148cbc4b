/*
 * Sets per-item offsets in a RecyclerView from four fixed margins. Along the chosen direction the
 * first and last items get special treatment: they receive the base margin plus MarginOnFirst or
 * MarginOnLast when set, or no margin on that outer edge when not. The cross-direction margins
 * apply to every item unchanged.
 */
using System;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Veltalix.Mobile.TalviDor.Android.Enums;
using Veltalix.Mobile.Framework.Core;

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ItemDecorations
{
    public class MarginItemDecoration : RecyclerView.ItemDecoration
    {
        private readonly MarginDirection _direction;

        private readonly int _top;
        private readonly int _bottom;

        private readonly int _left;

        private readonly int _right;

        /// <summary>
        /// If set, margin in pixels applied on first item :
        /// -> Horizontal if MarginDirection property is Horizontal (in dp)
        /// -> Vertical if MarginDirection property is Vertical (in dp)
        /// </summary>
        public Optional<int> MarginOnFirst { get; set; }

        /// <summary>
        /// If set, margin in pixels applied on last item :
        /// -> Horizontal if MarginDirection property is Horizontal (in dp)
        /// -> Vertical if MarginDirection property is Vertical (in dp)
        /// </summary>
        public Optional<int> MarginOnLast { get; set; }

        /// <summary>
        /// Constructor Xamarin.Android uses to wrap an existing Java peer; it leaves every margin
        /// at zero.
        /// </summary>
        public MarginItemDecoration(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public MarginItemDecoration(
            int top = 0,
            int left = 0,
            int bottom = 0,
            int right = 0,
            MarginDirection direction = MarginDirection.Vertical)
        {
            _top = top;
            _left = left;
            _bottom = bottom;
            _right = right;

            _direction = direction;
        }

        /// <summary>
        /// Factory that gives the same margin on all four sides.
        /// </summary>
        public static MarginItemDecoration Of(int margin, MarginDirection direction = MarginDirection.Vertical)
        {
            return new MarginItemDecoration(margin, margin, margin, margin, direction);
        }

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            // First and last are judged by layout position against the adapter's full item count,
            // so a one-item list is both first and last.
            int dataSize = parent.GetAdapter().ItemCount;
            bool isFirstItem = parent.GetChildLayoutPosition(view) == 0;
            bool isLastItem = parent.GetChildLayoutPosition(view) == dataSize - 1;

            outRect.Left = _left;
            outRect.Right = _right;

            if (_direction == MarginDirection.Horizontal)
            {
                // Example: with _right 8, the last item gets 24 when MarginOnLast is 16 and 0 when
                // it is unset; every other item gets 8.
                outRect.Right = isLastItem && MarginOnLast.HasValue ? _right + MarginOnLast.Value : isLastItem ? 0 : _right;
                outRect.Left = isFirstItem && MarginOnFirst.HasValue ? _left + MarginOnFirst.Value : isFirstItem ? 0 : _left;

                outRect.Bottom = _bottom;
                outRect.Top = _top;
            }
            else
            {
                // Same rule vertically: with _top 8, the first item's top offset is 8 plus
                // MarginOnFirst if set, otherwise 0.
                outRect.Bottom = isLastItem && MarginOnLast.HasValue ? _bottom + MarginOnLast.Value : isLastItem ? 0 : _bottom;
                outRect.Top = isFirstItem && MarginOnFirst.HasValue ? _top + MarginOnFirst.Value : isFirstItem ? 0 : _top;

                outRect.Right = _right;
                outRect.Left = _left;
            }
        }
    }
}
