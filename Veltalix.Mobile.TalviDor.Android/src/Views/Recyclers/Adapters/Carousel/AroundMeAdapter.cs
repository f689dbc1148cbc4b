/*
 * Binds around-me carousel items to AroundMeViewHolder rows and turns a tap into the tapped item's
 * own ClickCommand.
 */
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Carousel;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Carousel;

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Carousel
{
    public class AroundMeAdapter : AdapterBase<AroundMeItemViewModel, AroundMeViewHolder>
    {
        protected override int Layout => Resource.Layout.cell_about;

        protected override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder InstantiateViewHolder(global::Android.Views.View itemView, bool isNoResultView = false)
        {
            return new AroundMeViewHolder(itemView, OnClick);
        }

        /// <summary>
        /// Replaces the base tap handling without calling it, so the position is ignored and only
        /// the view model's ClickCommand runs.
        /// </summary>
        protected override void HandleItemOnClick(int position, AroundMeItemViewModel aroundMeItemViewModel)
        {
            aroundMeItemViewModel.ClickCommand.Execute();
        }
    }
}
