/*
 * Declares one cancellable asynchronous call that fetches the terms and conditions model.
 */
using Veltalix.Mobile.TalviDor.Models.DTO;
using System.Threading;
using System.Threading.Tasks;

namespace Veltalix.Mobile.TalviDor.Services.Interfaces
{
    public interface ILegalService
    {
        Task<TermsAndConditions> GetTermsAndConditionsAsync(CancellationToken ct);
    }
}
