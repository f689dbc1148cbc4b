/*
 * Signals a failed or empty cards response; the list constructor appends the ErrorHelper report,
 * which is empty for a null or empty list.
 */
using Veltalix.Mobile.TalviDor.Models.DTO.Response;
using Veltalix.Mobile.TalviDor.Models.Helpers;
using System;
using System.Collections.Generic;

namespace Veltalix.Mobile.TalviDor.Models.Exceptions.Cards
{
	public class CardsResponseException : Exception
	{
		public CardsResponseException() : base("Cards response has error or cards response data is null")
		{
		}

		public CardsResponseException(List<AppError> errorList) : base("Cards response has error or cards response data is null-" + ErrorHelper.CreateErrorReportFromErrorList(errorList))
		{
		}
	}
}
