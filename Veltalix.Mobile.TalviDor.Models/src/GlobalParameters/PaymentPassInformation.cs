/*
 * An immutable pair of a digitalization detail and a payment pass activation state, set once in
 * the constructor; neither argument is checked for null.
 */
using Veltalix.Mobile.TalviDor.Models.BusinessObjects;
using Veltalix.Mobile.TalviDor.Models.Enums;

namespace Veltalix.Mobile.TalviDor.Models.GlobalParameters
{
	public class PaymentPassInformation
	{
		public PaymentPassInformation(DigitalizationDetail digitalizationDetail,
			PaymentPassActivationState paymentPassActivationState)
		{
			DigitalizationDetail = digitalizationDetail;
			PaymentPassActivationState = paymentPassActivationState;
		}

		public DigitalizationDetail DigitalizationDetail { get; }

		public PaymentPassActivationState PaymentPassActivationState { get; }
	}
}
