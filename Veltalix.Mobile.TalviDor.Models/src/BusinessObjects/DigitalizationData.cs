namespace Veltalix.Mobile.TalviDor.Models.BusinessObjects
{
    /// <summary>
    /// Object to encapsulate data. 
    /// </summary>
    public class DigitalizationData
    {
        /// <summary>
        /// Gets or sets the authentication data.
        /// </summary>
        /// <value>The authentication data.</value>
        public string AuthenticationData { get; set; }

        /// <summary>
        /// Gets or sets the encrypted pass data.
        /// </summary>
        /// <value>The encrypted pass data.</value>
        public string EncryptedPassData { get; set; }

        /// <summary>
        /// Gets or sets the ephemeral public key.
        /// </summary>
        /// <value>The ephemeral public key.</value>
        public string EphemeralPublicKey { get; set; }
    }
}
