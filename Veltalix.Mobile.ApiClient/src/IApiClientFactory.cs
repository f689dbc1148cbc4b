using System.Threading;
using System.Threading.Tasks;

namespace Veltalix.Mobile.ApiClient
{
    /// <summary>
    /// Gives a builder, already set up for a kind of API client.
    /// </summary>
    public interface IApiClientFactory<T>
    {
        IApiClientBuilder<T> Get(T type);

        Task<IApiClientBuilder<T>> GetAsync(T type, CancellationToken ct);
    }
}
