/*
 * Shows transaction rows in cell_transaction_details cells for one TransactionType fixed at
 * construction. The loader is enabled, and the base adapter gets an empty-state row, chosen
 * through the isNoResultView flag.
 */
using Veltalix.Mobile.Framework.Core;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Base;

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters
{
    public class TransactionCellAdapter : AdapterBase<TransactionItemViewModel, TransactionViewHolder>
    {
        public TransactionType TransactionType { get; private set; }
        protected override bool IsLoaderActive => true;
        public bool CanExpanded { get; set; } = true;

        public TransactionCellAdapter(TransactionType transactionType) : base()
        {
            TransactionType = transactionType;
        }

        /// <summary>
        /// Rebuilt on every read from the type given to the constructor, so the empty-state row
        /// matches the list's transaction type.
        /// </summary>
        protected override Optional<NoResultsItemViewModelBase> NoResultViewModel => new NoResultsTransactionViewModel(TransactionType);

        protected override int Layout => Resource.Layout.cell_transaction_details;

        protected override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder InstantiateViewHolder(global::Android.Views.View itemView, bool isNoResultView = false)
        {
            if (!isNoResultView)
            {
                return new TransactionViewHolder(itemView, OnClick);
            }

            // The no-results holder gets no OnClick, so taps on the empty-state row are not wired
            // here.
            return new NoResultsViewHolder(itemView);
        }
    }
}
