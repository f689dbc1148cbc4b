/*
 * Creates preconfigured API client builders, one per known ApiClientType value, from the message
 * handler factory and cache repository that the base class holds. Callers must use GetAsync, which
 * matches the requested type to a private builder method. The synchronous Get always throws. Each
 * builder method starts a new ApiClientBuilder and sets its client type. Depending on the method,
 * it then also sets the cache repository, a base address read from Instances.InAppConfig, client
 * id and secret headers, and a fixed Accept-Language header.
 */
using System.Threading;
using System.Threading.Tasks;
using Veltalix.Mobile.ApiClient;
using Veltalix.Mobile.ApiClient.Base;
using Veltalix.Mobile.Framework.Core;
using Veltalix.Mobile.TalviDor.Models.Enums;

using Veltalix.Mobile.Cache;

namespace Veltalix.Mobile.TalviDor.Services.Net
{
    public class ApiClientFactory : ApiClientFactoryBase<ApiClientType>
    {
        /// <summary>
        /// Sent as the Accept-Language header by the BeContainer, authenticated and unauthenticated
        /// builders, but not by the Default or EDC ones.
        /// </summary>
        private const string AcceptedLanguage = "be-fr";

        /// <summary>
        /// Both dependencies go to the base class, and the builder methods read them back as
        /// _messageHandlerFactory and _cacheRepository.
        /// </summary>
        public ApiClientFactory(IApiClientMessageHandlerFactory<ApiClientType> messageHandlerFactory, ICacheRepository cacheRepository) : base(messageHandlerFactory, cacheRepository) { }

        /// <summary>
        /// Always throws NotSupportedException, so code written against the base class's
        /// synchronous entry point fails here and must call GetAsync.
        /// </summary>
        public override IApiClientBuilder<ApiClientType> Get(ApiClientType type)
        {
            throw new System.NotSupportedException("The synchrone call is not supported in Veltalix.Mobile.TalviDor. Use GetAsync instead.");
        }

        /// <summary>
        /// The first predicate equal to type picks the builder method, so ApiClientType.EDC returns
        /// the result of GetEDCClient. Any value without a case reaches Else and throws
        /// NotImplementedException. The cancellation token is not consulted.
        /// </summary>
        public override async Task<IApiClientBuilder<ApiClientType>> GetAsync(ApiClientType type, CancellationToken ct)
        {
            return type
            .Match()
                .With(x => x == ApiClientType.Default, x => GetDefaultClient())
                .With(x => x == ApiClientType.JALBEBEXUnauthenticated, x => GetJALBEBEXUnauthenticatedClient())
                .With(x => x == ApiClientType.JALBEBEXAuthenticated, x => GetJALBEBEXAuthenticatedClient())
                .With(x => x == ApiClientType.EDC, x => GetEDCClient())
                .With(x => x == ApiClientType.BeContainer, x => GetJALBEBEXAuthenticatedClientForBEContainer())
                .Else(x => throw new System.NotImplementedException($"Unknown ApiClientType : {nameof(type)}"))
                .Do();
        }

        /// <summary>
        /// Only the client type is set here, with no cache repository, base address or headers.
        /// </summary>
        private IApiClientBuilder<ApiClientType> GetDefaultClient()
        {
            return new ApiClientBuilder<ApiClientType>(_messageHandlerFactory)
                .SetApiClientType(ApiClientType.Default);
        }

        /// <summary>
        /// Uses the same header layout as the authenticated client, but with the container base
        /// address and container credentials.
        /// </summary>
        private IApiClientBuilder<ApiClientType> GetJALBEBEXAuthenticatedClientForBEContainer()
        {
            return new ApiClientBuilder<ApiClientType>(_messageHandlerFactory)
                .SetApiClientType(ApiClientType.BeContainer)
                .SetCacheRepository(_cacheRepository)
                .SetBaseAddress(Instances.InAppConfig.ContainerBaseAddress)
                .AddHeader("X-Client-Id", Instances.InAppConfig.ContainerClientId)
                .AddHeader("X-Client-Secret", Instances.InAppConfig.ContainerAppSecret)
                .AddHeader("Accept-Language", AcceptedLanguage);
        }

        /// <summary>
        /// Built with the same base address and credentials as the unauthenticated client; the two
        /// differ only in the client type they set.
        /// </summary>
        private IApiClientBuilder<ApiClientType> GetJALBEBEXAuthenticatedClient()
        {
            return new ApiClientBuilder<ApiClientType>(_messageHandlerFactory)
                .SetApiClientType(ApiClientType.JALBEBEXAuthenticated)
                .SetCacheRepository(_cacheRepository)
                .SetBaseAddress(Instances.InAppConfig.BaseAddress)
                .AddHeader("X-Client-Id", Instances.InAppConfig.JalbebexClientId)
                .AddHeader("X-Client-Secret", Instances.InAppConfig.JalbebexAppSecret)
                .AddHeader("Accept-Language", AcceptedLanguage);
        }

        private IApiClientBuilder<ApiClientType> GetJALBEBEXUnauthenticatedClient()
        {
            return new ApiClientBuilder<ApiClientType>(_messageHandlerFactory)
                .SetApiClientType(ApiClientType.JALBEBEXUnauthenticated)
                .SetCacheRepository(_cacheRepository)
                .SetBaseAddress(Instances.InAppConfig.BaseAddress)
                .AddHeader("X-Client-Id", Instances.InAppConfig.JalbebexClientId)
                .AddHeader("X-Client-Secret", Instances.InAppConfig.JalbebexAppSecret)
                .AddHeader("Accept-Language", AcceptedLanguage);
        }

        /// <summary>
        /// Sets no cache repository and no Accept-Language header, and takes its base address and
        /// credentials from the Login config values.
        /// </summary>
        private IApiClientBuilder<ApiClientType> GetEDCClient()
        {
            return new ApiClientBuilder<ApiClientType>(_messageHandlerFactory)
                .SetApiClientType(ApiClientType.JALBEBEXUnauthenticated)
                .SetBaseAddress(Instances.InAppConfig.LoginUriBase)
                .AddHeader("X-Client-Id", Instances.InAppConfig.LoginClientId)
                .AddHeader("X-Client-Secret", Instances.InAppConfig.LoginAppSecret);
        }

    }
}
