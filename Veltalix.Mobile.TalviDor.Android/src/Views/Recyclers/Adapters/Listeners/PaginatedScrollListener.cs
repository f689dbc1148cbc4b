/*
 * Raises LoadMoreRequested when the last visible row of a LinearLayoutManager list comes within
 * VISIBLE_THRESHOLD rows of the end. Loading suppresses repeat requests until the item count
 * grows, and scroll state changes are relayed through ScrollStateChanged.
 */
using System;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Base;

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Listeners
{
    public class PaginatedScrollListener : RecyclerView.OnScrollListener
    {
        protected const int VISIBLE_THRESHOLD = 5;

        public bool Loading { get; set; }

        public EventHandler LoadMoreRequested;
        public EventHandler<int> ScrollStateChanged;
        
        private int _lastVisibleItem;
        private int _totalItemCount;
        private int _previousTotal;

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            base.OnScrolled(recyclerView, dx, dy);

            if (recyclerView.GetLayoutManager() is not LinearLayoutManager layoutManager) return;

            _totalItemCount = layoutManager.ItemCount;
            // Not enough items to refresh.
            if (_totalItemCount < VISIBLE_THRESHOLD) return;

            _lastVisibleItem = layoutManager.FindLastVisibleItemPosition();

            // A pending load counts as done once the count exceeds the stored baseline: with
            // _previousTotal 20 and 40 items now, Loading clears and 40 becomes the baseline.
            if (Loading && _totalItemCount > _previousTotal)
            {
                Loading = false;
                _previousTotal = _totalItemCount;
            }

            // Example: 20 items with last visible position 15 gives 20 <= 20, so one request fires
            // and Loading blocks further ones.
            if (!Loading && _totalItemCount <= _lastVisibleItem + VISIBLE_THRESHOLD)
            {
                LoadMoreRequested?.Invoke(this, System.EventArgs.Empty);
                Loading = true;
            }
        }

        public override void OnScrollStateChanged(RecyclerView recyclerView, int newState)
        {
            base.OnScrollStateChanged(recyclerView, newState);

            ScrollStateChanged?.Invoke(this, newState);
        }
    }
}
