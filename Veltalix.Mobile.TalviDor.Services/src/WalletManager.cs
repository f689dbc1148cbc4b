/*
 * Loads the user's cards and product balances from the card repository and keeps them as wallet
 * state. Initialize must run first: it picks an analytics user id from card CSNs and notes whether
 * any card awaits activation. It also rebuilds the product dictionary and the supported-reference
 * list and sets a balance state. SelectProduct and ReleaseProduct then set or clear the current
 * product, and IsProductSupported checks the list built during Initialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Veltalix.Mobile.TalviDor.Models.BusinessObjects;
using Veltalix.Mobile.TalviDor.Models.DTO;
using Veltalix.Mobile.TalviDor.Models.DTO.Product;
using Veltalix.Mobile.TalviDor.Models.DTO.Response;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Enums.Card;
using Veltalix.Mobile.TalviDor.Models.Helpers;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Microsoft.AppCenter;

namespace Veltalix.Mobile.TalviDor.Services
{
    public class WalletManager : IWalletManager
    {
        private readonly CardRepository _cardRepository;
        private readonly IUniverseAssetsProvider _universeAssetsProvider;
        private readonly IAnalyticsService _analyticsService;

        /// <summary>
        /// Analytics user id sent when no card supplies a CSN.
        /// </summary>
        private const string noCardAppCenterUserIdPlaceholder = "nocard";

        /// <summary>
        /// Reset to false at the start of each Initialize.
        /// </summary>
        private bool _userHasACardToActivate = false;

        public bool UserHasACardToActivate => _userHasACardToActivate;
        public WalletProduct CurrentProduct { get; private set; }
        public Dictionary<WalletProductCode, WalletProduct> Products { get; private set; }
        public BalanceState ProductsBalanceState { get; private set; }
        public List<string> SupportedProductRefs { get; private set; }

        public WalletManager(CardRepository cardRepository, IUniverseAssetsProvider universeAssetsProvider, IAnalyticsService analyticsService)
        {
            _cardRepository = cardRepository ?? throw new ArgumentNullException(nameof(cardRepository));
            _universeAssetsProvider = universeAssetsProvider ?? throw new ArgumentNullException(nameof(universeAssetsProvider));
            _analyticsService = analyticsService ?? throw new ArgumentNullException(nameof(analyticsService));
            Products = new Dictionary<WalletProductCode, WalletProduct>();
            SupportedProductRefs = new List<string>();
        }

        public async Task Initialize()
        {
            var tempConstructedAppCenterUserId = noCardAppCenterUserIdPlaceholder; //In E2E, initially there will be no user cards, so analytics have to track it nonetheless for product and payment analytics; for Universe new users nocard is a correct value as they have no cards and no value to identify them

            _userHasACardToActivate = false;

            // All cards
            var resultGetUserCards = await _cardRepository.GetUserCards(false);
            // With an error, a null list or an empty list, neither analytics id is set, not even
            // to the placeholder.
            if (!resultGetUserCards.HasError && resultGetUserCards.Data != null && resultGetUserCards.Data.Count > 0)
            {
                foreach (UserCard userCard in resultGetUserCards.Data)
                {
                    if (userCard != null)
                    {
                        // The first card with a CSN sets the id; a later card replaces it only if
                        // Activated, Activating or Blocked, so the last such card wins. Example:
                        // cards A (other status), B (Activated), C (Blocked) give C, and A alone
                        // gives A.
                        if (!string.IsNullOrEmpty(userCard.Csn))
                        {
                            if (tempConstructedAppCenterUserId == noCardAppCenterUserIdPlaceholder)
                            {
                                tempConstructedAppCenterUserId = userCard.Csn; // At least one valid CSN is valid for all other cards
                            }
                            else
                            {
                                if (userCard.Status == UserCardStatus.Activated
                                || userCard.Status == UserCardStatus.Activating
                                || userCard.Status == UserCardStatus.Blocked)
                                {
                                    tempConstructedAppCenterUserId = userCard.Csn;
                                }
                            }
                        }

                        //Save user having a card to activate
                        if (userCard.Status == UserCardStatus.ToActivateByWeb || userCard.Status == UserCardStatus.ToActivateByPhone)
                        {
                            _userHasACardToActivate = true;
                            // Stops the scan at the first card awaiting activation, so later cards
                            // no longer affect the analytics id.
                            break;
                        }
                    }
                }

                // App Center and the analytics service receive the same id.
                AppCenter.SetUserId(tempConstructedAppCenterUserId);
                _analyticsService.SetUserId(tempConstructedAppCenterUserId);
            }

            // Products
            var resultGetProductBalances = await _cardRepository.GetProductBalances();
            // Cleared before the result is checked, so a failed fetch leaves no products;
            // CurrentProduct is not reset here and keeps any product selected from an earlier
            // load.
            Products.Clear();
            SupportedProductRefs.Clear();
            if (!resultGetProductBalances.HasError && resultGetProductBalances.Data != null)
            {
                var nbProducts = resultGetProductBalances.Data.Count;
                for (int index = 0; index < nbProducts; index++)
                {
                    var productBalance = resultGetProductBalances.Data[index];
                    var productEnum = productBalance.Code.ToEnum();
                    // Entries whose code maps to an enum value already present are skipped, so the
                    // first balance for each product wins.
                    if (!Products.ContainsKey(productEnum))
                    {
                        Products.Add(productEnum, new WalletProduct(productBalance, _universeAssetsProvider.GetBeUniverseAssets(productEnum)));
                        SupportedProductRefs.Add(productEnum.ToString());
                    }
                }

                // A successful but empty list gives NoCredit, not Error.
                if (Products.Any())
                {
                    ProductsBalanceState = BalanceState.Ok;
                }
                else
                {
                    ProductsBalanceState = BalanceState.NoCredit;
                }
            }
            else
            {
                ProductsBalanceState = BalanceState.Error;
            }
        }

        /// <summary>
        /// Unknown codes are ignored and the current product stays as it was.
        /// </summary>
        public void SelectProduct(WalletProductCode productCode)
        {
            if (Products.ContainsKey(productCode))
            {
                CurrentProduct = Products[productCode];
            }
        }

        public void ReleaseProduct()
        {
            CurrentProduct = null;
        }

        /// <summary>
        /// Compares enum names as strings against the list filled by Initialize, so before
        /// Initialize this returns false.
        /// </summary>
        public bool IsProductSupported(WalletProductCode productCode) => SupportedProductRefs.Contains(productCode.ToString());
    }
}
