/*
 * Supplies terms and conditions as a newly constructed TermsAndConditions, without using the
 * cancellation token.
 */
using Veltalix.Mobile.TalviDor.Models.DTO;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using System.Threading;
using System.Threading.Tasks;

namespace Veltalix.Mobile.TalviDor.Services
{
    public class LegalService : ILegalService
    {
        public LegalService()
        {
        }

        public async Task<TermsAndConditions> GetTermsAndConditionsAsync(CancellationToken ct)
        {
            // Nothing is awaited, so the returned task is already completed.
            return new TermsAndConditions();
        }
    }
}
