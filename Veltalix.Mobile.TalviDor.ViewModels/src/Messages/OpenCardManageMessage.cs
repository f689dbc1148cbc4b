namespace Veltalix.Mobile.TalviDor.ViewModels.Messages
{
    using Veltalix.Mobile.TalviDor.Models.Enums;
    using System.Collections.Generic;

    /// <summary>
    /// OpenCardManageMessage
    /// Description : Open a card manage popup
    /// Called by : N/A
    /// Called by (Page) : HomeViewModel
    ///                    CardViewModel
    /// Business rules : N/A
    /// Dependencies : N/A
    /// </summary>
    public class OpenCardManageMessage
    {
        public OpenCardManageMessage(ScreenName cardManageScreen, long csn)
        {
            if (!_cardManageScreen.Contains(cardManageScreen))
            {
                // Rejects any screen outside the card management set, so receivers only see those
                // screens.
                throw new System.ArgumentOutOfRangeException(nameof(cardManageScreen), $"The value '{cardManageScreen.Label}' is not a card management screen.");
            }

            this.CardManageScreen = cardManageScreen;
            this.CSN = csn;
        }

        /// <summary>
        /// Allowed screens. Unknown is included, so it passes the check.
        /// </summary>
        private static readonly IList<ScreenName> _cardManageScreen = new ScreenName[] { ScreenName.DeleteCardConfirmation,
                                                                                         ScreenName.OppositionCause,
                                                                                         ScreenName.CardManagement,
                                                                                         ScreenName.PinReveal,
                                                                                         ScreenName.ActivatingCard,
                                                                                         ScreenName.Unknown };
        /// <summary>
        /// Gets the CSN of the corresponding card so that management can happen secondarily for the associated view model.
        /// </summary>
        public long CSN { get; }

        /// <summary>
        /// Gets the CSN as text.
        /// </summary>
        public string CSNText => CSN.ToString();

        /// <summary>
        /// Gets the card management screen to open.
        /// </summary>
        public ScreenName CardManageScreen { get; }
    }
}
