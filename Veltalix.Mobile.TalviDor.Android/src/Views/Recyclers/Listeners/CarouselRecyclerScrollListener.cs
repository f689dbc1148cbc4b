/*
 * Tracks which carousel page is showing. On each scroll the last visible item position is divided
 * by the span count to get a page index. The CurrentIndex setter raises OnCurrentIndexSet only
 * when that index changes and lies within ActualPageCount.
 */
using System;
using AndroidX.RecyclerView.Widget;

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Listeners
{
    public class CarouselRecyclerScrollListener : RecyclerView.OnScrollListener
    {
        private readonly int _spanCount;

        private readonly LinearLayoutManager _linearLayoutManager;
        private readonly RecyclerView.Adapter _adapter;

        private int _currentIndex = -1;

        /// <summary>
        /// The layout manager and adapter are read once here, so the recycler view needs both set
        /// before construction; the cast throws if the layout manager is not a LinearLayoutManager.
        /// </summary>
        public CarouselRecyclerScrollListener(int spanCount, RecyclerView recyclerView)
        {
            _spanCount = spanCount;
            _linearLayoutManager = (LinearLayoutManager)recyclerView.GetLayoutManager();
            _adapter = recyclerView.GetAdapter();
        }

        public event EventHandler<int> OnCurrentIndexSet;

        public int CurrentIndex
        {
            get => _currentIndex;
            private set
            {
                if (_currentIndex == value || value < 0 || value >= ActualPageCount)
                {
                    return;
                }

                _currentIndex = value;
                OnCurrentIndexSet?.Invoke(this, value);
            }
        }

        public int ActualPageCount
        {
            get
            {
                int actualItemCount = _adapter.ItemCount;

                int actualPageCount = actualItemCount;

                if (_spanCount > 1)
                {
                    // Ceiling division: 7 items with span 3 give 2 full pages plus 1 for the
                    // remainder, so 3; 1 to 3 items give 1, and 0 items give 0.
                    if (actualItemCount > _spanCount) // Full pages
                    {
                        actualPageCount = actualItemCount / _spanCount;

                        var remainder = actualItemCount % _spanCount;

                        // Incomplete page
                        if (remainder > 0) actualPageCount++;
                    }
                    else if (actualItemCount > 0) // Partially visible page
                    {
                        actualPageCount = 1;
                    }
                }

                return actualPageCount;
            }
        }

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            // Example: last visible position 7 with span 3 gives page 2.
            CurrentIndex = _linearLayoutManager.FindLastVisibleItemPosition() / _spanCount;

            base.OnScrolled(recyclerView, dx, dy);
        }
    }
}
