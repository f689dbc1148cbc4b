/*
 * Reads tracing headers from an HTTP response, returning the first value of the named header, or
 * "N/A" when it is absent.
 */
using Veltalix.Mobile.Framework.Extensions;
using System.Linq;
using System.Net.Http;

namespace Veltalix.Mobile.TalviDor.Services.Extentions
{
    public static class HttpResponseMessageExtensions
    {
        public static string GetCorrelationId(this HttpResponseMessage httpResponseMessage)
        {
            return httpResponseMessage.GetHeaderValue("x-correlation-id");
        }

        public static string GetXRequestId(this HttpResponseMessage httpResponseMessage)
        {
            return httpResponseMessage.GetHeaderValue("x-request-id");
        }

        private static string GetHeaderValue(this HttpResponseMessage httpResponseMessage, string headerKey)
        {
            var headerValue = "N/A";

            // Header names are lowercased before lookup, so the lowercase keys passed by the
            // public methods match any casing; for example, "X-Request-Id" matches "x-request-id".
            var (result, firstHeaderValue) = httpResponseMessage.Headers.ToDictionary(x => x.Key.ToLower(), x => x.Value).TryGetValue(headerKey);

            if (result)
            {
                headerValue = firstHeaderValue.FirstOrDefault();
            }

            return headerValue;
        }
    }

}
