/*
 * Sends GET, POST, PUT and DELETE requests through a caller-supplied HttpClient and returns the
 * outcome as a ResponseContainer<T>, so HTTP errors and most exceptions come back as AppError
 * entries instead of being thrown. The public overloads turn the body into HttpContent: an object
 * becomes UTF-8 JSON, a dictionary becomes form-url-encoded content, and a null body is either
 * rejected or sent as no content. They then hand off to private HttpContent overloads, which do
 * the actual send. Those send methods record request and outcome events in analytics, together
 * with the correlation and X-Request ids. On a 2xx status they run a deserialisation callback that
 * fills response.Data; on any other status they add an AppError and pass the response to
 * LogService. A null callback falls back to the virtual HttpResponseContentDeserialisation, and
 * subclasses supply the client through GetHttpClientFromFactoryAsync.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Veltalix.Mobile.TalviDor.Models.DTO.Response;
using Veltalix.Mobile.TalviDor.Services.Extentions;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Services.Data.Http.Base
{
    /// <summary>
    /// Derived services must implement GetHttpClientFromFactoryAsync and may override
    /// HttpResponseContentDeserialisation to change how successful bodies are read for every verb
    /// at once.
    /// </summary>
    public abstract class HttpServiceBase
    {
        /// <summary>
        /// Receives one request event and one outcome event per call, plus extra events for error
        /// bodies and failures.
        /// </summary>
        private readonly IAnalyticsService _analyticsService;
        /// <summary>
        /// Protected so subclasses can log too; here it receives every non-2xx response and, in
        /// Get, the response held when an exception is caught.
        /// </summary>
        protected ILogService LogService { get; }
        private HttpClient httpClient;

        /// <summary>
        /// Both services are stored as given and are called on every request, so callers must pass
        /// non-null instances.
        /// </summary>
        public HttpServiceBase(ILogService logService, IAnalyticsService analyticsService)
        {
            LogService = logService;
            _analyticsService = analyticsService;
        }

        /// <summary>
        /// The lambda binds to the virtual HttpResponseContentDeserialisation, so a subclass
        /// override is used here as well.
        /// </summary>
        public async Task<ResponseContainer<T>> Get<T>(HttpClient httpClient, string url)
            where T : class
            => await Get<T>(httpClient, url, (x, r) => HttpResponseContentDeserialisation(x, r));

        /// <summary>
        /// Unlike the Post, Put and Delete overloads, this one does not substitute a default for a
        /// null callback, so the callback must be non-null.
        /// </summary>
        public async Task<ResponseContainer<T>> Get<T>(HttpClient httpClient,
                                                       string url,
                                                       Func<HttpResponseMessage, ResponseContainer<T>, Task> httpResponseContentDeserialisationTask)
                                                       where T : class
        {
            var response = new ResponseContainer<T>();
            // An empty placeholder, so the catch block still has a response object to log if
            // GetAsync throws before assigning one.
            var httpResponse = new HttpResponseMessage();
            // This call sits outside the try, so anything it throws reaches the caller instead of
            // becoming an AppError.
            _analyticsService.TrackEvent($"[HTTP][GET][REQUEST]{httpClient.BaseAddress}/{url}\n");
            try
            {
                httpResponse = await httpClient.GetAsync(url);
                // True for status codes 200 to 299, so a 204 still runs the callback, which then
                // sees an empty body.
                if (httpResponse.IsSuccessStatusCode)
                {
                    _analyticsService.TrackEvent($"[HTTP][{httpResponse.RequestMessage.Method}][OK]{httpResponse.StatusCode} - {httpResponse.ReasonPhrase} \n" +
                    $"{httpResponse.RequestMessage.RequestUri} \n " +
                    $"Correlation Id: {httpResponse.GetCorrelationId()} \n " +
                    $"XRequest Id: {httpResponse.GetXRequestId()}");

                    // The callback writes into the same container that is returned; a parse
                    // failure inside it is caught below, not reported as an HTTP error.
                    await httpResponseContentDeserialisationTask(httpResponse, response);
                }
                else
                {
                    _analyticsService.TrackEvent($"[HTTP][{httpResponse.RequestMessage.Method}][ERROR]{httpResponse.StatusCode} - {httpResponse.ReasonPhrase} \n" +
                    $"{httpResponse.RequestMessage.RequestUri} \n " +
                    $"Correlation Id: {httpResponse.GetCorrelationId()} \n " +
                    $"XRequest Id: {httpResponse.GetXRequestId()}");

                    // Non-2xx responses add exactly one AppError and leave Data null, so callers
                    // should check Errors before reading Data.
                    response.Errors.Add(AppError.FromHttpResponse(httpResponse));
                    await LogService.LogHttpError(httpResponse);

                    response.Data = default(T);
                }
            }
            catch (Exception ex)
            {
                // Reached both on transport failures from GetAsync and on exceptions from the
                // callback; the event text is the same in both cases.
                _analyticsService.TrackEvent($"[HTTP][GET][ERROR]Deserialization \n{httpClient.BaseAddress}/{url}\n");
                // If GetAsync itself threw, this logs the empty placeholder from above rather than
                // a real server response.
                await LogService.LogHttpError(httpResponse);

                response.Errors.Add(AppError.FromException(ex));
            }
            return response;
        }

        /// <summary>
        /// The cast to HttpContent picks the private overload; a bare null would be ambiguous
        /// between the object, dictionary and HttpContent overloads.
        /// </summary>
        public async Task<ResponseContainer<T>> Post<T>(HttpClient httpClient,
                                                        string url,
                                                        Func<HttpResponseMessage, ResponseContainer<T>, Task> httpResponseContentDeserialisationTask)
                                                        where T : class
        {
            httpResponseContentDeserialisationTask ??= HttpResponseContentDeserialisation;
            return await Post(httpClient, url, (HttpContent)null, httpResponseContentDeserialisationTask).ConfigureAwait(false);
        }

        /// <summary>
        /// A null body is rejected here without any request being sent, and serialisation
        /// exceptions become an AppError instead of being thrown.
        /// </summary>
        public async Task<ResponseContainer<T>> Post<T>(HttpClient httpClient,
                                                        string url,
                                                        object content,
                                                        Func<HttpResponseMessage, ResponseContainer<T>, Task> httpResponseContentDeserialisationTask) where T : class
        {
            httpResponseContentDeserialisationTask ??= HttpResponseContentDeserialisation;
            try
            {
                if (content is not null)
                {
                    // Uses Newtonsoft's default settings, so property names are sent as declared
                    // on the object unless it carries JSON attributes.
                    var json = JsonConvert.SerializeObject(content);
                    return await Post(httpClient, url, new StringContent(json, Encoding.UTF8, "application/json"), httpResponseContentDeserialisationTask).ConfigureAwait(false);
                }
                // The collection initializer adds to the Errors list that the container already
                // creates, rather than replacing it.
                return new ResponseContainer<T> { Errors = { new AppError { Detail = "Post request content should not be null.", Name = "Post request content is null" } } };
            }
            catch (Exception ex)
            {
                return new ResponseContainer<T> { Errors = { AppError.FromException(ex) } };
            }
        }

        /// <summary>
        /// Sends a DELETE with no body, using the same null-callback fallback as the body-less
        /// Post.
        /// </summary>
        public async Task<ResponseContainer<T>> Delete<T>(HttpClient httpClient,
                                                          string url,
                                                          Func<HttpResponseMessage, ResponseContainer<T>, Task> httpResponseContentDeserialisationTask)
                                                          where T : class
        {
            httpResponseContentDeserialisationTask ??= HttpResponseContentDeserialisation;
            // Same cast as in the body-less Post, so that this resolves to the private HttpContent
            // overload.
            return await Delete(httpClient, url, (HttpContent)null, httpResponseContentDeserialisationTask).ConfigureAwait(false);
        }

        /// <summary>
        /// Mirrors the object Post: the body is serialised to JSON, and a null body returns an
        /// AppError without contacting the server.
        /// </summary>
        public async Task<ResponseContainer<T>> Delete<T>(HttpClient httpClient,
                                                          string url,
                                                          object content,
                                                          Func<HttpResponseMessage, ResponseContainer<T>, Task> httpResponseContentDeserialisationTask)
                                                          where T : class
        {
            httpResponseContentDeserialisationTask ??= HttpResponseContentDeserialisation;
            try
            {
                if (content is not null)
                {
                    var json = JsonConvert.SerializeObject(content);
                    return await Delete(httpClient, url, new StringContent(json, Encoding.UTF8, "application/json"), httpResponseContentDeserialisationTask).ConfigureAwait(false);
                }
                return new ResponseContainer<T> { Errors = { new AppError { Detail = "Delete request content should not be null.", Name = "Delete request content is null" } } };
            }
            catch (Exception ex)
            {
                return new ResponseContainer<T> { Errors = { AppError.FromException(ex) } };
            }
        }

        /// <summary>
        /// A Dictionary argument binds here rather than to the object overload because it is the
        /// more specific type; for example, {"a":"1","b":"x y"} is sent as a=1&amp;b=x+y.
        /// </summary>
        public Task<ResponseContainer<T>> Post<T>(HttpClient httpClient,
                                                 string url,
                                                 Dictionary<string, string> content,
                                                 Func<HttpResponseMessage, ResponseContainer<T>, Task> httpResponseContentDeserialisationTask)
                                                 where T : class
        {
            httpResponseContentDeserialisationTask ??= HttpResponseContentDeserialisation;
            // This method is not async and has no try, so a null dictionary makes
            // FormUrlEncodedContent throw to the caller instead of producing an AppError.
            return Post(httpClient, url, new FormUrlEncodedContent(content), httpResponseContentDeserialisationTask);
        }

        public Task<ResponseContainer<T>> Delete<T>(HttpClient httpClient,
                                                    string url,
                                                    Dictionary<string, string> content,
                                                    Func<HttpResponseMessage, ResponseContainer<T>, Task> httpResponseContentDeserialisationTask)
                                                    where T : class
        {
            httpResponseContentDeserialisationTask ??= HttpResponseContentDeserialisation;
            // Same form encoding as the dictionary Post, but sent through the hand-built DELETE
            // request that carries a body.
            return Delete(httpClient, url, new FormUrlEncodedContent(content), httpResponseContentDeserialisationTask);
        }

        /// <summary>
        /// Put accepts only an object body; it is serialised to JSON, and a null body returns an
        /// AppError before anything is sent.
        /// </summary>
        public async Task<ResponseContainer<T>> Put<T>(HttpClient httpClient,
                                                        string url,
                                                        object content,
                                                        Func<HttpResponseMessage, ResponseContainer<T>, Task> httpResponseContentDeserialisationTask) where T : class
        {
            httpResponseContentDeserialisationTask ??= HttpResponseContentDeserialisation;
            try
            {
                if (content is not null)
                {
                    var json = JsonConvert.SerializeObject(content);
                    return await Put(httpClient, url, new StringContent(json, Encoding.UTF8, "application/json"), httpResponseContentDeserialisationTask).ConfigureAwait(false);
                }
                return new ResponseContainer<T> { Errors = { new AppError { Detail = "Post request content should not be null.", Name = "Post request content is null" } } };
            }
            catch (Exception ex)
            {
                return new ResponseContainer<T> { Errors = { AppError.FromException(ex) } };
            }
        }

        /// <summary>
        /// Returns the cached field when it is set, otherwise asks the factory; the factory result
        /// is not stored here, so while the field is null each call goes back to the factory.
        /// </summary>
        protected async Task<HttpClient> GetHttpClientAsync()
        {
            if (httpClient is null)
            {
                return await GetHttpClientFromFactoryAsync();
            }
            return httpClient;
        }

        /// <summary>
        /// The request methods pass relative urls (Delete builds them with UriKind.Relative), so
        /// the client returned here needs a BaseAddress.
        /// </summary>
        protected abstract Task<HttpClient> GetHttpClientFromFactoryAsync();

        /// <summary>
        /// Empty or whitespace-only bodies give Data its default instead of a JSON error; since T
        /// is unconstrained here, that default is null only for reference types.
        /// </summary>
        internal async Task DefaultHttpResponseContentDeserialisation<T>(HttpResponseMessage httpResponse, ResponseContainer<T> response)
        {
            // The body is read once as a string and parsed from that text; only the request goes
            // to analytics, not the body with its personal data.
            var responseContent = await httpResponse.Content.ReadAsStringAsync();
            _analyticsService.TrackEvent($"[HTTP][{httpResponse.RequestMessage.Method}][CONTENT] \n{httpResponse.RequestMessage.RequestUri}");

            if (!string.IsNullOrWhiteSpace(responseContent))
            {
                // A body that does not match T throws from Newtonsoft, and the calling request
                // method catches it and records it as an AppError.
                response.Data = JsonConvert.DeserializeObject<T>(responseContent);
            }
            else
            {
                response.Data = default;
            }
        }

        /// <summary>
        /// The single override point for successful-response parsing; each null-callback fallback
        /// and the two-argument Get bind to this method.
        /// </summary>
        protected virtual Task HttpResponseContentDeserialisation<T>(HttpResponseMessage httpResponse, ResponseContainer<T> response)
        {
            return DefaultHttpResponseContentDeserialisation(httpResponse, response);
        }

        /// <summary>
        /// Content may be null here, which sends a POST with no body.
        /// </summary>
        private async Task<ResponseContainer<T>> Post<T>(HttpClient httpClient,
                                                         string url,
                                                         HttpContent content,
                                                         Func<HttpResponseMessage, ResponseContainer<T>, Task> httpResponseContentDeserialisationTask) where T : class
        {
            var response = new ResponseContainer<T>();
            _analyticsService.TrackEvent($"[HTTP][POST][REQUEST]{httpClient.BaseAddress}/{url}\n");
            try
            {
                // ConfigureAwait(false) means the callback and the code after it may run off the
                // caller's synchronisation context, such as a UI thread.
                var httpResponse = await httpClient.PostAsync(url, content).ConfigureAwait(false);
                if (httpResponse.IsSuccessStatusCode)
                {
                    _analyticsService.TrackEvent($"[HTTP][{httpResponse.RequestMessage.Method}][OK]{httpResponse.StatusCode} - {httpResponse.ReasonPhrase} \n" +
                    $"{httpResponse.RequestMessage.RequestUri} \n" +
                    $"Correlation Id: {httpResponse.GetCorrelationId()} \n" +
                    $"XRequest Id: {httpResponse.GetXRequestId()}");

                    // Only the success path invokes the callback, so the error path reads the body
                    // separately below.
                    await httpResponseContentDeserialisationTask.Invoke(httpResponse, response);
                }
                else
                {
                    _analyticsService.TrackEvent($"[HTTP][{httpResponse.RequestMessage.Method}][ERROR]{httpResponse.StatusCode} - {httpResponse.ReasonPhrase} \n" +
                    $"{httpResponse.RequestMessage.RequestUri} \n" +
                    $"Correlation Id: {httpResponse.GetCorrelationId()} \n" +
                    $"XRequest Id: {httpResponse.GetXRequestId()}");

                    // The error body is read as text and sent to analytics with the ids before the
                    // AppError is built, so server error details show up alongside the request
                    // trail.
                    if (httpResponse.Content is not null)
                    {
                        var stringContenLoggedt = await httpResponse.Content.ReadAsStringAsync();
                        _analyticsService.TrackEvent($"[HTTP][{httpResponse.RequestMessage.Method}][ERROR][CONTENT]\n{stringContenLoggedt}\n" +
                        $"Correlation Id: {httpResponse.GetCorrelationId()} \n" +
                        $"XRequest Id: {httpResponse.GetXRequestId()}");
                    }
                    // Data is cleared, so an error result never carries partial data.
                    response.Data = default;
                    response.Errors.Add(AppError.FromHttpResponse(httpResponse));
                    await LogService.LogHttpError(httpResponse);
                }
            }
            catch (Exception ex)
            {
                // Only this method also sends the exception itself to analytics; Get, Put and
                // Delete record only the event text.
                _analyticsService.TrackError(ex);
                _analyticsService.TrackEvent($"[HTTP][POST][ERROR]Deserialization \n{httpClient.BaseAddress}/{url}\n");

                response.Errors.Add(AppError.FromException(ex));
            }
            return response;
        }

        private async Task<ResponseContainer<T>> Delete<T>(HttpClient httpClient,
                                                           string url,
                                                           HttpContent content,
                                                           Func<HttpResponseMessage, ResponseContainer<T>, Task> httpResponseContentDeserialisationTask) where T : class
        {
            var response = new ResponseContainer<T>();
            _analyticsService.TrackEvent($"[HTTP][DELETE][REQUEST]{httpClient.BaseAddress}/{url}\n");
            try
            {
                // HttpClient has no DeleteAsync overload that takes a body, so the request is
                // built by hand; an absolute url string makes this Uri constructor throw
                // UriFormatException, which ends up as an AppError.
                var request = new HttpRequestMessage{ Content = content, Method = HttpMethod.Delete, RequestUri = new Uri(url, UriKind.Relative) };
                // Awaited without ConfigureAwait(false), so, unlike Post and Put, the continuation
                // returns to the caller's context when one exists.
                var httpResponse = await httpClient.SendAsync(request);

                if (httpResponse.IsSuccessStatusCode)
                {
                    _analyticsService.TrackEvent($"[HTTP][{httpResponse.RequestMessage.Method}][OK]{httpResponse.StatusCode} - {httpResponse.ReasonPhrase} \n {httpResponse.RequestMessage.RequestUri}\n" +
                    $"Correlation Id: {httpResponse.GetCorrelationId()} \n" +
                    $"XRequest Id: {httpResponse.GetXRequestId()}");

                    // Same success handling as Post: the callback fills Data in the shared
                    // container.
                    await httpResponseContentDeserialisationTask.Invoke(httpResponse, response);
                }
                else
                {
                    _analyticsService.TrackEvent($"[HTTP][{httpResponse.RequestMessage.Method}][ERROR]{httpResponse.StatusCode} - {httpResponse.ReasonPhrase} \n {httpResponse.RequestMessage.RequestUri}\n" +
                    $"Correlation Id: {httpResponse.GetCorrelationId()} \n" +
                    $"XRequest Id: {httpResponse.GetXRequestId()}");

                    // As in Post, any error body is copied into an analytics event before the
                    // container is marked failed.
                    if (httpResponse.Content is not null)
                    {
                        var stringContenLoggedt = await httpResponse.Content.ReadAsStringAsync();
                        _analyticsService.TrackEvent($"[HTTP][{httpResponse.RequestMessage.Method}][ERROR][CONTENT]\n{stringContenLoggedt}\n" +
                        $"Correlation Id: {httpResponse.GetCorrelationId()}\n" +
                        $"XRequest Id: {httpResponse.GetXRequestId()}");
                    }
                    response.Data = default;
                    response.Errors.Add(AppError.FromHttpResponse(httpResponse));
                    await LogService.LogHttpError(httpResponse);
                }
            }
            catch (Exception ex)
            {
                _analyticsService.TrackEvent($"[HTTP][POST][ERROR]Deserialization \n{httpClient.BaseAddress}/{url}\n");

                // Any exception from the Uri, the send or the callback ends up here as a single
                // AppError.
                response.Errors.Add(AppError.FromException(ex));
            }
            return response;
        }

        /// <summary>
        /// Sends the prepared content with PutAsync and handles success, error status and
        /// exceptions in the same way as the private Post.
        /// </summary>
        private async Task<ResponseContainer<T>> Put<T>(HttpClient httpClient,
                                                        string url,
                                                        HttpContent content,
                                                        Func<HttpResponseMessage, ResponseContainer<T>, Task> httpResponseContentDeserialisationTask) where T : class
        {
            var response = new ResponseContainer<T>();
            _analyticsService.TrackEvent($"[HTTP][POST][REQUEST]{httpClient.BaseAddress}/{url}\n");
            try
            {
                // Also uses ConfigureAwait(false), with the same effect on where the callback runs
                // as in Post.
                var httpResponse = await httpClient.PutAsync(url, content).ConfigureAwait(false);
                if (httpResponse.IsSuccessStatusCode)
                {
                    _analyticsService.TrackEvent($"[HTTP][{httpResponse.RequestMessage.Method}][OK]{httpResponse.StatusCode} - {httpResponse.ReasonPhrase} \n{httpResponse.RequestMessage.RequestUri}\n" +
                    $"Correlation Id: {httpResponse.GetCorrelationId()} \n" +
                    $"XRequest Id: {httpResponse.GetXRequestId()}");

                    await httpResponseContentDeserialisationTask.Invoke(httpResponse, response);
                }
                else
                {
                    _analyticsService.TrackEvent($"[HTTP][{httpResponse.RequestMessage.Method}][ERROR]{httpResponse.StatusCode} - {httpResponse.ReasonPhrase} \n{httpResponse.RequestMessage.RequestUri}\n" +
                    $"Correlation Id: {httpResponse.GetCorrelationId()} \n" +
                    $"XRequest Id: {httpResponse.GetXRequestId()}");

                    if (httpResponse.Content is not null)
                    {
                        var stringContenLoggedt = await httpResponse.Content.ReadAsStringAsync();
                        // The error-body event here includes only the correlation id, not the
                        // X-Request id.
                        _analyticsService.TrackEvent($"[HTTP][{httpResponse.RequestMessage.Method}][ERROR][CONTENT]\n{stringContenLoggedt}\nCorrelation Id: {httpResponse.GetCorrelationId()}");
                    }
                    response.Data = default;
                    response.Errors.Add(AppError.FromHttpResponse(httpResponse));
                    await LogService.LogHttpError(httpResponse);
                }
            }
            catch (Exception ex)
            {
                _analyticsService.TrackEvent($"[HTTP][POST][ERROR]Deserialization \n{httpClient.BaseAddress}/{url}\n");

                // As in Delete, this catch records only the event text and the AppError, not the
                // exception object.
                response.Errors.Add(AppError.FromException(ex));
            }
            return response;
        }
    }
}
