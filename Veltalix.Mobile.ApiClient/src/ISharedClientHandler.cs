using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Veltalix.Mobile.ApiClient
{
    /// <summary>
    /// What every request of an API client shares: preparing it (such as its bearer), renewing the sign-in
    /// after a 401, and a follow-up on the last response.
    /// </summary>
    public interface ISharedClientHandler
    {
        Task PrepareRequestAsync(HttpRequestMessage request);

        Task<AuthenticationHeaderValue> RenewAuthorizationAsync();

        Task AfterRequestAsync(HttpResponseMessage response);
    }
}
