/*
 * Shows product card view models in cell_card_home_be rows; each holder receives the base OnClick
 * callback, and a tap on a card runs that card's OpenDetailPageCommand.
 */
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Card;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Card;

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters
{
    public class HomeCardAdapterBE : AdapterBase<ProductCardViewModel, CardHomeBEViewHolder>
    {
        protected override int Layout => Resource.Layout.cell_card_home_be;

        protected override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder InstantiateViewHolder(global::Android.Views.View itemView, bool isNoResultView = false)
        {
            return new CardHomeBEViewHolder(itemView, OnClick);
        }

        /// <summary>
        /// The base tap handling is replaced rather than extended, so the position argument is
        /// ignored and only the detail command runs.
        /// </summary>
        protected override void HandleItemOnClick(int position, ProductCardViewModel viewModel)
        {
            viewModel.OpenDetailPageCommand.Execute();
        }
    }
}
