/*
 * Gathers client settings through chained setters that each return the same builder. Create then
 * hands them to a new ApiClient along with the handler the factory makes for the chosen type.
 * Setters overwrite earlier values, except AddHeader, which appends.
 */
using System.Collections.Generic;
using Veltalix.Mobile.Cache;

namespace Veltalix.Mobile.ApiClient
{
    public class ApiClientBuilder<T> : IApiClientBuilder<T>
    {
        private readonly IApiClientMessageHandlerFactory<T> _messageHandlerFactory;
        /// <summary>
        /// The list itself, not a copy, goes to every client Create makes, so headers added later
        /// also reach clients made earlier. Adding the same name twice keeps both entries.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> _headers = new List<KeyValuePair<string, string>>();
        private T _type;
        private ICacheRepository _cacheRepository;
        private string _baseAddress;
        /// <summary>
        /// Left unset, the media type is Json, the enum's first member, and the body is null, which
        /// the client sends as empty content.
        /// </summary>
        private HttpMediaType _mediaType;
        private string _body;

        public ApiClientBuilder(IApiClientMessageHandlerFactory<T> messageHandlerFactory)
        {
            _messageHandlerFactory = messageHandlerFactory;
        }

        public IApiClientBuilder<T> SetApiClientType(T type)
        {
            _type = type;
            return this;
        }

        public IApiClientBuilder<T> SetCacheRepository(ICacheRepository cacheRepository)
        {
            _cacheRepository = cacheRepository;
            return this;
        }

        public IApiClientBuilder<T> SetBaseAddress(string baseAddress)
        {
            _baseAddress = baseAddress;
            return this;
        }

        public IApiClientBuilder<T> AddHeader(string name, string value)
        {
            _headers.Add(new KeyValuePair<string, string>(name, value));
            return this;
        }

        public IApiClientBuilder<T> SetBody(HttpMediaType mediaType, string body)
        {
            _mediaType = mediaType;
            _body = body;
            return this;
        }

        /// <summary>
        /// The client runs its requests through the message handler that the factory hands out for the type.
        /// </summary>
        public IApiClient Create()
            => new ApiClient(_messageHandlerFactory.Create(_type), _baseAddress, _headers, _mediaType, _body);
    }
}
