/*
 * Declares two cancellable asynchronous session exits: an explicit logout and a connection-expired
 * path.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Veltalix.Mobile.TalviDor.Services.Interfaces.User
{
    public interface ILogoutService
    {
        Task LogoutAsync(CancellationToken cancellationToken);
        Task ConnectionExpiredAsync(CancellationToken cancellationToken);
    }
}
