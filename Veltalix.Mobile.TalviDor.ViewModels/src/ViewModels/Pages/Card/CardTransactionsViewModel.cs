/*
 * Shows one product's balance and transactions, and can renew a transaction first when the page
 * was opened with an affirmative yes/no decision. SetNavigationData must run before LoadDataAsync,
 * because it stores the decision that LoadDataAsync reads. LoadDataAsync loads the balance through
 * the base class, renews the transaction if the stored decision says yes, and then fills Items
 * from the card repository. A renewal sets a one-shot flag so that the next transactions request
 * skips the cache. The refresh command reruns the same LoadDataAsync.
 */
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.DTO.Card;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Enums.Card;
using Veltalix.Mobile.TalviDor.Models.DTO.Response;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.Parameters;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Base;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Card;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static Veltalix.Mobile.TalviDor.Services.Instances;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Card
{
    public class CardTransactionsViewModel : SoldeViewModelBase
    {
        private readonly CardRepository _cardRepository;
        private readonly IWalletManager _walletManager;
        private readonly IUniverseManager universeManager;
        private readonly IAnalyticsService _analyticsService;
        private AsyncCommand _refreshCommand;

        private bool shouldDisplayExpiration;

        /// <summary>
        /// Null when the last navigation parameter was missing or was not a YesNoParameter.
        /// </summary>
        private YesNoParameter _prolongDecision;
        /// <summary>
        /// One-shot flag: it is set after a successful renewal and cleared as soon as
        /// LoadTransactions has issued its request.
        /// </summary>
        private bool _shouldNotUseCacheForTransactions;

        /// <summary>
        /// Cleared and refilled in place by LoadTransactions, which then raises a change for this
        /// property, because the list instance itself never changes.
        /// </summary>
        public List<CardTransactionItemViewModel> Items { get; set; } = new List<CardTransactionItemViewModel>();

        public CardTransactionsViewModel(
            ILogoutService logoutService,
            IWalletManager walletManager,
            IUniverseManager universeManager,
            CardRepository cardRepository,
            ReferentialRepository referentialRepository,
            CacheRepository cacheRepository,
            IErrorHandler errorHandler,
            IAnalyticsService analyticsService)
            : base(logoutService, universeManager, walletManager, cacheRepository, referentialRepository, errorHandler, analyticsService)
        {
            _analyticsService = analyticsService ?? throw new ArgumentNullException(nameof(analyticsService));
            _walletManager = walletManager ?? throw new ArgumentNullException(nameof(walletManager));
            _cardRepository = cardRepository ?? throw new ArgumentNullException(nameof(cardRepository));
            this.universeManager = universeManager ?? throw new ArgumentNullException(nameof(universeManager));
        }

        public bool ShouldDisplayExpiration
        {
            get => shouldDisplayExpiration;
            private set
            {
                shouldDisplayExpiration = value;
                RaisePropertyChanged(nameof(ShouldDisplayExpiration));
            }
        }

        public AsyncCommand RefreshAsyncCommand => _refreshCommand ??
            (_refreshCommand = new AsyncCommand(RefreshSafeAsync, CanRefresh));

        public override void SetNavigationData(object parameter)
        {
            // Reset first, so a navigation with no parameter or a parameter of another type cannot
            // reuse a decision left over from an earlier navigation.
            _prolongDecision = default;

            if (parameter == default)
                return;

            // Also accepts subclasses of YesNoParameter, because the check is IsAssignableFrom on
            // the runtime type.
            if (typeof(YesNoParameter).IsAssignableFrom(parameter.GetType()) == false)
                return;

            this._prolongDecision = (YesNoParameter)parameter;
        }

        /// <summary>
        /// Loads the balance, then the transactions of its product. A yes from the prolong prompt
        /// first renews the transaction it was given, once.
        /// </summary>
        protected override async Task LoadDataAsync()
        {
            await base.LoadDataAsync();

            // A null decision or a negative outcome both skip the renewal, because the
            // null-conditional gives null and null is not equal to true.
            if (_prolongDecision?.IsDecisionOutcomeAffirmative == true)
            {
                // The transaction comes back through the navigation parameters as JSON.
                var transaction = JToken.FromObject(_prolongDecision.TargetedObjectModel).ToObject<CardTransactionDto>();
                // Cleared before the renewal so that a later refresh, which reruns this method,
                // does not renew the same transaction again, even if this renewal throws.
                _prolongDecision = default;
                await RenewTransaction(transaction);
            }

            await LoadTransactions();
        }

        /// <summary>
        /// Renews the e-credit of the transaction on the user's active card, then shows the success
        /// screen. The next transactions request skips the cache so the list shows the renewal.
        /// </summary>
        private async Task RenewTransaction(CardTransactionDto transaction)
        {
            var userCards = await _cardRepository.GetUserCards();
            // The CSN of the first card whose status is Active; it is null when there is no active
            // card or the response has no data, and it is passed on unchanged.
            var csn = userCards.Data?.FirstOrDefault(c => c.Status == UserCardStatus.Active)?.Csn;

            var renewResponse = await _cardRepository.RenewCardTransaction(InAppConfig.ProductClass, csn, transaction.OriginalEcreditRef);
            if (renewResponse.HasError)
            {
                // Throwing here stops LoadDataAsync before LoadTransactions, so the list is not
                // reloaded in that run.
                throw new Models.Exceptions.Cards.CardTransactionsException(renewResponse.Errors);
            }

            // Set only after a successful renewal, so the transactions request that follows in
            // LoadDataAsync bypasses the cache and shows the renewed transaction.
            _shouldNotUseCacheForTransactions = true;
            ShowInterstitialCommand.Execute(new InterstitialParameter()
            {
                ScreenName = ScreenName.ProlongDecisionSuccess,
            });
        }

        private bool CanRefresh()
        {
            // Keeps the refresh command disabled while a load is in progress.
            return IsLoading == false;
        }

        private async Task LoadTransactions()
        {
            // Emptied before the request, so entries from the previous load are never mixed with
            // the new ones.
            Items.Clear();

            var cardTransactionsResponse = await _cardRepository.GetTransactions(Balance.ProductCode, _shouldNotUseCacheForTransactions);
            // Reset right after the request, whatever its outcome, so at most one request bypasses
            // the cache per renewal.
            _shouldNotUseCacheForTransactions = false;

            if (cardTransactionsResponse.HasError)
            {
                throw new Models.Exceptions.Cards.CardTransactionsException(cardTransactionsResponse.Errors);
            }

            // With null data and no error the list stays empty, and the change is still raised
            // below.
            if (cardTransactionsResponse.Data != null)
            {
                var items = new List<CardTransactionItemViewModel>();

                foreach (var transaction in cardTransactionsResponse.Data)
                {
                    // Each item gets a reference to this page view model along with its
                    // transaction.
                    items.Add(new CardTransactionItemViewModel(transaction, this));
                }

                Items.AddRange(items);
            }

            RaisePropertyChanged(nameof(Items));
        }

        /// <summary>
        /// A refresh runs the whole LoadDataAsync: the balance, then the transactions.
        /// </summary>
        private Task RefreshSafeAsync()
        {
            return SafeExecute(() => RefreshAsync(), true);
        }

        private async Task RefreshAsync()
        {
            await LoadDataAsync();
        }
    }
}
