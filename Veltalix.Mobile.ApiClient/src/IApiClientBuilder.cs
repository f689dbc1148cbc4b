using Veltalix.Mobile.Cache;

namespace Veltalix.Mobile.ApiClient
{
    /// <summary>
    /// Sets up an API client step by step; Create gives the client.
    /// </summary>
    public interface IApiClientBuilder<T>
    {
        IApiClientBuilder<T> SetApiClientType(T type);

        IApiClientBuilder<T> SetCacheRepository(ICacheRepository cacheRepository);

        IApiClientBuilder<T> SetBaseAddress(string baseAddress);

        IApiClientBuilder<T> AddHeader(string name, string value);

        IApiClientBuilder<T> SetBody(HttpMediaType mediaType, string body);

        IApiClient Create();
    }

    public enum HttpMediaType
    {
        Json,
        FormUrlEncoded
    }
}
