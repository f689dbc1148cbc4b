using Veltalix.Mobile.TalviDor.Models.Enums.Card;

namespace Veltalix.Mobile.TalviDor.Models.BusinessObjects
{
    /// <summary>
    /// Information corresponding to a digital card
    /// </summary>
    /// 
    public class DigitalizationDetail
    {
        /// <summary>
        /// Gets or sets the name of the device.
        /// </summary>
        /// <value>The name of the device.</value>
        public string DeviceName { get; set; }

        /// <summary>
        /// This is a plain string rather than an enum, so any token type text can be carried.
        /// </summary>
        public string TokenType { get; set; }

        /// <summary>
        /// Gets or sets the wallet service provider.
        /// </summary>
        /// <value>The wallet service provider.</value>
        public ContactLessPayment WalletServiceProvider { get; set; }

        /// <summary>
        /// Gets or sets the d pan identifier.
        /// </summary>
        /// <value>The d pan identifier.</value>
        public string DPanId { get; set; }

        /// <summary>
        /// Gets or sets the f pan identifier.
        /// </summary>
        /// <value>The f pan identifier.</value>
        public string FPanId { get; set; }
    }
}
