/*
 * Turns one wallet product into the display data of a product tile: logo, card and ref images, a
 * balance code and a formatted balance, all read once in the constructor. Tapping the tile runs
 * OpenDetailPageCommand, which broadcasts the product's code over the MVVM Light default
 * messenger; the tile itself does no navigation.
 */
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.TalviDor.Models.DTO;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.ViewModels.Messages;
using GalaSoft.MvvmLight.Messaging;
using System.Globalization;
using System.Threading.Tasks;
using Veltalix.Mobile.TalviDor.Services.Interfaces;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Card
{
    public class ProductCardViewModel
    {
        #region - Fields -

        /// <summary>
        /// Kept for Open; it comes from product.Code, while the public ProductCode comes from the
        /// balance's code.
        /// </summary>
        private WalletProductCode productCode;

        #endregion

        #region - Properties -

        public string ProductCard { get; private set; }
        public string ProductLogo { get; private set; }
        public string ProductCode { get; private set; }
        public string ProductRef { get; private set; }

        public string RemainingAmount { get; private set; }

        public ReverseCommand OpenDetailPageCommand { get; private set; }

        /// <summary>
        /// Whether the wallet supports the product; set by the page that lists it.
        /// </summary>
        public bool IsSupported { get; set; }

        #endregion

        #region - Constructors -

        public ProductCardViewModel(WalletProduct product)
        {
            const int cent = 100;

            productCode = product.Code;
            ProductLogo = product.Assets.Logo;
            ProductCard = product.Assets.Card;
            ProductCode = product.Balance.Code;
            ProductRef = product.Assets.Ref;

            // The balance is in cents, so it is divided by 100 before being formatted as currency
            // with two decimals in the current culture: 2500 becomes 25. With no balance the
            // result stays null and the property is null, not a zero amount.
            decimal? remainingAmount = product?.Balance?.RemainingAmount / cent;
            RemainingAmount = remainingAmount.HasValue ? remainingAmount.Value.ToString("C2", CultureInfo.CurrentCulture) : null;

            OpenDetailPageCommand = new ReverseCommand(Open);
        }

        /// <summary>
        /// The tile of one of the wallet's products.
        /// </summary>
        public static Task<ProductCardViewModel> FromProductTypeCode(WalletProductCode productCode, IWalletManager walletManager)
            => Task.FromResult(new ProductCardViewModel(walletManager.Products[productCode]));
        #endregion

        #region - Private methods -

        private void Open()
        {
            Messenger.Default.Send(new OpenUniverseMessage(productCode));
        }
        #endregion
    }
}
