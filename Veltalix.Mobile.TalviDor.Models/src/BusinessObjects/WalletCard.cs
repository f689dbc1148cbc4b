using Veltalix.Mobile.TalviDor.Models.Enums.Card;

namespace Veltalix.Mobile.TalviDor.Models.BusinessObjects
{
    /// <summary>
    /// Object that contains the card digitalization status.
    /// </summary>
    public class WalletCard
    {
        /// <summary>
        /// Gets or sets the user identifier.
        /// </summary>
        /// <value>The user identifier.</value>
        public string User { get; set; }

        /// <summary>
        /// Gets or sets the card reference.
        /// </summary>
        /// <value>The card reference.</value>
        public string CardReference { get; set; }

        /// <summary>
        /// Gets or sets the digital card identifier.
        /// </summary>
        /// <value>The digital card identifier.</value>
        public string DigitalCardId { get; set; }

        /// <summary>
        /// Gets or sets the tokenized card identifier.
        /// </summary>
        /// <value>The tokenized card identifier.</value>
        public string TokenizedCardId { get; set; }

        /// <summary>
        /// Gets or sets the digitalization card status.
        /// </summary>
        /// <value>The digitalization card status.</value>
        public CardDigitalizationStatus DigitalizationCardStatus { set; get; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is payment default card.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is payment default card; otherwise, <c>false</c>.
        /// </value>
        public bool IsPaymentDefaultCard { get; set; }
    }
}
