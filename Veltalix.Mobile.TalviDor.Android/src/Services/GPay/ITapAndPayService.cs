/*
 * Declares the wallet calls; all but StartTapAndPayAsync accept a cancellation token, and the
 * calls that open wallet screens take the current activity.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Base;
using Veltalix.Mobile.TalviDor.Models.BusinessObjects;
using Veltalix.Mobile.TalviDor.Models.Enums.Card;

namespace Veltalix.Mobile.TalviDor.Android.Services.GPay
{
    /// <summary>
    /// The device's wallet (Tap and Pay): pushing a card to it, and reading and changing its tokens.
    /// </summary>
    public interface ITapAndPayService
    {
        /// <summary>
        /// Takes one callback to run on wallet changes; UnRegisterForChanges takes none.
        /// </summary>
        void RegisterForChanges(Action callback);

        void UnRegisterForChanges();

        bool IsGoogleApiConnected();

        Task<string> StartTapAndPayAsync(ActivityBase activity, UserCard card, UserProfile userProfile, string encryptedData, int network, int serviceProvider);

        Task<string> CreateOrGetWalletIdAsync(ActivityBase activity, CancellationToken cancellationToken);

        /// <summary>
        /// A digital card is looked up by its dpan string.
        /// </summary>
        Task<DigitalCardStatus> GetDigitalCardStatusAsync(string dpan, CancellationToken cancellationToken);

        Task<bool> IsDefaultPaymentCardAsync(string dPanId, CancellationToken cancellationToken);

        Task<bool> SetAsDefaultCardAsync(ActivityBase activity, string dPanId, CancellationToken cancellationToken);

        /// <summary>
        /// Reports the outcome as a DigitalizationDeletionStatus rather than a bool.
        /// </summary>
        Task<DigitalizationDeletionStatus> DeletePaymentCardAsync(ActivityBase activity, string dPanId, CancellationToken cancellationToken);
    }
}
