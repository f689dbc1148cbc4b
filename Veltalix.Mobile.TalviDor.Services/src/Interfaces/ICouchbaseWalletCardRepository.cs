/*
 * Contract for persisting wallet card records, where every method takes a ContactLessPayment value
 * that scopes the data it works on. Cards are looked up by card reference, digital card id or
 * tokenized card id. Inserts carry a digitalization status, a card status and a default-payment
 * flag. Besides single-card reads and updates, it covers the default card, counts, a full wipe,
 * bulk deletion and a backup set that can be written, read and deleted. Every call is asynchronous
 * and cancellable.
 */
using Veltalix.Mobile.TalviDor.Models.CacheEntities;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Veltalix.Mobile.TalviDor.Models.Enums.Card;

namespace Veltalix.Mobile.TalviDor.Services.Interfaces
{
    public interface ICouchbaseWalletCardRepository
    {
        Task<bool> IsCardDigitalizeAsync(ContactLessPayment contactLessPayment, string cardReference, CancellationToken cancellationToken);

        Task<IReadOnlyList<WalletCardEntity>> GetWalletCardsAsync(ContactLessPayment contactLessPayment, CancellationToken cancellationToken);

        Task<WalletCardEntity> GetWalletCardByReferenceAsync(ContactLessPayment contactLessPayment, string cardReference, CancellationToken cancellationToken);

        Task<WalletCardEntity> GetWalletCardByDigitalCardIdAsync(ContactLessPayment contactLessPayment, string digitalCardId, CancellationToken cancellationToken);

        Task<WalletCardEntity> GetWalletCardByTokenizedCardIdAsync(ContactLessPayment contactLessPayment, string tokenizedCardId, CancellationToken cancellationToken);

        /// <summary>
        /// Takes the digital card status explicitly, whereas the IfNeeded variant below omits it
        /// and returns a bool.
        /// </summary>
        Task InsertWalletCardStatusAsync(ContactLessPayment contactLessPayment, string cardReference, string digitalCardId, string tokenizedCardId, short digitalCardStatus, int cardDigitalizationStatus, bool isDefaultPaymentCard, CancellationToken cancellationToken);

        Task<bool> InsertWalletCardStatusIfNeededAsync(ContactLessPayment contactLessPayment, string cardReference, string digitalCardId, string tokenizedCardId, int cardDigitalizationStatus, bool isDefaultPaymentCard, CancellationToken cancellationToken);

        Task UpdateWalletCardDigitalizationStatusAsync(ContactLessPayment contactLessPayment, string digitalCardId, int cardDigitalizationStatus, CancellationToken cancellationToken);

        Task UpdateWalletCardStatusAsync(ContactLessPayment contactLessPayment, string tokenizedCardId, short cardStatus, CancellationToken cancellationToken);

        Task UpdateWalletCardTokenizedCardIdAsync(ContactLessPayment contactLessPayment, string cardReference, string tokenizedCardId, CancellationToken cancellationToken);

        Task<string> DeleteWalletCardAsync(ContactLessPayment contactLessPayment, string tokenizedCardId, CancellationToken cancellationToken);

        Task<string> DeleteWalletCardByReferenceAsync(ContactLessPayment contactLessPayment, string cardReference, CancellationToken cancellationToken);

        /// <summary>
        /// Returns a bool, unlike DeleteWalletCardByReferenceAsync, which returns a string.
        /// </summary>
        Task<bool> DeleteWalletCardByReferenceIfExistsAsync(ContactLessPayment contactLessPayment, string cardReference, CancellationToken cancellationToken);

        Task<bool> SetDefaultWalletCardAsync(ContactLessPayment contactLessPayment, string cardReference, CancellationToken cancellationToken);

        Task UnsetDefaultWalletCardAsync(ContactLessPayment contactLessPayment, string cardReference, CancellationToken cancellationToken);

        Task<WalletCardEntity> GetDefaultWalletCardAsync(ContactLessPayment contactLessPayment, CancellationToken cancellationToken);

        Task<WalletCardEntity> GetCurrentDigitalizationAsync(ContactLessPayment contactLessPayment, CancellationToken cancellationToken);

        Task<int> GetWalletCardCountAsync(ContactLessPayment contactLessPayment, CancellationToken cancellationToken);

        Task WipeAllDataAsync(ContactLessPayment contactLessPayment, CancellationToken cancellationToken);

        /// <summary>
        /// The list holds the digital card ids to keep.
        /// </summary>
        Task DeleteWalletCardsExceptAsync(ContactLessPayment contactLessPayment, List<string> safeDigitalCardIds, CancellationToken cancellationToken);

        /// <summary>
        /// Backup writing, backup deletion and backup reading share the same ContactLessPayment
        /// scope; the first two return a bool.
        /// </summary>
        Task<bool> BackupAllAsync(ContactLessPayment contactLessPayment, CancellationToken cancellationToken);

        Task<bool> DeleteBackupAsync(ContactLessPayment contactLessPayment, CancellationToken cancellationToken);

        Task<IReadOnlyList<WalletCardEntity>> GetWalletCardsFromBackupAsync(ContactLessPayment contactLessPayment, CancellationToken cancellationToken);
    }
}
