using Veltalix.Mobile.TalviDor.Models.Enums;

namespace Veltalix.Mobile.TalviDor.Models.BusinessObjects
{
    /// <summary>
    /// Class containing data about a PaymentButtonType 
    /// </summary>
    public class PaymentCardVisual
    {
        /// <summary>
        ///  Gets or sets the type of the payment button.
        /// </summary>
        public PaymentButtonType PaymentButton { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="PaymentCardVisual"/> has provider logo.
        /// </summary>
        /// <value><c>true</c> if provider logo; otherwise, <c>false</c>.</value>
        public bool ProviderLogo { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="PaymentCardVisual"/> is splashscreen.
        /// </summary>
        /// <value><c>true</c> if splashscreen; otherwise, <c>false</c>.</value>
        public bool Splashscreen { get; set; }
    }
}
