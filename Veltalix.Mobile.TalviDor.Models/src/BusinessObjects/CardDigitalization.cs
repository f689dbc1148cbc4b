using Veltalix.Mobile.TalviDor.Models.Enums.Card;

namespace Veltalix.Mobile.TalviDor.Models.BusinessObjects
{
    /// <summary>
    /// Object that represent the card digitalization.
    /// </summary>
    public class CardDigitalization
    {
        /// <summary>
        /// Gets or sets the wallet.
        /// </summary>
        /// <value>The wallet.</value>
        public ContactLessPayment Wallet { get; set; }

        /// <summary>
        /// Gets or sets the nonce.
        /// </summary>
        /// <value>The nonce.</value>
        public string Nonce { get; set; }

        /// <summary>
        /// Gets or sets the nonce signature.
        /// </summary>
        /// <value>The nonce signature.</value>
        public string NonceSignature { get; set; }

        /// <summary>
        /// Gets or sets the wsp certificates.
        /// </summary>
        /// <value>The wsp certificates.</value>
        public string[] WspCertificates { get; set; }
    }
}
