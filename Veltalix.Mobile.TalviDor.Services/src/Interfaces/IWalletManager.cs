/*
 * Declares the wallet state holder: products keyed by product code, a balance state, supported
 * product references and a current product, alongside asynchronous initialisation and synchronous
 * select and release calls.
 */
namespace Veltalix.Mobile.TalviDor.Services.Interfaces
{
    using Veltalix.Mobile.TalviDor.Models.DTO;
    using Veltalix.Mobile.TalviDor.Models.Enums;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IWalletManager
    {
        bool UserHasACardToActivate { get; }

        WalletProduct CurrentProduct { get; }

        /// <summary>
        /// Being a dictionary, it maps each product code to at most one product.
        /// </summary>
        Dictionary<WalletProductCode, WalletProduct> Products { get; }

        BalanceState ProductsBalanceState { get; }

        List<string> SupportedProductRefs { get; }

        /// <summary>
        /// Whether the product is one of the wallet's products.
        /// </summary>
        bool IsProductSupported(WalletProductCode productCode);

        Task Initialize();

        void SelectProduct(WalletProductCode productCode);

        void ReleaseProduct();
    }
}
