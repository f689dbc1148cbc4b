using System.Net.Http;

namespace Veltalix.Mobile.ApiClient
{
    /// <summary>
    /// Hands out the platform's message handler for a kind of API client.
    /// </summary>
    public interface IApiClientMessageHandlerFactory<T>
    {
        HttpMessageHandler Create(T apiClientType);
    }
}
