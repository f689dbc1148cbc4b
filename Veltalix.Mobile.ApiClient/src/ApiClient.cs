/*
 * Wraps a fresh HttpClient around the builder's settings for each call, posts one fixed body and
 * turns the reply into an ApiResponse or an ApiFailureException. ApiClient keeps the handler, base
 * address, headers, media type and body for its whole life. Every call on one instance therefore
 * sends the same body and headers; only the URL and the token change per call.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Veltalix.Mobile.ApiClient
{
    public interface IApiClient
    {
        Task<ApiResponse<TResult>> PostAsyncWithHttpStatus<TResult>(string url, CancellationToken ct);
    }

    /// <summary>
    /// A successful response: its JSON body read as TResult, with the HTTP status.
    /// </summary>
    public class ApiResponse<TResult>
    {
        public ApiResponse(TResult result, HttpStatusCode statusCode)
        {
            Result = result;
            StatusCode = statusCode;
        }

        public TResult Result { get; }

        public HttpStatusCode StatusCode { get; }
    }

    internal sealed class ApiClient : IApiClient
    {
        private readonly HttpMessageHandler _handler;
        private readonly string _baseAddress;
        private readonly IReadOnlyList<KeyValuePair<string, string>> _headers;
        private readonly HttpMediaType _mediaType;
        private readonly string _body;

        public ApiClient(HttpMessageHandler handler, string baseAddress, IReadOnlyList<KeyValuePair<string, string>> headers, HttpMediaType mediaType, string body)
        {
            _handler = handler;
            _baseAddress = baseAddress;
            _headers = headers;
            _mediaType = mediaType;
            _body = body;
        }

        /// <summary>
        /// Posts the body; a failed status throws ApiFailureException with the response's content and status.
        /// </summary>
        public async Task<ApiResponse<TResult>> PostAsyncWithHttpStatus<TResult>(string url, CancellationToken ct)
        {
            // With no handler from the factory the client uses HttpClient's default handler.
            using var client = _handler == null ? new HttpClient() : new HttpClient(_handler);
            if (!string.IsNullOrEmpty(_baseAddress))
            {
                client.BaseAddress = new Uri(_baseAddress);
            }
            foreach (var header in _headers)
            {
                client.DefaultRequestHeaders.TryAddWithoutValidation(header.Key, header.Value);
            }
            // A null body goes out as empty content; any media type other than FormUrlEncoded,
            // including the default Json, is sent as JSON.
            var content = new StringContent(_body ?? string.Empty, Encoding.UTF8,
                _mediaType == HttpMediaType.FormUrlEncoded ? "application/x-www-form-urlencoded" : "application/json");
            using var response = await client.PostAsync(url, content, ct).ConfigureAwait(false);
            // The body is read before the status check so that a failure can carry it in the
            // exception's Content.
            var text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                // The message reads, for example, "POST items failed: 404 Not Found".
                throw new ApiFailureException(text, $"POST {url} failed: {(int)response.StatusCode} {response.ReasonPhrase}", response.StatusCode);
            }
            return new ApiResponse<TResult>(JsonConvert.DeserializeObject<TResult>(text), response.StatusCode);
        }
    }
}
