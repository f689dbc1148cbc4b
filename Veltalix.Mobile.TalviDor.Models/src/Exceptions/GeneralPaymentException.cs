/*
 * Carries a failed payment's wallet provider and message, plus a retry flag, error code, requested
 * user action and error message that callers can set after construction.
 */
using System;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Enums.Card;


namespace Veltalix.Mobile.TalviDor.Models.Exceptions
{
	[Serializable]
	public class GeneralPaymentException : Exception
	{
		public GeneralPaymentException()
		{
		}

		public GeneralPaymentException(ContactLessPayment walletProvider, string message, bool retry = false) :
			base(message)
		{
			Retry = retry;
			WalletProvider = walletProvider;
		}

		/// <summary>
		/// Keeps the inner exception; Retry stays false here.
		/// </summary>
		public GeneralPaymentException(ContactLessPayment walletProvider, string message, Exception exception) :
			base(message, exception)
		{
			WalletProvider = walletProvider;
		}

		public bool Retry { get; set; }

		public int ErrorCode { get; set; }

		/// <summary>
		/// Null until a caller assigns it, as is ErrorMessage.
		/// </summary>
		public RequestUserActions? RequestUserAction { get; set; }

		public ContactLessPayment WalletProvider { get; set; }

		public GeneralPaymentErrorMessage? ErrorMessage { get; set; }
	}
}
