using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Base;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items
{
    /// <summary>
    /// The row a transaction list shows when it has no transaction of the type asked for.
    /// </summary>
    public class NoResultsTransactionViewModel : NoResultsItemViewModelBase
    {
        public NoResultsTransactionViewModel(TransactionType transactionType)
        {
            TransactionType = transactionType;
        }

        public TransactionType TransactionType { get; }

        public override string Title => Strings.TRA_No_Transaction;

        public override string BundleImage => string.Empty;
    }
}
