/*
 * Turns a wallet status code into a readable name for logging.
 */
using System.Collections.Generic;

namespace Veltalix.Mobile.TalviDor.Android.Helpers
{
    public static class GPayHelper
    {
        /// <summary>
        /// The meaning of Google Play services and Tap and Pay status codes, for logs and error reports.
        /// </summary>
        private static readonly Dictionary<int, string> TapAndPayStatusCodes = new Dictionary<int, string>
        {
            { 7, "NETWORK_ERROR" },
            { 8, "INTERNAL_ERROR" },
            { 10, "DEVELOPER_ERROR" },
            { 13, "ERROR" },
            { 14, "INTERRUPTED" },
            { 15, "TIMEOUT" },
            { 16, "CANCELED" },
            { 17, "API_NOT_CONNECTED" },
            { 15002, "TAP_AND_PAY_NO_ACTIVE_WALLET" },
            { 15003, "TAP_AND_PAY_TOKEN_NOT_FOUND" },
            { 15004, "TAP_AND_PAY_INVALID_TOKEN_STATE" },
            { 15005, "TAP_AND_PAY_ATTESTATION_ERROR" },
            { 15009, "TAP_AND_PAY_UNAVAILABLE" },
        };

        /// <summary>
        /// Unknown codes still give a name built from the number, e.g. 99 gives "STATUS_CODE_99",
        /// so the result is never null.
        /// </summary>
        public static string GetTapAndPayStatusCodesMessage(int statusCode)
            => TapAndPayStatusCodes.TryGetValue(statusCode, out var message) ? message : $"STATUS_CODE_{statusCode}";
    }
}
