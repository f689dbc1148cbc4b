/*
 * Declares asynchronous token handling: retrieving with a code and code verifier, refreshing, and
 * checking for expiry.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Veltalix.Mobile.TalviDor.Services.Interfaces.User
{
    public interface ITokenManager
    {
        Task RetrieveAsync(string code, string codeVerifier, CancellationToken cancellationToken);

        Task RefreshAsync(CancellationToken cancellationToken);

        Task<bool> IsTokenExpiredAsync();
    }
}
