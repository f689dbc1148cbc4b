/*
 * Relays RecyclerView scroll callbacks as .NET events: Scrolled fires on every scroll movement,
 * and ScrollStateChanged carries the new scroll state value. Each event is raised after the base
 * callback has run.
 */
using System;
using AndroidX.RecyclerView.Widget;

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Listeners
{
    public class RecyclerScrollListener : RecyclerView.OnScrollListener
    {
        public event EventHandler Scrolled;
        public event EventHandler<int> ScrollStateChanged;

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            base.OnScrolled(recyclerView, dx, dy);

            RaiseScrolledEvent();
        }

        public override void OnScrollStateChanged(RecyclerView recyclerView, int newState)
        {
            base.OnScrollStateChanged(recyclerView, newState);

            RaiseScrollSateChangedEvent(newState);
        }

        private void RaiseScrolledEvent()
        {
            // The dx and dy deltas are not forwarded, so handlers receive only EventArgs.Empty.
            Scrolled?.Invoke(this, EventArgs.Empty);
        }

        private void RaiseScrollSateChangedEvent(int state)
        {
            ScrollStateChanged?.Invoke(this, state);
        }
    }
}
