/*
 * Displays user card carousel items in cell_card_home_user_be rows. The holder is created without
 * the base OnClick callback and no tap handling is overridden, so this adapter wires no item taps
 * itself.
 */
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Carousel;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Card;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Carousel;

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Carousel
{
    public class UserCardsAdapter : AdapterBase<UserCardsItemViewModel, UserCardsViewHolder>
    {
        protected override int Layout => Resource.Layout.cell_card_home_user_be;

        protected override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder InstantiateViewHolder(global::Android.Views.View itemView, bool isNoResultView = false)
        {
            return new UserCardsViewHolder(itemView);
        }
    }
}
