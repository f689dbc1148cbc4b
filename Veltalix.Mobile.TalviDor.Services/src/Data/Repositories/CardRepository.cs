/*
 * Serves a user's cards, product balances and card transactions from a local cache when a stored
 * copy is found, and otherwise fetches them over HTTP and caches what comes back. Card actions
 * such as block, activate, suspend and renew go straight to the HTTP card service for the current
 * user. Each read method asks the cache under its own key name and gets back a document id, which
 * the matching private HTTP method reuses to save fresh data under that same document. The last
 * card list that was read is kept in a field. The by-reference lookups search that field without
 * another request, so GetUserCards must have been called before them.
 */
using Veltalix.Mobile.TalviDor.Models.BusinessObjects;
using Veltalix.Mobile.TalviDor.Models.DTO.Card;
using Veltalix.Mobile.TalviDor.Models.DTO.Product;
using Veltalix.Mobile.TalviDor.Models.DTO.Response;
using Veltalix.Mobile.TalviDor.Models.DTO;
using Veltalix.Mobile.TalviDor.Models.Enums.Card;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Helpers;
using Veltalix.Mobile.TalviDor.Services.Data.Http;
using Veltalix.Mobile.TalviDor.Services.Extentions;
using Veltalix.Mobile.TalviDor.Services.Global;
using Veltalix.Mobile.TalviDor.Services.ObjectAdapters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Veltalix.Mobile.TalviDor.Services.Data.Repositories
{
    public class CardRepository
    {
        private readonly HttpCardService httpCardService;
        private readonly PartnersHttpService httpPartnersService;
        private readonly UserRepository userRepository;
        private readonly CacheRepository cacheRepository;

        /// <summary>
        /// List of User's cards (virtual)
        /// </summary>
        private List<UserCard> userCards;

        public CardRepository(
            HttpCardService httpCardService,
            PartnersHttpService httpPartnersService,
            UserRepository userRepository,
            CacheRepository cacheRepository)
        {
            this.httpCardService = httpCardService;
            this.httpPartnersService = httpPartnersService;
            this.userRepository = userRepository;
            this.cacheRepository = cacheRepository;
        }

        /// <summary>
        /// Passing withDigitalization as true skips the cache entirely, both for reading here and
        /// for saving in GetUserCardsFromHttp, so digitalization data never lands in the cached
        /// card list.
        /// </summary>
        public async Task<ResponseContainer<List<UserCard>>> GetUserCards(bool withDigitalization = false)
        {
            var container = new ResponseContainer<List<UserCard>>();
            string CacheDocId = null;

            // The && short-circuits, so with withDigitalization true the cache is never queried
            // and CacheDocId stays null. That is harmless only because GetUserCardsFromHttp does
            // not save in that case.
            if (!withDigitalization &&
                cacheRepository.TryGetObjectFromCache(
                userRepository?.UserIdentifier,
                out List<UserCard> cachedUserCards,
                out CacheDocId,
                "GetUserCards"))
            {
                container.Data = cachedUserCards;
                userCards = cachedUserCards;

                return container;
            }

            // The HTTP container replaces the local one, so any errors it carries are kept and
            // extended below.
            container = await GetUserCardsFromHttp(CacheDocId, withDigitalization);

            // Data is null both after an HTTP error and after an empty card list, since
            // GetUserCardsFromHttp only sets Data when at least one card came back. Clearing
            // userCards keeps the by-reference lookups from returning cards from an earlier read.
            if (container.Data is null)
            {
                container.Errors.Add(new AppError
                {
                    Name = "No cache data.",
                    Detail = "Get Card can't be obtained from cache."
                });
                userCards?.Clear();
            }
            else
            {
                userCards = container.Data;
            }

            return container;
        }

        public async Task<ResponseContainer<IReadOnlyList<ProductBalance>>> GetProductBalances()
        {
            var container = new ResponseContainer<IReadOnlyList<ProductBalance>>();

            // The out document id is filled whether or not the lookup succeeds, and it is
            // forwarded so fetched balances are saved under the same cache document.
            if (cacheRepository.TryGetObjectFromCache(
                userRepository?.UserIdentifier,
                out List<ProductBalance> cachedproductBalances,
                out var CacheDocId,
                "GetProductBalances"))
            {
                container.Data = cachedproductBalances;

                return container;
            }

            container = await GetProductsBalancesFromHttp(CacheDocId);

            if (container.Data is null)
            {
                container.Errors.Add(new AppError
                {
                    Name = "No cache data.",
                    Detail = "Get product Balance can't be gets from cache."
                });
            }

            return container;
        }

        public async Task<ResponseContainer<IReadOnlyList<CardTransactionDto>>> GetTransactions(
            WalletProductCode productCode = WalletProductCode.UNKNOWN,
            bool shouldNotUseCache = false)
        {
            var container = new ResponseContainer<IReadOnlyList<CardTransactionDto>>();

            // The cache is queried even when shouldNotUseCache is true, because the out document
            // id is still needed to save the fresh HTTP result. Only the && order decides that the
            // cached data is then ignored.
            if (cacheRepository.TryGetObjectFromCache(
                userRepository?.UserIdentifier,
                out List<CardTransactionDto> cachedCardTransactions,
                out var CacheDocId,
                "GetTransactions") && !shouldNotUseCache)
            {
                container.Data = cachedCardTransactions;
            }
            else
            {
                container = await GetTransactionsFromHttp(CacheDocId);
            }

            // With no data, there is nothing to filter, so the container is returned with whatever
            // errors it holds.
            if (container.Data is null)
            {
                return container;
            }

            // For example, three transactions with product codes A, B, A become two entries: A
            // holding the first and third transactions in their original order, and B holding the
            // second.
            var dictionariesOfTransactions = SortCardTransaction(container.Data);

            // A productCode of UNKNOWN, or one with no transactions, yields an empty list rather
            // than the unfiltered list. Callers must name a specific product to get any rows.
            if (productCode != WalletProductCode.UNKNOWN &&
                dictionariesOfTransactions.ContainsKey(productCode))
            {
                container.Data = dictionariesOfTransactions[productCode];
            }
            else
            {
                container.Data = new List<CardTransactionDto>();
            }

            return container;
        }

        public async Task<ResponseContainer<DigitalizationData>> DigitalizeCard(
            string cardReference,
            CardDigitalization cardDigitalization)
        {
            var container = new ResponseContainer<DigitalizationData>();
            var cacheKeyPostFix = BuildDbDocumentIdStringPartBasedCardDigitalization(userRepository.UserIdentifier, cardReference, cardDigitalization);

            // Digitalization results are always fetched fresh; nothing in this method reads or
            // writes the cache.
            container = await GetDigitalizeCardFromHttp(cardReference, cardDigitalization);

            if (container.Data is null)
            {
                container.Errors.Add(new AppError
                {
                    Name = "No cache data.",
                    Detail = "Get card digitalization can't be obtined from cache."
                });
            }

            return container;
        }

        public Task<ResponseContainer<bool>> BlockCard(string niss, string reason, string csn)
        {
            // Arguments are forwarded in the service's own order (user, csn, niss, reason), which
            // differs from this method's parameter order.
            return httpCardService.BlockCard(userRepository.UserIdentifier, csn, niss, reason);
        }

        public Task<ResponseContainer<bool>> ActivateCard(string productRef, string activateCode, string csn)
        {
            // The service takes the user id first, then productRef, csn and the activation code,
            // so csn moves ahead of activateCode.
            return httpCardService.ActivateCard(userRepository.UserIdentifier, productRef, csn, activateCode);
        }

        public Task<ResponseContainer<bool>> SuspendCard(string productRef, string suspendCode, string csn)
        {
            // Same reordering as ActivateCard: user, productRef, csn, then the suspend code.
            return httpCardService.SuspendCard(userRepository.UserIdentifier, productRef, csn, suspendCode);
        }

        public Task<ResponseContainer<bool>> RenewCardTransaction(string productRef, string csn, string originalEcreditRef)
        {
            // The user id is prepended; the other three arguments keep their order.
            return httpCardService.RenewCardTransaction(userRepository.UserIdentifier, productRef, csn, originalEcreditRef);
        }

        #region Private methods

        /// <summary>
        /// Groups transactions by the enum that ProductHelper.ToEnum derives from each
        /// transaction's string product code. Each list keeps the input order, and the first
        /// transaction of a code creates that code's list.
        /// </summary>
        private static Dictionary<WalletProductCode, List<CardTransactionDto>> SortCardTransaction(IEnumerable<CardTransactionDto> cardTransactions)
        {
            var dictionary = new Dictionary<WalletProductCode, List<CardTransactionDto>>();

            for (int i = 0, transactionCount = cardTransactions.Count(); i < transactionCount; i++)
            {
                var transaction = cardTransactions.ElementAt(i);
                var productCode = ProductHelper.ToEnum(transaction.ProductCode);

                if (!dictionary.ContainsKey(productCode))
                {
                    dictionary.Add(productCode, new List<CardTransactionDto> { transaction });
                }
                else
                {
                    dictionary[productCode].Add(transaction);
                }
            }

            return dictionary;
        }

        private string BuildDbDocumentIdStringPartBasedCardDigitalization(string user, string cardRef, CardDigitalization cardDigitalization)
        {
            // Parts are appended only when present. For user "u1", card "c9", ApplePay and nonce
            // "n", the result is "card:u1::c9::payment:apple:n", with doubled colons where the
            // user and card segments meet.
            var dbDocumentIdBuilder = new StringBuilder("card");

            if (!string.IsNullOrEmpty(user))
            {
                dbDocumentIdBuilder.Append($":{user}:");
            }

            if (!string.IsNullOrEmpty(cardRef))
            {
                dbDocumentIdBuilder.Append($":{cardRef}:");
            }

            if (cardDigitalization is not null)
            {
                // At most one of the three wallet checks matches. Any other wallet value adds no
                // payment segment.
                if (cardDigitalization.Wallet == ContactLessPayment.None)
                {
                    dbDocumentIdBuilder.Append(":payment:none");
                }

                if (cardDigitalization.Wallet == ContactLessPayment.ApplePay)
                {
                    dbDocumentIdBuilder.Append(":payment:apple");
                }

                if (cardDigitalization.Wallet == ContactLessPayment.GooglePay)
                {
                    dbDocumentIdBuilder.Append(":payment:google");
                }

                if (!string.IsNullOrEmpty(cardDigitalization.Nonce))
                {
                    dbDocumentIdBuilder.Append($":{cardDigitalization.Nonce}");
                }

                if (!string.IsNullOrEmpty(cardDigitalization.NonceSignature))
                {
                    dbDocumentIdBuilder.Append($":{cardDigitalization.NonceSignature}");
                }

                // Certificates are appended with a trailing colon and no leading separator, so the
                // first one runs directly on from the nonce or signature text. Empty entries are
                // skipped.
                if (cardDigitalization.WspCertificates is not null && cardDigitalization.WspCertificates.Length != 0)
                {
                    foreach (string certificate in cardDigitalization.WspCertificates)
                    {
                        if (!string.IsNullOrEmpty(certificate))
                        {
                            dbDocumentIdBuilder.Append(certificate + ":");
                        }
                    }
                }
            }

            return dbDocumentIdBuilder.ToString();
        }

        private async Task<ResponseContainer<DigitalizationData>> GetDigitalizeCardFromHttp(
           string cardReference,
           CardDigitalization cardDigitalization)
        {
            var container = new ResponseContainer<DigitalizationData>();

            var innerContainer = await httpCardService.DigitalizeCard(
                cardReference,
                userRepository.UserIdentifier,
                cardDigitalization);

            // Only a successful response with data is adapted. A response with no error but null
            // data leaves the container with neither data nor errors.
            if (!innerContainer.HasError && innerContainer.Data is not null)
            {
                container.Data = new DigitalizationDataAdapter().Adapt(innerContainer.Data);
            }
            else
            {
                container.Errors.AddRange(innerContainer.Errors);
            }

            return container;
        }

        private async Task<ResponseContainer<List<UserCard>>> GetUserCardsFromHttp(
            string listDocumentId,
            bool withDigitalization = true)
        {
            // Starts empty so that an empty or failed response leaves Data null, which
            // GetUserCards treats as "no cards".
            var container = new ResponseContainer<List<UserCard>>();

            var responseContainer = await httpCardService.GetUserCards(
                userRepository.UserIdentifier,
                withDigitalization);

            // On error only the errors are copied. Data stays null and nothing is cached.
            if (responseContainer.HasError)
            {
                container.Errors.AddRange(responseContainer.Errors);

                return container;
            }

            // An empty list is treated like no data: it is neither adapted nor cached.
            if (responseContainer.Data is not null && responseContainer.Data.Count > 0)
            {
                container.Data = new UserCardObjectAdapter().Adapt(responseContainer.Data);
                // The expiry comes from the configured CardsCacheDurationMins, converted to an int
                // and passed to the CreateExpirationDateTime extension.
                var expirationDateTime = Convert.ToInt32(Instances.InAppConfig.CardsCacheDurationMins).CreateExpirationDateTime();

                // shouldn't save cache when digitalization, only save normal result.
                if (!withDigitalization)
                {
                    // The card list is saved under the document id returned by the earlier cache
                    // lookup in GetUserCards.
                    cacheRepository.SaveObject(container.Data, listDocumentId, expirationDateTime);
                }
            }

            return container;
        }

        private async Task<ResponseContainer<IReadOnlyList<ProductBalance>>> GetProductsBalancesFromHttp(string listDocumentId)
        {
            var productsWithProductBalance = await httpCardService.GetProductsBalances(userRepository.UserIdentifier);
            if (productsWithProductBalance.HasError)
            {
                // The service container is returned unchanged, errors included. No separate
                // container is built, unlike the card path.
                return productsWithProductBalance;
            }

            // Empty balance lists are not cached, so the next call goes back to HTTP.
            if (productsWithProductBalance.Data is not null && productsWithProductBalance.Data.Count > 0)
            {
                // The expiry uses its own setting, BalanceCacheDurationMins, independent of the
                // card and transaction durations.
                var expirationDateTime = Convert.ToInt32(Instances.InAppConfig.BalanceCacheDurationMins).CreateExpirationDateTime();

                cacheRepository.SaveObject(productsWithProductBalance.Data, listDocumentId, expirationDateTime);
            }

            return productsWithProductBalance;
        }

        private async Task<ResponseContainer<IReadOnlyList<CardTransactionDto>>> GetTransactionsFromHttp(string listDocumentId)
        {
            var responseContainer = await httpCardService.GetTransactions(userRepository.UserIdentifier);
            if (responseContainer.HasError)
            {
                return responseContainer;
            }

            // Unlike balances, an empty but non-null transaction list is cached. Later calls then
            // serve it from the cache until it expires.
            if (responseContainer.Data is not null)
            {
                // The expiry uses TransactionsCacheDurationMins, converted the same way as the
                // other cache durations.
                var expirationDateTime = Convert.ToInt32(Instances.InAppConfig.TransactionsCacheDurationMins).CreateExpirationDateTime();

                cacheRepository.SaveObject(responseContainer.Data, listDocumentId, expirationDateTime);
            }

            return responseContainer;
        }

        /// <summary>
        /// Get User card with card reference
        /// </summary>
        /// <param name="cardRef"></param>
        /// <returns>UserCard</returns>
        public async Task<UserCard> GetUserCardByCardReferenceAsync(string cardRef)
        {
            // Searches the userCards field from the last GetUserCards call by matching Csn against
            // cardRef, and returns null when no card matches. Task.FromResult only wraps this
            // synchronous lookup.
            return await Task.FromResult(userCards.FirstOrDefault(uc => uc.Csn == cardRef));
        }

        /// <summary>
        /// Method that get CardDigitalization Data
        /// </summary>
        /// <param name="cardClass"></param>
        /// <param name="cardRef"></param>
        /// <param name="digitalizationWallet"></param>
        /// <returns>DigitalizationData</returns>
        public Task<DigitalizationData> GetCardDigitalizationDataAsync(
            string cardClass,
            string cardRef,
            CardDigitalization digitalizationWallet)
        {
            return Task.FromResult(new DigitalizationData
            {
                AuthenticationData = "AuthenticationData",
                EncryptedPassData = "EncryptedPassData",
                EphemeralPublicKey = "EphemeralPublicKey"
            });
        }

        /// <summary>
        /// Get user card by card reference
        /// </summary>
        /// <param name="cardRef"></param>
        /// <returns>UserCard with the corresponding card reference</returns>
        public async Task<UserCard> GetCardByCardReferenceAsync(string cardRef)
        {
            // Performs the same Csn lookup over the cached userCards list as
            // GetUserCardByCardReferenceAsync, so both methods return the same card for a given
            // reference.
            return await Task.FromResult(userCards.FirstOrDefault(uc => uc.Csn == cardRef));
        }
        #endregion
    }
}
