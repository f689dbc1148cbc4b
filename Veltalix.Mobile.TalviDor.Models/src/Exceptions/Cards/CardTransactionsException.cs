/*
 * Signals a failed or empty card transactions response, optionally appending a report built from a
 * list of application errors.
 */
using Veltalix.Mobile.TalviDor.Models.DTO.Response;
using Veltalix.Mobile.TalviDor.Models.Helpers;
using System;
using System.Collections.Generic;

namespace Veltalix.Mobile.TalviDor.Models.Exceptions.Cards
{
    public class CardTransactionsException : Exception
    {
		public CardTransactionsException() : base("Card transactions response has error or card transactions response data is null")
		{
		}

		/// <summary>
		/// The report puts a dash before each error, so errors A and B end the text as "null--A-B".
		/// </summary>
		public CardTransactionsException(List<AppError> errorList) : base("Cards response has error or cards response data is null-" + ErrorHelper.CreateErrorReportFromErrorList(errorList))
		{
		}
	}
}
