/*
 * Builds an error report string by prefixing each AppError's text with a dash.
 */
using Veltalix.Mobile.TalviDor.Models.DTO.Response;
using System.Collections.Generic;

namespace Veltalix.Mobile.TalviDor.Models.Helpers
{
	public class ErrorHelper
    {
        public static string CreateErrorReportFromErrorList(List<AppError> errorList)
        {
            string errorReport = string.Empty;
            // A null or empty list gives an empty string; errors A and B give "-A-B".
            if (errorList != null && errorList.Count > 0)
            {
                foreach (var error in errorList)
                {
                    errorReport = errorReport + "-" + error.ToString();
                }
            }
            return errorReport;
        }
    }
}
