/*
 * Contract that supplies the in-app configuration asynchronously, with cancellation support.
 */
using Veltalix.Mobile.TalviDor.Models.DTO.AppConfiguration;
using System.Threading;
using System.Threading.Tasks;

namespace Veltalix.Mobile.TalviDor.Services.Interfaces
{
    public interface IConfigurationProvider
    {
        Task<InAppConfiguration> GetAsync(CancellationToken cancellationToken);
    }
}
