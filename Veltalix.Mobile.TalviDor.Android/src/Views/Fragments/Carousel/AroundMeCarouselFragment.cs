/*
 * Plugs the nearby-merchants item view model, adapter and view holder types into the shared
 * carousel base, and swaps its layout for a sideways-scrolling grid.
 */
using AndroidX.RecyclerView.Widget;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Carousel.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Carousel;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Carousel;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Carousel;
using Veltalix.Mobile.TalviDor.Models.Constants;

namespace Veltalix.Mobile.TalviDor.Android.Views.Fragments.Carousel
{
    /// <summary>
    /// Nearby-merchants carousel laid out as a grid.
    /// </summary>
    public class AroundMeCarouselFragment : CarouselFragmentBase<AroundMeAdapter, AroundMeItemViewModel, AroundMeViewHolder>
    {
        /// <summary>
        /// Three rows, because the grid scrolls sideways.
        /// </summary>
        protected override int SpanCount => GeneralConstants.AroundMeSpanCount;

        /// <summary>
        /// GridLayoutManager derives from LinearLayoutManager, so it fits this property type; the
        /// expression body builds a fresh manager on every read.
        /// </summary>
        protected override LinearLayoutManager CurrentLayoutManager =>
            new GridLayoutManager(Context, SpanCount) { Orientation = LinearLayoutManager.Horizontal };
    }
}
