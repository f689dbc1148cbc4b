using Veltalix.Mobile.TalviDor.Models.Enums.Card;
using System;
using System.Collections.Generic;

namespace Veltalix.Mobile.TalviDor.Models.BusinessObjects
{
    /// <summary>
    ///  Class containing data about a User Card.
    /// </summary>
    public class UserCard
    {
        /// <summary>
        /// Chip and Signature card number.
        /// </summary>
        public string Csn { get; set; }

        /// <summary>
        /// ActivationDate
        /// </summary>
        public DateTimeOffset ActivationDate { get; set; }

        /// <summary>
        /// Expiration date
        /// </summary>
        public DateTimeOffset ExpirationDate { get; set; }

        /// <summary>
        /// Active value meaning for public purpose.
        /// </summary>
        public UserCardStatus Status { get; set; }

        /// <summary>
        /// Masked PAN. Contains at least the last 4 digits.
        /// </summary>
        public string MaskedPan { get; set; }

        /// <summary>
        /// Gets or sets the account reference.
        /// </summary>
        /// <value>The account reference.</value>
        public string AccountReference { get; set; }

        /// <summary>
        /// Gets or sets the digitalization details.
        /// </summary>
        /// <value>The digitalization details.</value>
        public List<DigitalizationDetail> DigitalizationDetails { get; set; }
    }
}
