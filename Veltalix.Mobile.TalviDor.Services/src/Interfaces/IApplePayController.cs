/*
 * Contract that digitalizes a user card asynchronously and cancellably, returning the resulting
 * payment pass information.
 */
using Veltalix.Mobile.TalviDor.Models.BusinessObjects;
using Veltalix.Mobile.TalviDor.Models.GlobalParameters;
using System.Threading;
using System.Threading.Tasks;

namespace Veltalix.Mobile.TalviDor.Services.Interfaces
{
    public interface IApplePayController
    {
        Task<PaymentPassInformation> DigitalizeCardAsync(UserCard card, CancellationToken cancellationToken);
    }
}
