/*
 * Keeps wallet card records in a cache, one record per card reference and contactless payment
 * type. The card reference, digital card id, tokenized card id and user are encrypted through
 * IEncryptService before saving and decrypted after reading. Each record's key is built by
 * encrypting the plain card reference again and appending the payment type name, so insert, lookup
 * and delete all start from the same derivation. Writes go through EncryptAsync and
 * CacheRepository.SaveObject with a fresh expiry, and reads go through
 * GetEncryptedWalletCardByReferenceAsync and then DecryptAsync. Updates read the decrypted record,
 * change one field and rewrite the whole record through InsertWalletCardStatusAsync, while members
 * needing another lookup id or enumeration throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Veltalix.Mobile.TalviDor.Models.CacheEntities;
using Veltalix.Mobile.TalviDor.Models.Enums.Card;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Extentions;

namespace Veltalix.Mobile.TalviDor.Services.Data.Repositories
{
    /// <summary>
    /// Couchbase wallet card repository.
    /// </summary>
    public class CouchbaseWalletCardRepository : ICouchbaseWalletCardRepository
    {
        #region members

        /// <summary>
        /// Store that every record is saved to, read from and deleted from; it also reports the
        /// document id for a key through TryGetObjectFromCache.
        /// </summary>
        private readonly CacheRepository cacheRepository;
        /// <summary>
        /// Supplies the UserIdentifier stamped on every record this class writes, so a rewrite
        /// always carries the current user rather than the stored one.
        /// </summary>
        private readonly UserRepository userRepository;
        /// <summary>
        /// Encrypts and decrypts the four protected fields and also encrypts the card reference for
        /// the record key.
        /// </summary>
        private readonly IEncryptService _encryptService;
        /// <summary>
        /// The expiry is computed on each access, so every record expires a full cache duration
        /// after it was written.
        /// </summary>
        private DateTime expirationTimeStamp => DateTimeExtensions.CreateExpirationDateTime(Convert.ToInt32(Instances.InAppConfig.CardsCacheDurationMins));

        #endregion

        #region constructors

        /// <summary>
        /// Only stores the three dependencies; nothing is checked here, so a null argument shows up
        /// only when a method first uses it.
        /// </summary>
        public CouchbaseWalletCardRepository(CacheRepository cacheRepository, UserRepository userRepository, IEncryptService encryptService)
        {
            this.cacheRepository = cacheRepository;
            this.userRepository = userRepository;
            this._encryptService = encryptService;
        }

        #endregion

        #region public methods

        /// <see cref="ICouchbaseWalletCardRepository.GetWalletCardByReferenceAsync"/>
        public async Task<WalletCardEntity> GetWalletCardByReferenceAsync(ContactLessPayment contactLessPayment, string cardReference, CancellationToken cancellationToken = default)
        {
            // The record comes back exactly as stored, with its four protected fields still
            // encrypted.
            WalletCardEntity entity = await GetEncryptedWalletCardByReferenceAsync(contactLessPayment, cardReference, cancellationToken).ConfigureAwait(false);
            // Null means no record exists under the key for this reference and payment type, and
            // no decryption is attempted.
            if (entity == null)
                return null;

            // DecryptAsync builds a new entity, so the object held by the cache stays encrypted.
            WalletCardEntity result = await DecryptAsync(contactLessPayment, entity, cancellationToken).ConfigureAwait(false);
            return result;
        }

        /// <see cref="ICouchbaseWalletCardRepository.InsertWalletCardStatusAsync"/>
        public async Task InsertWalletCardStatusAsync(ContactLessPayment contactLessPayment, string cardReference, string digitalCardId, string tokenizedCardId, short digitalCardStatus, int cardDigitalizationStatus, bool isDefaultPaymentCard, CancellationToken cancellationToken = default)
        {
            // DigitalizationOn is set to the current UTC time on every call, including calls made
            // from UpdateAsync, so any rewrite replaces the earlier timestamp.
            WalletCardEntity wCard =
                new WalletCardEntity
                {
                    CardReference = cardReference,
                    DigitalCardId = digitalCardId,
                    TokenizedCardId = tokenizedCardId,
                    DigitalizationCardStatus = cardDigitalizationStatus,
                    User = userRepository.UserIdentifier,
                    IsPaymentDefaultCard = isDefaultPaymentCard,
                    ContactLessType = (int)contactLessPayment,
                    CardStatus = digitalCardStatus,
                    DigitalizationOn = DateTime.UtcNow
                };

            // The plain entity is replaced by the encrypted copy that EncryptAsync returns; only
            // that copy is saved.
            wCard = await EncryptAsync(contactLessPayment, wCard, cancellationToken).ConfigureAwait(false);
            // The document id comes from the encrypted card reference followed by the payment type
            // name, so the same card gets one record per payment type. Every lookup and delete
            // rebuilds the id the same way; this only finds the record again if EncryptJsonAsync
            // returns the same output for the same input.
            string docId = await GetDocumentIdAsync(contactLessPayment, cardReference, cancellationToken).ConfigureAwait(false);
            // Saving under an id that already holds a record replaces it and restarts its expiry
            // from now.
            cacheRepository.SaveObject(wCard, docId, expirationTimeStamp);
        }

        /// <see cref="ICouchbaseWalletCardRepository.InsertWalletCardStatusIfNeededAsync"/>
        public async Task<bool> InsertWalletCardStatusIfNeededAsync(ContactLessPayment contactLessPayment, string cardReference, string digitalCardId, string tokenizedCardId, int cardDigitalizationStatus, bool isDefaultPaymentCard, CancellationToken cancellationToken = default)
        {
            // Reads the decrypted record so the comparison below is made on plain values.
            WalletCardEntity walletCardEntity = await GetWalletCardByReferenceAsync(contactLessPayment, cardReference, cancellationToken).ConfigureAwait(false);
            // The write is skipped only when a record exists and its digitalization status,
            // default flag, tokenized card id and digital card id all equal the arguments;
            // CardStatus is not compared. For example, a stored record identical except for the
            // default flag is rewritten and true is returned.
            if (walletCardEntity != null && walletCardEntity.DigitalizationCardStatus == cardDigitalizationStatus && 
                walletCardEntity.IsPaymentDefaultCard == isDefaultPaymentCard && walletCardEntity.TokenizedCardId == tokenizedCardId && walletCardEntity.DigitalCardId == digitalCardId)
                // nothing to do
                return false;

            // No CardStatus is given here, so the rewritten record holds whatever a new
            // WalletCardEntity starts with for it, replacing any status stored before.
            WalletCardEntity wCard =
                new WalletCardEntity
                {
                    CardReference = cardReference,
                    DigitalCardId = digitalCardId,
                    TokenizedCardId = tokenizedCardId,
                    DigitalizationCardStatus = cardDigitalizationStatus,
                    User = userRepository.UserIdentifier,
                    IsPaymentDefaultCard = isDefaultPaymentCard,
                    ContactLessType = (int)contactLessPayment,
                    DigitalizationOn = DateTime.UtcNow
                };

            wCard = await EncryptAsync(contactLessPayment, wCard, cancellationToken).ConfigureAwait(false);
            string docId = await GetDocumentIdAsync(contactLessPayment, cardReference, cancellationToken).ConfigureAwait(false);
            cacheRepository.SaveObject(wCard, docId, expirationTimeStamp);
            // True tells the caller that a record was written.
            return true;
        }

        /// <see cref="ICouchbaseWalletCardRepository.DeleteWalletCardByReferenceAsync"/>
        public async Task<string> DeleteWalletCardByReferenceAsync(ContactLessPayment contactLessPayment, string cardReference, CancellationToken cancellationToken = default)
        {
            // Reading first lets the method return null when nothing is stored, and keeps the
            // stored card reference available after the record is deleted.
            WalletCardEntity entity = await GetEncryptedWalletCardByReferenceAsync(contactLessPayment, cardReference, cancellationToken).ConfigureAwait(false);
            if (entity == null)
                return null;

            string docId = await GetDocumentIdAsync(contactLessPayment, cardReference, cancellationToken).ConfigureAwait(false);
            // The result of Delete is not checked here, because the record was just found.
            cacheRepository.Delete(docId);

            // The returned value is the reference decrypted from the record read before deletion,
            // not the cardReference argument itself.
            string result = await _encryptService.DecryptJsonAsync<string>(entity.CardReference, cancellationToken).ConfigureAwait(false);
            return result;
        }

        /// <see cref="ICouchbaseWalletCardRepository.DeleteWalletCardByReferenceIfExistsAsync"/>
        public async Task<bool> DeleteWalletCardByReferenceIfExistsAsync(ContactLessPayment contactLessPayment, string cardReference, CancellationToken cancellationToken = default)
        {
            // Builds the same id as the other methods.
            var docId = await GetDocumentIdAsync(contactLessPayment, cardReference, cancellationToken).ConfigureAwait(false);
            // No read happens first, so whether anything was removed is known only from the value
            // Delete returns.
            return cacheRepository.Delete(docId);
        }


        /// <see cref="ICouchbaseWalletCardRepository.IsCardDigitalizeAsync"/>
        public async Task<bool> IsCardDigitalizeAsync(ContactLessPayment contactLessPayment, string cardReference, CancellationToken cancellationToken)
            => await GetEncryptedWalletCardByReferenceAsync(contactLessPayment, cardReference, cancellationToken).ConfigureAwait(false) != null;

        /// <see cref="ICouchbaseWalletCardRepository.UpdateWalletCardTokenizedCardIdAsync"/>
        public Task UpdateWalletCardTokenizedCardIdAsync(ContactLessPayment contactLessPayment, string cardReference, string tokenizedCardId, CancellationToken cancellationToken)
            => UpdateAsync(contactLessPayment, cardReference, card => card.TokenizedCardId = tokenizedCardId, cancellationToken);

        /// <see cref="ICouchbaseWalletCardRepository.SetDefaultWalletCardAsync"/>
        public Task<bool> SetDefaultWalletCardAsync(ContactLessPayment contactLessPayment, string cardReference, CancellationToken cancellationToken)
            => UpdateAsync(contactLessPayment, cardReference, card => card.IsPaymentDefaultCard = true, cancellationToken);

        /// <see cref="ICouchbaseWalletCardRepository.UnsetDefaultWalletCardAsync"/>
        public Task UnsetDefaultWalletCardAsync(ContactLessPayment contactLessPayment, string cardReference, CancellationToken cancellationToken)
            => UpdateAsync(contactLessPayment, cardReference, card => card.IsPaymentDefaultCard = false, cancellationToken);

        // The records are kept under their card reference only, so the members that look cards up by another
        // id, or go through all of them, have nothing to read from.
        public Task<IReadOnlyList<WalletCardEntity>> GetWalletCardsAsync(ContactLessPayment contactLessPayment, CancellationToken cancellationToken) => throw NotKeptByReference();
        /// <summary>
        /// These members, like the one above, are not async and throw directly, so the exception is
        /// raised at the call itself rather than carried in a returned task.
        /// </summary>
        public Task<WalletCardEntity> GetWalletCardByDigitalCardIdAsync(ContactLessPayment contactLessPayment, string digitalCardId, CancellationToken cancellationToken) => throw NotKeptByReference();
        public Task<WalletCardEntity> GetWalletCardByTokenizedCardIdAsync(ContactLessPayment contactLessPayment, string tokenizedCardId, CancellationToken cancellationToken) => throw NotKeptByReference();
        public Task UpdateWalletCardDigitalizationStatusAsync(ContactLessPayment contactLessPayment, string digitalCardId, int cardDigitalizationStatus, CancellationToken cancellationToken) => throw NotKeptByReference();
        public Task UpdateWalletCardStatusAsync(ContactLessPayment contactLessPayment, string tokenizedCardId, short cardStatus, CancellationToken cancellationToken) => throw NotKeptByReference();
        public Task<string> DeleteWalletCardAsync(ContactLessPayment contactLessPayment, string tokenizedCardId, CancellationToken cancellationToken) => throw NotKeptByReference();
        public Task<WalletCardEntity> GetDefaultWalletCardAsync(ContactLessPayment contactLessPayment, CancellationToken cancellationToken) => throw NotKeptByReference();
        public Task<WalletCardEntity> GetCurrentDigitalizationAsync(ContactLessPayment contactLessPayment, CancellationToken cancellationToken) => throw NotKeptByReference();
        public Task<int> GetWalletCardCountAsync(ContactLessPayment contactLessPayment, CancellationToken cancellationToken) => throw NotKeptByReference();
        public Task WipeAllDataAsync(ContactLessPayment contactLessPayment, CancellationToken cancellationToken) => throw NotKeptByReference();
        public Task DeleteWalletCardsExceptAsync(ContactLessPayment contactLessPayment, List<string> safeDigitalCardIds, CancellationToken cancellationToken) => throw NotKeptByReference();
        public Task<bool> BackupAllAsync(ContactLessPayment contactLessPayment, CancellationToken cancellationToken) => throw NotKeptByReference();
        public Task<bool> DeleteBackupAsync(ContactLessPayment contactLessPayment, CancellationToken cancellationToken) => throw NotKeptByReference();
        public Task<IReadOnlyList<WalletCardEntity>> GetWalletCardsFromBackupAsync(ContactLessPayment contactLessPayment, CancellationToken cancellationToken) => throw NotKeptByReference();

        #endregion

        #region private methods
        /// <summary>
        /// CallerMemberName fills member with the calling member's name, so a call from
        /// GetWalletCardCountAsync yields the message "GetWalletCardCountAsync: wallet cards are
        /// kept by card reference only."
        /// </summary>
        private static NotSupportedException NotKeptByReference([System.Runtime.CompilerServices.CallerMemberName] string member = "")
            => new NotSupportedException($"{member}: wallet cards are kept by card reference only.");

        /// <summary>
        /// Changes the stored record of a card and saves it again; false when the card has no record.
        /// </summary>
        private async Task<bool> UpdateAsync(ContactLessPayment contactLessPayment, string cardReference, Action<WalletCardEntity> change, CancellationToken cancellationToken)
        {
            // Working on the decrypted copy lets change set plain values that are encrypted again
            // on the rewrite.
            WalletCardEntity card = await GetWalletCardByReferenceAsync(contactLessPayment, cardReference, cancellationToken).ConfigureAwait(false);
            if (card == null)
                return false;

            // The change only touches the in-memory copy; the cache holds the old record until the
            // next line runs.
            change(card);
            // Rewriting through InsertWalletCardStatusAsync encrypts again, rebuilds the document
            // id, restarts the expiry, and also resets DigitalizationOn to now and User to the
            // current identifier.
            await InsertWalletCardStatusAsync(contactLessPayment, cardReference, card.DigitalCardId, card.TokenizedCardId, card.CardStatus, card.DigitalizationCardStatus, card.IsPaymentDefaultCard, cancellationToken).ConfigureAwait(false);
            // SetDefaultWalletCardAsync passes this flag on; the other wrappers expose the result
            // only as a plain Task. Only this card's record changes, so other cards keep their
            // default flag.
            return true;
        }
        /// <summary>
        /// The id the cache keeps a card's record under: the one TryGetObjectFromCache derives from
        /// the encrypted card reference and the payment type name, where
        /// GetEncryptedWalletCardByReferenceAsync reads the record.
        /// </summary>
        private async Task<string> GetDocumentIdAsync(ContactLessPayment contactLessPayment, string cardReference, CancellationToken cancellationToken)
        {
            // Uses the same encryption and key format as GetEncryptedWalletCardByReferenceAsync so
            // that both reach the same entry.
            var encryptedCardReference = await _encryptService.EncryptJsonAsync<string>(cardReference, cancellationToken).ConfigureAwait(false);
            // The entity output is discarded and only the document id the cache reports for the
            // key is returned; the last argument is the same string the read path passes.
            cacheRepository.TryGetObjectFromCache($"{encryptedCardReference}{contactLessPayment.ToString()}", out WalletCardEntity _, out string docId, "GetEncryptedWalletCardByReferenceAsync");
            return docId;
        }

        private async Task<WalletCardEntity> GetEncryptedWalletCardByReferenceAsync(ContactLessPayment contactLessPayment, string cardReference, CancellationToken cancellationToken)
        {
            var encryptedCardReference = await _encryptService.EncryptJsonAsync<string>(cardReference, cancellationToken).ConfigureAwait(false);
            // The key is the encrypted reference with the enum member's name appended, so an
            // encrypted reference E and a payment type named P give the key EP.
            var docId = $"{encryptedCardReference}{contactLessPayment.ToString()}";
            // The document id output is discarded; callers treat a null entity as no record.
            cacheRepository.TryGetObjectFromCache(docId, out WalletCardEntity walletEntity, out _, "GetEncryptedWalletCardByReferenceAsync");
            return walletEntity;
        }

        private async Task<WalletCardEntity> DecryptAsync(ContactLessPayment contactLessPayment, WalletCardEntity walletCardEntity, CancellationToken cancellationToken)
        {
            // All four decryptions are started before any is awaited, so they run at the same
            // time.
            var cardReferenceDecryptTask = _encryptService.DecryptJsonAsync<string>(walletCardEntity.CardReference, cancellationToken);
            var digitalCardIdDecryptTask = _encryptService.DecryptJsonAsync<string>(walletCardEntity.DigitalCardId, cancellationToken);
            var tokenizedCardIdDecryptTask = _encryptService.DecryptJsonAsync<string>(walletCardEntity.TokenizedCardId, cancellationToken);
            var userDecryptTask = _encryptService.DecryptJsonAsync<string>(walletCardEntity.User, cancellationToken);

            // If any decryption fails, WhenAll faults and the exception reaches the caller without
            // a partly decrypted entity.
            await Task.WhenAll(cardReferenceDecryptTask, digitalCardIdDecryptTask, tokenizedCardIdDecryptTask, userDecryptTask).ConfigureAwait(false);

            // The tasks have already finished, so these awaits only collect their results.
            string cardReferenceDecrypted = await cardReferenceDecryptTask.ConfigureAwait(false);
            string digitalCardIdDecrypted = await digitalCardIdDecryptTask.ConfigureAwait(false);
            string tokenizedCardIdDecrypted = await tokenizedCardIdDecryptTask.ConfigureAwait(false);
            string user = await userDecryptTask.ConfigureAwait(false);

            // Status fields, default flag and timestamp are stored unencrypted and copied as they
            // are, while ContactLessType comes from the parameter rather than the stored value.
            var result =
                new WalletCardEntity
                {
                    CardReference = cardReferenceDecrypted,
                    DigitalCardId = digitalCardIdDecrypted,
                    TokenizedCardId = tokenizedCardIdDecrypted,
                    User = user,
                    CardStatus = walletCardEntity.CardStatus,
                    DigitalizationCardStatus = walletCardEntity.DigitalizationCardStatus,
                    IsPaymentDefaultCard = walletCardEntity.IsPaymentDefaultCard,
                    ContactLessType = (int)contactLessPayment,
                    DigitalizationOn = walletCardEntity.DigitalizationOn,
                };

            // The input entity is left unchanged; the caller gets a separate plain copy.
            return result;
        }

        private async Task<WalletCardEntity> EncryptAsync(ContactLessPayment contactLessPayment, WalletCardEntity walletCardEntity, CancellationToken cancellationToken)
        {
            var cardReferenceEncryptTask = _encryptService.EncryptJsonAsync<string>(walletCardEntity.CardReference, cancellationToken);
            var digitalCardIdEncryptTask = _encryptService.EncryptJsonAsync<string>(walletCardEntity.DigitalCardId, cancellationToken);
            // A null TokenizedCardId is encrypted as an empty string, so a stored record never
            // holds null in that field.
            var tokenizedCardIdEncryptTask = _encryptService.EncryptJsonAsync<string>(walletCardEntity.TokenizedCardId ?? string.Empty, cancellationToken);
            // The user is lowercased before encryption, so the stored user is the lowercased
            // identifier; a null user passes null on to EncryptJsonAsync.
            var userEncryptTask = _encryptService.EncryptJsonAsync<string>(walletCardEntity.User?.ToLower(), cancellationToken);

            // As in DecryptAsync, any failed encryption faults the whole call and nothing is
            // returned.
            await Task.WhenAll(cardReferenceEncryptTask, digitalCardIdEncryptTask, tokenizedCardIdEncryptTask, userEncryptTask).ConfigureAwait(false);

            string cardReferenceEncrypted = await cardReferenceEncryptTask.ConfigureAwait(false);
            string digitalCardIdEncrypted = await digitalCardIdEncryptTask.ConfigureAwait(false);
            string tokenizedCardIdEncrypted = await tokenizedCardIdEncryptTask.ConfigureAwait(false);
            string user = await userEncryptTask.ConfigureAwait(false);

            // A new entity is returned, so the caller's plain entity, such as UpdateAsync's
            // decrypted copy, is not altered.
            var result =
                new WalletCardEntity
                {
                    CardReference = cardReferenceEncrypted,
                    DigitalCardId = digitalCardIdEncrypted,
                    TokenizedCardId = tokenizedCardIdEncrypted,
                    User = user,
                    CardStatus = walletCardEntity.CardStatus,
                    DigitalizationCardStatus = walletCardEntity.DigitalizationCardStatus,
                    IsPaymentDefaultCard = walletCardEntity.IsPaymentDefaultCard,
                    ContactLessType = (int)contactLessPayment,
                    DigitalizationOn = walletCardEntity.DigitalizationOn,
                };

            return result;
        }
        #endregion
    }
}
