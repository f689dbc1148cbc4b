/*
 * Contract for a disposable controller whose StartAsync runs a digitalization and returns payment
 * pass information.
 */
using Veltalix.Mobile.TalviDor.Models.GlobalParameters;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Veltalix.Mobile.TalviDor.Services.Interfaces
{
    public interface IApplePayDigitalizationController : IDisposable
    {
        Task<PaymentPassInformation> StartAsync(CancellationToken cancellationToken);
    }
}
