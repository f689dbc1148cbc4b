/*
 * Shows card transaction rows in cell_transaction cells, with the loader enabled and a no-results
 * row supplied to the base adapter. InstantiateViewHolder picks the holder type from the
 * isNoResultView flag the base passes in.
 */
using Veltalix.Mobile.Framework.Core;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Card;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Base;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Card;

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters
{
    public class CardTransactionsAdapter : AdapterBase<CardTransactionItemViewModel, CardTransactionViewHolder>
    {
        public TransactionType TransactionType { get; private set; }
        protected override bool IsLoaderActive => true;

        public CardTransactionsAdapter() : base()
        {
        }

        /// <summary>
        /// Expression-bodied, so each read builds a new no-results view model from the current
        /// TransactionType.
        /// </summary>
        protected override Optional<NoResultsItemViewModelBase> NoResultViewModel => new NoResultsTransactionViewModel(TransactionType);

        protected override int Layout => Resource.Layout.cell_transaction;

        protected override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder InstantiateViewHolder(global::Android.Views.View itemView, bool isNoResultView = false)
        {
            if (!isNoResultView)
            {
                // Regular rows receive the base OnClick callback; the no-results holder below gets
                // none, so its taps are not wired here.
                return new CardTransactionViewHolder(itemView, false, OnClick);
            }

            return new NoResultsViewHolder(itemView);
        }
    }
}
