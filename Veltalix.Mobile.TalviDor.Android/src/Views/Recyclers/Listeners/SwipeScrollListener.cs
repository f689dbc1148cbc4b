/*
 * Relays scroll state changes through ScrollStateChanged and halts a settling scroll when a new
 * touch starts. Each of these works only when the instance is registered with the matching
 * RecyclerView listener method.
 */
using System;
using AndroidX.RecyclerView.Widget;

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Listeners
{
    public class SwipeScrollListener : RecyclerView.OnScrollListener, RecyclerView.IOnItemTouchListener
    {
        public EventHandler<int> ScrollStateChanged;

        public bool OnInterceptTouchEvent(RecyclerView recyclerView, global::Android.Views.MotionEvent e)
        {
            // A finger down during a settling fling stops the motion at once; returning false
            // leaves the touch to normal handling.
            if (e.Action == global::Android.Views.MotionEventActions.Down)
                if (recyclerView.ScrollState == RecyclerView.ScrollStateSettling)
                    recyclerView.StopScroll();
            return false;
        }

        public void OnRequestDisallowInterceptTouchEvent(bool disallow)
        {
        }

        public void OnTouchEvent(RecyclerView recyclerView, global::Android.Views.MotionEvent e)
        {
        }

        public override void OnScrollStateChanged(RecyclerView recyclerView, int newState)
        {
            base.OnScrollStateChanged(recyclerView, newState);
            ScrollStateChanged?.Invoke(this, newState);
        }
    }
}
