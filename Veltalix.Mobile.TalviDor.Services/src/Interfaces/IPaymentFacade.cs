/*
 * Declares the facade for contactless payment cards. It exposes the service type and device
 * compatibility, and raises an event when a digital card's status changes. Cancellable
 * asynchronous calls query card status, default-card state and card visuals, set or clear the
 * default card, delete a card and navigate to payment. Login and logout hooks take a cancellation
 * token like the other asynchronous calls.
 */
using Veltalix.Mobile.TalviDor.Models.BusinessObjects;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Enums.Card;

using System;
using System.Threading;
using System.Threading.Tasks;

namespace Veltalix.Mobile.TalviDor.Services.Interfaces
{
    public interface IPaymentFacade
    {
        event EventHandler<PaymentDigitalizationEventArgs> DigitalCardStatusChanged;

        ContactLessPayment ServiceType { get; }

        bool IsDeviceCompatible { get; }

        Task NavigateToPaymentAsync(string card, CancellationToken cancellationToken);

        Task<DigitalCardStatus> GetDigitalCardStatusAsync(UserCard card, CancellationToken cancellationToken);

        Task<bool> IsDefaultCardAsync(string cardReference, CancellationToken cancellationToken);

        Task SetAsDefaultCardAsync(string cardRef, bool isDefault, CancellationToken cancellationToken);

        Task DeleteCardAsync(string cardReference, CancellationToken cancellationToken);

        Task<PaymentCardVisual> GetPaymentCardVisualAsync(UserCard card, CancellationToken cancellationToken);

        /// <summary>
        /// Unlike the other card calls, this one is synchronous and takes no cancellation token.
        /// </summary>
        string ObtainPrimaryAccountIdentifier(UserCard card);

        Task WhenUserLoginAsync(CancellationToken cancellationToken);

        Task WhenUserLogoutAsync(CancellationToken cancellationToken);
    }
}
