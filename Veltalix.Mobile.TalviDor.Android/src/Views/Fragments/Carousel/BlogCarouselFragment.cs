/*
 * Blog carousel: all of its behaviour comes from CarouselFragmentBase, specialised with the blog
 * adapter, item view model and view holder types.
 */
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Carousel.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Carousel;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Carousel;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Carousel;

namespace Veltalix.Mobile.TalviDor.Android.Views.Fragments.Carousel
{
    public class BlogCarouselFragment : CarouselFragmentBase<BlogAdapter, BlogItemViewModel, BlogViewHolder>
    {
    }
}
