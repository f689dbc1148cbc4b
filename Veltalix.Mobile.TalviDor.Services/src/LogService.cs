/*
 * Turns a failed HTTP response into an analytics error record. LogHttpError reads the body and
 * parses it as JSON with a Meta block of coded messages. It joins their codes and texts into
 * semicolon-separated strings, which are sent with the status code and the correlation and request
 * ids. When the body fails to parse or has no Meta, LogGenericHttpError records the raw body and
 * status code instead, plus properties naming the failure, and the method returns without sending
 * the detailed record.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Veltalix.Mobile.TalviDor.Models.DTO.HttpResponseMessage;
using Veltalix.Mobile.TalviDor.Services.Extensions;
using Veltalix.Mobile.TalviDor.Services.Extentions;
using Veltalix.Mobile.TalviDor.Services.Interfaces;

namespace Veltalix.Mobile.TalviDor.Services
{
    public class LogService : ILogService
    {
        private readonly IAnalyticsService analyticsService;

        public LogService(IAnalyticsService analyticsService)
        {
            this.analyticsService = analyticsService;
        }

        public async Task LogHttpError(HttpResponseMessage response)
        {
            string errorCodes = string.Empty;
            string messages = string.Empty;

            // With no content or an empty body, the response's own ToString text stands in for the
            // messages and errorCodes stays empty.
            if (response.Content != null)
            {
                HttpResponseMessageContent httpResponseMessageContent;
                var responseData = await response.Content.ReadAsStringAsync();
                if (!string.IsNullOrEmpty(responseData))
                {
                    try
                    {
                        httpResponseMessageContent = Newtonsoft.Json.JsonConvert.DeserializeObject<HttpResponseMessageContent>(responseData);
                    }
                    catch (Exception ex)
                    {
                        // The full exception text goes along with the raw body, so the parse
                        // failure itself is recorded.
                        LogGenericHttpError(response, responseData, new Dictionary<string, string>
                        {
                            { "ErrorType", "Deserialization" },
                            { "Deserialization exception", ex.ToFullBlownString() }
                        });
                        return;
                    }
                    
                    // A body that parses but lacks Meta is still logged, tagged with the
                    // missing-metadata error type, and processing stops here.
                    if (httpResponseMessageContent.Meta == null)
                    {
                        LogGenericHttpError(response, responseData, new Dictionary<string, string>
                        {
                            { "ErrorType", "Missing JALBEBEX Metadata" }
                        });
                        return;
                    }

                    // Each message appends "code; " and "text; ", so two messages with codes A1
                    // and B2 give errorCodes "A1; B2; " with a trailing separator; an empty list
                    // leaves both strings empty.
                    for (int i = 0; i < httpResponseMessageContent.Meta.Messages.Count; i++)
                    {
                        errorCodes += httpResponseMessageContent.Meta.Messages[i].Code + "; ";
                        messages += httpResponseMessageContent.Meta.Messages[i].MessageString + "; ";
                    }
                }
                else
                {
                    messages += response.ToString();
                }

            }
            else
            {
                messages += response.ToString();
            }

            // The property keys keep their colon and trailing space as written, so consumers see
            // keys such as "ErrorCodes: ".
            analyticsService.TrackError(
                new HttpRequestException($"HTTP request status code: {response.StatusCode}"),
                new Dictionary<string, string> {
                        {"ErrorCodes: ", errorCodes},
                        {"Messages: ", messages},
                        {"Correlation-Id: ", response.GetCorrelationId()},
                        {"XRequest-Id: ", response.GetXRequestId()}
                });

            return;
        }

        /// <summary>
        /// Puts both ids in the exception message and merges the caller's extra properties into the
        /// status-code and content pair; how null or duplicate keys are handled is up to the Merge
        /// extension.
        /// </summary>
        private void LogGenericHttpError(HttpResponseMessage response, string content, Dictionary<string, string> extraProperties = null)
        {
            analyticsService.TrackError(
                new HttpRequestException("Correlation id: " + response.GetCorrelationId() + " XRequest id: " + response.GetXRequestId()),
                new Dictionary<string, string> { { "ErrorCode: ", response.StatusCode.ToString() }, { "Content: ", content } }.Merge(extraProperties)
                );
        }
    }
}
