/*
 * Defines the exception for a failed card load: besides the usual constructors, one builds its
 * message from a list of AppError values by appending the report from
 * ErrorHelper.CreateErrorReportFromErrorList to a fixed prefix.
 */
using Veltalix.Mobile.TalviDor.Models.DTO.Response;
using Veltalix.Mobile.TalviDor.Models.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Veltalix.Mobile.TalviDor.Models.Exceptions.Cards
{
    [Serializable]
    public class LoadCardsException : Exception
    {
        public LoadCardsException() { }

        public LoadCardsException(string message) : base(message) { }

        public LoadCardsException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// This constructor supports the serialization that [Serializable] allows, and only
        /// forwards to the base.
        /// </summary>
        protected LoadCardsException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        { }

        /// <summary>
        /// The report is joined straight after the hyphen at the end of the prefix.
        /// </summary>
        public LoadCardsException(List<AppError> errorList) : base("Load cards response has error or load cards response data is null-" + ErrorHelper.CreateErrorReportFromErrorList(errorList))
        { }
    }
}
