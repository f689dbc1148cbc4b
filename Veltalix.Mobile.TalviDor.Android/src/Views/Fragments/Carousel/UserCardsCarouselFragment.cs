/*
 * User cards carousel: all of its behaviour comes from CarouselFragmentBase, specialised with the
 * user cards adapter, item view model and view holder types.
 */
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Carousel.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Carousel;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Carousel;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Carousel;

namespace Veltalix.Mobile.TalviDor.Android.Views.Fragments.Carousel
{
    public class UserCardsCarouselFragment : CarouselFragmentBase<UserCardsAdapter, UserCardsItemViewModel, UserCardsViewHolder>
    {
    }
}
