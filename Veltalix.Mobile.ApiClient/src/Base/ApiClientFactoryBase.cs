using System.Threading;
using System.Threading.Tasks;
using Veltalix.Mobile.Cache;

namespace Veltalix.Mobile.ApiClient.Base
{
    /// <summary>
    /// Base of an app's API client factory: it keeps the message handler factory and the cache that its
    /// builders are given.
    /// </summary>
    public abstract class ApiClientFactoryBase<T> : IApiClientFactory<T>
    {
        protected readonly IApiClientMessageHandlerFactory<T> _messageHandlerFactory;
        protected readonly ICacheRepository _cacheRepository;

        protected ApiClientFactoryBase(IApiClientMessageHandlerFactory<T> messageHandlerFactory, ICacheRepository cacheRepository)
        {
            _messageHandlerFactory = messageHandlerFactory;
            _cacheRepository = cacheRepository;
        }

        public abstract IApiClientBuilder<T> Get(T type);

        public abstract Task<IApiClientBuilder<T>> GetAsync(T type, CancellationToken ct);
    }
}
