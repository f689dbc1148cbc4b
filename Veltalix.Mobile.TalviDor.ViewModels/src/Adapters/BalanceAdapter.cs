/*
 * Reads the wallet manager's current product on each Load call and turns its balance into display
 * values: the product code, its string form and a BalanceModel holding the total balance, the
 * amount of the first load due to expire, and that load's expiry date.
 */
using System;

using Veltalix.Mobile.TalviDor.Models.DTO;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Services.Interfaces;

namespace Veltalix.Mobile.TalviDor.ViewModels.Adapters
{
    public class BalanceAdapter
    {
        public WalletProductCode ProductCode { get; private set; }

        public string ProductCodeAsString { get; private set; }

        public BalanceModel Info { get; private set; }

        private readonly IWalletManager walletManager;
        private WalletProduct product;

        public BalanceAdapter(IWalletManager walletManager)
        {
            this.walletManager = walletManager;
        }

        /// <summary>
        /// The properties keep their defaults until this runs. Amounts arrive in hundredths, so a
        /// RemainingAmount of 1250 becomes 12.50M. A missing amount gives zero, and a missing
        /// FirstLoadToExpire gives zero and a null expiry date.
        /// </summary>
        public WalletProduct Load()
        {
            product = walletManager.CurrentProduct;
            ProductCode = product.Code;
            ProductCodeAsString = product.Code.ToString();

            var balanceAmount = product.Balance.RemainingAmount.HasValue
                ? product.Balance.RemainingAmount.Value / 100M
                : decimal.Zero;

            var balanceToExpireAmount =
                product.Balance.FirstLoadToExpire?.RemainingAmount.HasValue == true ?
                                                        product.Balance.FirstLoadToExpire.RemainingAmount.Value / 100M :
                                                        decimal.Zero;

            DateTimeOffset? expirationDate = product.Balance.FirstLoadToExpire?.ExpirationDate;

            Info = new BalanceModel(balanceAmount, balanceToExpireAmount, expirationDate);

            return product;
        }
    }
}
