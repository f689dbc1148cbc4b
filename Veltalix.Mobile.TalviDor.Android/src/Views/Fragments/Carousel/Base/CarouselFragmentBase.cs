/*
 * Shows a list of item view models as a horizontal, snapping RecyclerView carousel with left and
 * right arrows, a page indicator, a loading bar and a no-data image. OnCreateView creates the
 * adapter, the layout manager, the scroll listener and the snap helper. It then starts in the
 * loading state and raises OnViewCreated. Callers then drive the carousel through ChangeState. A
 * page index times SpanCount gives the adapter position to scroll to. The scroll listener reports
 * the current page back through OnCurrentIndexSet, which updates the arrows and the indicator.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.Models.Constants;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ItemDecorations;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Listeners;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Base.Base;

namespace Veltalix.Mobile.TalviDor.Android.Views.Fragments.Carousel.Base
{
    /// <summary>
    /// The new() constraint on TAdapter lets OnCreateView create the adapter itself.
    /// </summary>
    public class CarouselFragmentBase<TAdapter, TItemViewModel, TViewHolder> : FragmentBase
        where TAdapter : AdapterBase<TItemViewModel, TViewHolder>, new()
        where TItemViewModel : class
        where TViewHolder : ItemViewModelViewHolderBase<TItemViewModel>
    {
        private TAdapter _adapter;

        private RecyclerView _recyclerView;
        private LinearLayout _containerLinearLayout;
        private ProgressBar _activityIndicator;

        private LinearLayout _customPageControlContainerLinearLayout;
        private CustomPageControlItemDecoration _customPageControlItemDecoration;

        private ImageButton _leftImageButton;
        private ImageButton _rightImageButton;

        private ImageView _noDataImageView;

        public CarouselRecyclerScrollListener CarouselRecyclerScrollListener { get; private set; }

        /// <summary>
        /// Raised at the end of OnCreateView, after every view field is assigned. Calling
        /// ChangeState before that would dereference null fields.
        /// </summary>
        public event EventHandler OnViewCreated;

        #region LayoutManager Variables
        /// <summary>
        /// Items per page. It is used for the scroll listener, the single-page check and the
        /// mapping from page index to position.
        /// </summary>
        protected virtual int SpanCount
            => GeneralConstants.SingleSpanCount;

        /// <summary>
        /// Each read builds a new LinearLayoutManager; it is read once, when the RecyclerView is
        /// set up.
        /// </summary>
        protected virtual LinearLayoutManager CurrentLayoutManager
            => new LinearLayoutManager(Context, LinearLayoutManager.Horizontal, false);
        #endregion

        /// <summary>
        /// The progress bar is visible only while loading. itemViewModels is not read while
        /// loading, but otherwise it must be non-null because its Count is checked.
        /// </summary>
        public void ChangeState(bool isLoading, List<TItemViewModel> itemViewModels)
        {
            SetInvisibility(_activityIndicator, !isLoading);

            if (isLoading)
            {
                ProcessIfLoading();
                return;
            }

            if (itemViewModels.Count == 0)
            {
                ProcessIfEmpty();
                return;
            }

            ProcessIfNotEmpty(itemViewModels);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View rootView = inflater.Inflate(Resource.Layout.Fragment_Carousel, container, false);

            _adapter = new TAdapter();

            _recyclerView = rootView.FindViewById<RecyclerView>(Resource.Id.carousel_recyclerView);

            _recyclerView.SetLayoutManager(CurrentLayoutManager);
            _recyclerView.SetAdapter(_adapter);

            // The listener tracks the current page and provides ActualPageCount, which the arrows,
            // indicator and bounds checks rely on.
            CarouselRecyclerScrollListener = new CarouselRecyclerScrollListener(SpanCount, _recyclerView);

            _containerLinearLayout = rootView.FindViewById<LinearLayout>(Resource.Id.carousel_containerLinearLayout);

            _activityIndicator = rootView.FindViewById<ProgressBar>(Resource.Id.base_carousel_loadingProgressBar);

            _customPageControlContainerLinearLayout = rootView.FindViewById<LinearLayout>(Resource.Id.carousel_customPageControlContainerLinearLayout);
            _customPageControlItemDecoration = new CustomPageControlItemDecoration(Context, _customPageControlContainerLinearLayout);

            _leftImageButton = rootView.FindViewById<ImageButton>(Resource.Id.base_carousel_leftImageButton);
            _rightImageButton = rootView.FindViewById<ImageButton>(Resource.Id.base_carousel_rightImageButton);

            _noDataImageView = rootView.FindViewById<ImageView>(Resource.Id.carousel_noDataImageView);

            _recyclerView.AddOnScrollListener(CarouselRecyclerScrollListener);

            // PagerSnapHelper makes a scroll settle on a single item instead of stopping between
            // items.
            PagerSnapHelper pagerSnapHelper = new PagerSnapHelper();
            pagerSnapHelper.AttachToRecyclerView(_recyclerView);

            Subscribe();

            // Starts in the loading layout, with both content and the no-data image hidden, until
            // the first ChangeState call.
            ProcessIfLoading();

            OnViewCreated?.Invoke(this, EventArgs.Empty);

            return rootView;
        }

        private void Subscribe()
        {
            _leftImageButton.Click += LeftButtonOnClick;
            _rightImageButton.Click += RightButtonOnClick;
            CarouselRecyclerScrollListener.OnCurrentIndexSet += OnCurrentIndexSet;
        }

        /// <summary>
        /// true gives invisibleState (by default Invisible, which keeps the layout space) and false
        /// gives Visible.
        /// </summary>
        private void SetInvisibility(View view, bool isInvisible, ViewStates invisibleState = ViewStates.Invisible)
        {
            view.Visibility = isInvisible
                ? invisibleState
                : ViewStates.Visible;
        }

        #region ChangeState

        private void ProcessIfLoading()
        {
            SetInvisibility(_containerLinearLayout, true);
            SetInvisibility(_noDataImageView, true);
        }

        private void ProcessIfEmpty()
        {
            SetInvisibility(_containerLinearLayout, true);
            SetInvisibility(_noDataImageView, false);
        }

        private void ProcessIfNotEmpty(List<TItemViewModel> itemViewModels)
        {
            _adapter.UpdateItems(itemViewModels, true);

            SetInvisibility(_containerLinearLayout, false);
            SetInvisibility(_noDataImageView, true);

            // The check includes equality: with SpanCount 1, one item hides the right arrow and
            // the indicator, while three items show them.
            bool hasFewerItemsThanSpanCount = itemViewModels.Count <= SpanCount;

            // The left arrow is always hidden here because the carousel resets to page 0.
            SetInvisibility(_leftImageButton, true);
            SetInvisibility(_rightImageButton, hasFewerItemsThanSpanCount);

            SetInvisibility(_customPageControlContainerLinearLayout, hasFewerItemsThanSpanCount);

            int index = 0;

            _customPageControlItemDecoration.SetPagerCurrentIndex(index, CarouselRecyclerScrollListener.ActualPageCount);
            // Jumps to page 0 without animation after the items are replaced.
            ScrollToTargetIndex(index, false);
        }

        #endregion

        #region User Interactions

        /// <summary>
        /// Each arrow moves one page from the listener's current index. Moves past either end are
        /// ignored by ScrollToTargetIndex.
        /// </summary>
        private void LeftButtonOnClick(object sender, EventArgs e)
        {
            ScrollToTargetIndex(CarouselRecyclerScrollListener.CurrentIndex - 1);
        }

        private void RightButtonOnClick(object sender, EventArgs e)
        {
            ScrollToTargetIndex(CarouselRecyclerScrollListener.CurrentIndex + 1);
        }

        #endregion

        /// <summary>
        /// Indices outside 0 to ActualPageCount minus 1 are ignored. Otherwise the page maps to its
        /// first item: with SpanCount 2, page 3 scrolls to position 6.
        /// </summary>
        private void ScrollToTargetIndex(int index, bool animated = true)
        {
            if (index < 0 || index >= CarouselRecyclerScrollListener.ActualPageCount)
            {
                return;
            }

            int targetIndex = index * SpanCount;

            if (animated)
            {
                _recyclerView.SmoothScrollToPosition(targetIndex); 
            }
            else
            {
                _recyclerView.ScrollToPosition(targetIndex);
            }
        }

        private void OnCurrentIndexSet(object sender, int index)
        {
            // The left arrow hides on the first page and the right arrow on the last. With
            // ActualPageCount 4, index 3 hides the right arrow.
            SetInvisibility(_leftImageButton, index == 0);
            SetInvisibility(_rightImageButton, index == CarouselRecyclerScrollListener.ActualPageCount - 1);

            _customPageControlItemDecoration.SetPagerCurrentIndex(index, CarouselRecyclerScrollListener.ActualPageCount);
        }
    }
}
