/*
 * Two wrappers for wallet display. WalletCard reads four fields from a UserCard. WalletProduct
 * pairs a product balance with its universe assets and derives a product code from the balance.
 */
using System;
using Veltalix.Mobile.TalviDor.Models.BusinessObjects;
using Veltalix.Mobile.TalviDor.Models.DTO.Product;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Enums.Card;
using Veltalix.Mobile.TalviDor.Models.Helpers;
using Veltalix.Mobile.TalviDor.Models.Universe.Base;

namespace Veltalix.Mobile.TalviDor.Models.DTO
{
    public class WalletCard
    {
        /// <summary>
        /// Reads userCard once, at construction; the setters are private, so the values cannot
        /// change afterwards.
        /// </summary>
        public WalletCard(UserCard userCard)
        {
            Csn = userCard.Csn;
            ActivationDate = userCard.ActivationDate;
            ExpirationDate = userCard.ExpirationDate;
            Status = userCard.Status;
        }
        public string Csn { get; private set; }
        public DateTimeOffset ActivationDate { get; private set; }
        public DateTimeOffset ExpirationDate { get; private set; }
        public UserCardStatus Status { get; private set; }
    }

    public class WalletProduct
    {
        public ProductBalance Balance { get; private set; }
        public UniverseAssets Assets { get; private set; }
        public WalletProductCode Code { get; private set; }

        public WalletProduct(ProductBalance productBalance, UniverseAssets assets)
        { 
            // Code is derived by ProductHelper.ToEnum from the balance's own Code, so it always
            // matches the balance passed in here.
            Code = ProductHelper.ToEnum(productBalance.Code);
            Balance = productBalance;
            Assets = assets;
        }
    }
}
