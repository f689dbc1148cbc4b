/*
 * Builds a card tile from a product balance. The constructor copies the remaining amount and maps
 * the card's product code to both a BeUniverseType and a WalletProductCode. OpenDetailPageCommand
 * switches the universe manager to that BeUniverseType and then announces the product code with an
 * OpenUniverseMessage, without navigating itself. Background picks the first image of the pair
 * that the current universe assets give for the product type; CardSelfcareItemViewModel overrides
 * it to take the second. The model and universe manager are protected so that subclass can use
 * them.
 */
namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Card
{
    using System;
    using System.Drawing;
    using Veltalix.Mobile.TalviDor.Models.DTO.Card;
    using Veltalix.Mobile.TalviDor.Models.DTO.Product;
    using Veltalix.Mobile.TalviDor.Models.Enums;
    using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
    using Veltalix.Mobile.TalviDor.ViewModels.Messages;
    using GalaSoft.MvvmLight.Messaging;
    using Framework.Commands;

    public class CardItemViewModel
    {
        /// <summary>
        /// Set only by the code mapping in the constructor; it stays at its default when no code
        /// matches.
        /// </summary>
        private WalletProductCode productCode;
        protected readonly ProductType _productType;
        protected readonly ProductBalance _model;
        protected readonly IUniverseManager _universeManager;

        public long CSN { get; private set; }

        public string CardSerialNumberText { get; private set; }

        public string CardStatus { get; private set; }

        public CardStatusType CardStatusType { get; private set; }

        public decimal RemainingAmount { get; private set; }

        public string TotalBalance { get; private set; }

        public string DailyBalance { get; private set; }

        public string CompanyIcon { get; private set; }

        public string CompanyName { get; private set; }

        public string HomeCompanyName { get; private set; }

        public string HolderName { get; private set; }

        public Color MainColor { get; private set; }

        public ProductType ProductType { get; private set; }

        public UniverseType UniverseType { get; private set; }

        public BeUniverseType BeUniverseType { get; private set; }

        public string ProductReference { get; private set; }



        /// <summary>
        /// A card that is still being unblocked counts as blocked.
        /// </summary>
        public bool CardBlocked => CardStatusType == CardStatusType.Blocked || CardStatusType == CardStatusType.Unblocking;

        public SyncCommand<ScreenName> OpenDetailPageCommand
        {
            get
            {
                // A new command is built on each read of the property.
                return new SyncCommand<ScreenName>(OpenUniversePage);
            }
        }

        private void OpenUniversePage(ScreenName screenName)
        {
            // The universe is switched before the message is sent, so receivers already see the
            // new universe.
            _universeManager.BeSwitchUniverse(this.BeUniverseType);
            Messenger.Default.Send(new OpenUniverseMessage(productCode));
            // On ne navigue pas, car on a une navigation custom sur breadcrumb
        }

        public CardItemViewModel(IUniverseManager universeManager, ProductBalance card)
        {
            _universeManager = universeManager ?? throw new ArgumentNullException(nameof(universeManager));
            _model = card ?? throw new ArgumentNullException(nameof(card));

            // A null amount leaves RemainingAmount at zero.
            if (card.RemainingAmount != null)
            {
                RemainingAmount = card.RemainingAmount.Value;
            }

            // The branches test each universe's product code in turn and the first equal one wins,
            // while an unknown code leaves BeUniverseType and productCode at their defaults.
            // Example: a card whose code equals BeUniverseType.ECE.ProductCode gets
            // BeUniverseType.ECE and WalletProductCode.ECE.
            if (card.Code == BeUniverseType.TRE.ProductCode)
            {
                BeUniverseType = BeUniverseType.TRE;
                productCode = WalletProductCode.TRE;
            }
            else if (card.Code == BeUniverseType.ECE.ProductCode)
            {
                BeUniverseType = BeUniverseType.ECE;
                productCode = WalletProductCode.ECE;
            }
            else if (card.Code == BeUniverseType.SCE.ProductCode)
            {
                BeUniverseType = BeUniverseType.SCE;
                productCode = WalletProductCode.SCE;
            }
            else if (card.Code == BeUniverseType.TCE.ProductCode)
            {
                productCode = WalletProductCode.TCE;
                BeUniverseType = BeUniverseType.TCE;
            }

            else if (card.Code == BeUniverseType.TRL.ProductCode)
            {
                productCode = WalletProductCode.TRL;
                BeUniverseType = BeUniverseType.TRL;
            }
            else if (card.Code == BeUniverseType.TCL.ProductCode)
            {
                productCode = WalletProductCode.TCL;
                BeUniverseType = BeUniverseType.TCL;
            }
        }

        public virtual string Background()
        {
            // The fallback pair of empty strings makes the result empty when GetOrElse has no
            // background to give; Item1 is the image this tile uses.
            return _universeManager.GetCurrentAssets().GetCardBackground(_productType).GetOrElse(() => (string.Empty, string.Empty)).Item1;
        }

        public override string ToString()
        {
            // Example: universe X, product type Y and reference R print as "X Y-R".
            return $"{UniverseType} {ProductType}-{ProductReference}";
        }
    }
}
