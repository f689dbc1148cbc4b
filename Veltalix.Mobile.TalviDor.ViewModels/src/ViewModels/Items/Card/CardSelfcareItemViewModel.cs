/*
 * Adds three self-care actions to a card tile. Each action sends an OpenCardManageMessage with the
 * card's CSN and a management screen, chosen from the product type, the card status and the PIN
 * reveal flag. Every screen chosen here is in the list OpenCardManageMessage accepts, so its
 * constructor does not throw. HasPinReveal is fixed in the constructor from the product type, and
 * the third action is enabled only for PIN reveal or blocked cards. Background takes the second
 * image of the asset pair.
 */
namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Card
{
    using Veltalix.Mobile.TalviDor.Localization;
    using Veltalix.Mobile.TalviDor.Models.DTO.Card;
    using Veltalix.Mobile.TalviDor.Models.DTO.Product;
    using Veltalix.Mobile.TalviDor.Models.Enums;
    using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
    using Veltalix.Mobile.TalviDor.ViewModels.Messages;
    using GalaSoft.MvvmLight.Messaging;
    using Framework.Commands;

    public class CardSelfcareItemViewModel : CardItemViewModel
    {
        /// <summary>
        /// Each read builds a new command, and the same holds for the two commands below.
        /// </summary>
        public new SyncCommand FirstActionCommand
        {
            get
            {
                return new SyncCommand(ExecuteFirstAction);
            }
        }

        public new SyncCommand SecondActionCommand
        {
            get
            {
                return new SyncCommand(ExecuteSecondAction);
            }
        }

        public new SyncCommand ThirdActionCommand
        {
            get
            {
                return new SyncCommand(ExecuteThirdAction, CanExecuteThirdAction);
            }
        }

        public bool HasPinReveal { get; private set; }

        public CardSelfcareItemViewModel(IUniverseManager universeManager, ProductBalance card)
            : base(universeManager, card)
        {
            // Only restaurant cards get PIN reveal, and the flag is computed once, here.
            HasPinReveal = ProductType == ProductType.CardRestaurant;
        }

        public override string Background()
        {
            return _universeManager.GetCurrentAssets().GetCardBackground(_productType).GetOrElse(() => (string.Empty, string.Empty)).Item2;
        }

        private void ExecuteFirstAction()
        {
            // With PIN reveal the first action opens the PIN reveal screen; otherwise it opens
            // opposition.
            Messenger.Default.Send(new OpenCardManageMessage(HasPinReveal ? ScreenName.PinReveal : ScreenName.OppositionCause, CSN));
        }

        private void ExecuteSecondAction()
        {
            // Example: a restaurant card in Activating status opens ActivatingCard, and any other
            // restaurant card opens OppositionCause. A card without PIN reveal opens
            // DeleteCardConfirmation.
            if (ProductType == ProductType.CardRestaurant && CardStatusType == CardStatusType.Activating)
            {
                Messenger.Default.Send(new OpenCardManageMessage(ScreenName.ActivatingCard, CSN));
            }
            else
            {
                Messenger.Default.Send(new OpenCardManageMessage(HasPinReveal ? ScreenName.OppositionCause : ScreenName.DeleteCardConfirmation, CSN));
            }
        }

        private bool CanExecuteThirdAction()
        {
            // Cards without PIN reveal get the third action only when they are blocked or
            // unblocking.
            return HasPinReveal || CardBlocked;
        }

        private void ExecuteThirdAction()
        {
            // A restaurant card that is not blocked opens card management, while a blocked card or
            // any other product opens delete confirmation.
            if (ProductType == ProductType.CardRestaurant && !CardBlocked)
            {
                Messenger.Default.Send(new OpenCardManageMessage(ScreenName.CardManagement, CSN));
            }
            else
            {
                Messenger.Default.Send(new OpenCardManageMessage(ScreenName.DeleteCardConfirmation, CSN));
            }
        }
    }
}
