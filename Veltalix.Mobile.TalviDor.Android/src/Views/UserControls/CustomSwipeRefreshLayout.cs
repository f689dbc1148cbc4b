/*
 * A pull-to-refresh container that stops claiming a gesture once the finger has moved sideways
 * beyond the system touch slop. Horizontally scrolling children keep their swipes, while vertical
 * pulls still reach the refresh handling.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.SwipeRefreshLayout.Widget;
using System;

namespace Veltalix.Mobile.TalviDor.Android.Views.UserControls
{
    public class CustomSwipeRefreshLayout : SwipeRefreshLayout
    {
        /// <summary>
        /// This is the distance in pixels the finger may drift before a move counts as a horizontal
        /// swipe.
        /// </summary>
        private readonly int _touchSlop;
        private float _prevX;
        private bool _declined;

        public CustomSwipeRefreshLayout(Context context) : base(context)
        {
            _touchSlop = ViewConfiguration.Get(context).ScaledTouchSlop;
        }

        public CustomSwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _touchSlop = ViewConfiguration.Get(context).ScaledTouchSlop;
        }

        public CustomSwipeRefreshLayout(IntPtr intPtr, JniHandleOwnership jniHandleOwnership) 
            : base(intPtr, jniHandleOwnership)
        {
        }

        public void OnRefresh()
        {
            
        }

        
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            switch (ev.Action)
            {
                case MotionEventActions.Down:
                    // Each Down starts a new gesture, so its X is recorded and the refusal left
                    // over from the previous gesture is cleared.
                    _prevX = MotionEvent.Obtain(ev).GetX();
                    _declined = false;
                    break;
                case MotionEventActions.Move:
                    var eventX = ev.GetX();
                    var xDiff = Math.Abs(eventX - _prevX);

                    // Once set, _declined refuses interception for the rest of the gesture. With a
                    // slop of 16, moving from x=100 to x=120 gives an xDiff of 20 and stops
                    // interception.
                    if (_declined || xDiff > _touchSlop)
                    {
                        _declined = true;
                        return false;
                    }
                    break;
            }

            return base.OnInterceptTouchEvent(ev);
        }
    }
}
