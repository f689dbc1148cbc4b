/*
 * Shows blog carousel items in cell_blog rows; each holder gets the base OnClick callback, and a
 * tapped item is handled by running that item's ClickCommand.
 */
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Carousel;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Carousel;

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Carousel
{
    public class BlogAdapter : AdapterBase<BlogItemViewModel, BlogViewHolder>
    {
        protected override int Layout => Resource.Layout.cell_blog;

        protected override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder InstantiateViewHolder(global::Android.Views.View itemView, bool isNoResultView = false)
        {
            return new BlogViewHolder(itemView, OnClick);
        }

        /// <summary>
        /// Overrides the base tap handling without calling it, so the position goes unused and the
        /// blog item's ClickCommand is the only action taken.
        /// </summary>
        protected override void HandleItemOnClick(int position, BlogItemViewModel blogItemViewModel)
        {
            blogItemViewModel.ClickCommand.Execute();
        }
    }
}
