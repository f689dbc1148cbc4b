using System;

namespace Veltalix.Mobile.TalviDor.Models.CacheEntities
{
    /// <summary>
    /// Data base object cache table.
    /// </summary>
    public class WalletCardEntity
    {
        /// <summary>
        /// Gets or sets the card reference.
        /// </summary>
        /// <value>
        /// The card reference.
        /// </value>
        public string CardReference { get; set; }

        /// <summary>
        /// Gets or sets the user identifier.
        /// </summary>
        /// <value>
        /// The user identifier.
        /// </value>
        public string User { get; set; }

        /// <summary>
        /// Gets or sets the digital card identifier.
        /// </summary>
        /// <value>
        /// The digital card identifier.
        /// </value>
        public string DigitalCardId { get; set; }

        /// <summary>
        /// Gets or sets the tokenized card identifier.
        /// </summary>
        /// <value>
        /// The tokenized card identifier.
        /// </value>
        public string TokenizedCardId { get; set; }

        /// <summary>
        /// Gets or sets the digitalization card status. 
        /// </summary>
        /// <value>
        /// The digitalization card status.
        /// </value>
        public int DigitalizationCardStatus { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is payment default card.
        /// </summary>
        ///
        /// <value>
        /// <c>true</c> if this instance is payment default card; otherwise, <c>false</c>.
        /// </value>
        public bool IsPaymentDefaultCard { get; set; }

        /// <summary>
        /// Gets or sets the card status.
        /// </summary>
        /// <value>
        /// The card status.
        /// </value>
        public short CardStatus { get; set; }

        /// <summary>
        /// Gets or sets the type of the contact less.
        /// </summary>
        /// <value>
        /// The type of the contact less.
        /// </value>
        public int ContactLessType { get; set; }

        /// <summary>
        /// Gets or sets the digitalization on.
        /// </summary>
        /// <value>
        /// The digitalization on.
        /// </value>
        public DateTime DigitalizationOn { get; set; }
    }
}
