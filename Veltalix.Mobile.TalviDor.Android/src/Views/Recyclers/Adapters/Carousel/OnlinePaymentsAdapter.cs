/*
 * Renders online payment carousel items in cell_online_payments rows and routes each tap straight
 * to the tapped item's ClickCommand. The base adapter handles creation and binding; this class
 * supplies the layout, the holder and the click behaviour.
 */
using AndroidX.RecyclerView.Widget;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Carousel;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Carousel;

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Carousel
{
    public class OnlinePaymentsAdapter : AdapterBase<OnlinePaymentsItemViewModel, OnlinePaymentsViewHolder>
    {
        protected override int Layout => Resource.Layout.cell_online_payments;

        protected override RecyclerView.ViewHolder InstantiateViewHolder(global::Android.Views.View itemView, bool isNoResultView = false)
        {
            return new OnlinePaymentsViewHolder(itemView, OnClick);
        }

        /// <summary>
        /// The base implementation is not called here, so a tap does nothing beyond executing this
        /// command.
        /// </summary>
        protected override void HandleItemOnClick(int position, OnlinePaymentsItemViewModel onlinePaymentsItemViewModel)
        {
            onlinePaymentsItemViewModel.ClickCommand.Execute();
        }
    }
}
