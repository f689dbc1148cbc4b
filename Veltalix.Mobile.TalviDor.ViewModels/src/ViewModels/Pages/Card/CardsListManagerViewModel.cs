/*
 * Lists the user's cards for management and works out, for each card, which payment-wallet button
 * to show. LoadDataAsync fetches the cards, keeps them in the private userCards list and fills
 * UserCardsItems with matching item view models, both sorted with the latest expiration date
 * first, resets the selection to the first card and then calls SetPaymentInformationAsync.
 * SetPaymentInformationAsync asks the payment facade for each card's visual and digital status
 * concurrently and publishes PaymentButtons. SubscribeToWallet and UnsubscribeFromWallet attach
 * and detach a handler that recomputes PaymentButtons when the facade reports a status change for
 * one of the loaded cards. The block, suspend, activate and wallet commands act on the card at
 * CurrentUserCardIndex.
 */
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.Framework.Helpers;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.BusinessObjects;
using Veltalix.Mobile.TalviDor.Models.DTO.Response;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Base;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Carousel;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Veltalix.Mobile.TalviDor.Models.DTO.Card;
using Veltalix.Mobile.TalviDor.Models.Enums.Card;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Exceptions;
using Veltalix.Mobile.TalviDor.Models.Exceptions.Cards;
using GalaSoft.MvvmLight.Command;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Card
{
    public class CardsListManagerViewModel : ViewModelBase
    {
        private readonly CardRepository cardRepository;
        private readonly IPaymentFacade paymentFacade;
        private readonly IAnalyticsService analyticsService;
        /// <summary>
        /// The last loaded cards; the wallet event handler and SetPaymentInformationAsync read this
        /// field, not the local of the same name in LoadDataAsync.
        /// </summary>
        private List<UserCard> userCards = new List<UserCard>();

        private AsyncCommand navigateToNativeWalletCommand;

        /// <summary>
        /// Refilled in place on each load, followed by a change notification, because the
        /// getter-only list instance never changes.
        /// </summary>
        public List<UserCardsItemViewModel> UserCardsItems { get; } = new List<UserCardsItemViewModel>();

        public CardsListManagerViewModel(ILogoutService logoutService, IPaymentFacade paymentFacade, IUniverseManager universeManager, CacheRepository cacheRepository, ReferentialRepository referentialRepository, CardRepository cardRepository, IErrorHandler errorHandler, IAnalyticsService analyticsService)
            : base(logoutService, universeManager, cacheRepository, referentialRepository, errorHandler, analyticsService)
        {
            this.analyticsService = analyticsService ?? throw new ArgumentNullException(nameof(analyticsService));
            // Tracked once per construction, not per load.
            this.analyticsService.TrackEvent(AnalyticsStrings.PageViewCardsList);
            this.cardRepository = cardRepository;
            this.paymentFacade = paymentFacade;
            ActivateCardCommand = new SyncCommand(ActivateCard);
            SuspendCardCommand = new SyncCommand(SuspendCard);
            BlockCardCommand = new SyncCommand(BlockCard);
        }

        public AsyncCommand NavigateToNativeWalletAsyncCommand
        {
            get => navigateToNativeWalletCommand ?? (navigateToNativeWalletCommand = new AsyncCommand(NavigateToWalletSafeAsync));
            set => navigateToNativeWalletCommand = value;
        }

        /// <summary>
        /// Position in UserCardsItems of the selected card; the commands index with it directly, so
        /// it must be in range, and with an empty list they throw ArgumentOutOfRangeException.
        /// </summary>
        public int CurrentUserCardIndex { get; set; }
        
        public SyncCommand BlockCardCommand { get; private set; }
        public SyncCommand SuspendCardCommand { get; private set; }
        public SyncCommand ActivateCardCommand { get; private set; }
        public string NoCardsText => Strings.User_Cards_No_Data;
        public bool SupressFirstRun { get; set; } = false;
        public CardManagementStartPoint StartPoint { get; set; } = CardManagementStartPoint.Menu;
        /// <summary>
        /// One entry per loaded card whose visual has a payment button other than None, in the
        /// order of the cards.
        /// </summary>
        public List<(string CSN, PaymentButtonType PaymentButton, DigitalCardStatus CardStatus)> PaymentButtons { get; set; }

        public override void SetNavigationData(object parameter)
        {
            if (parameter == null)
            {
                return;
            }

            // Parses the parameter's string form, so either an enum value (its ToString gives the
            // name) or a name or number string works; an unknown name makes Enum.Parse throw
            // ArgumentException.
            StartPoint = (CardManagementStartPoint)Enum.Parse(typeof(CardManagementStartPoint), parameter.ToString());

            if (StartPoint == CardManagementStartPoint.RequestCardStatusChangeCompleted)
            {
                SupressFirstRun = true;
            }

            // Failed and lock outcomes also set
            // GoBackToMainScreenAfterPushingErrorScreenCloseButton, which a completed change does
            // not.
            if (StartPoint == CardManagementStartPoint.RequestCardStatusChangeFailed ||
                StartPoint == CardManagementStartPoint.RequestCardStatusChangeLock)
            {
                GoBackToMainScreenAfterPushingErrorScreenCloseButton = true;
                SupressFirstRun = true;
            }
        }

        /// <summary>
        /// A new command is built on every read of this property.
        /// </summary>
        public SyncCommand GoBackCommand => new SyncCommand(() =>
        {
            // Only the Menu start point reopens the menu; every other start point goes to the home
            // page.
            if (StartPoint == CardManagementStartPoint.Menu)
            {
                OpenMenuCommand.Execute();
                return;
            }

            Navigate<HomeViewModel>();
        });

        public void SubscribeToWallet()
        {
            // Runs without being awaited; any exception goes to the IErrorHandler resolved from
            // the SimpleIoc container.
            new AsyncCommand(SubscribeToWalletAsync)
                .ExecuteAsync().FireAndForgetSafeAsync(GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<IErrorHandler>());
        }

        /// <summary>
        /// Must pair with SubscribeToWallet, because adding the handler twice would register it
        /// twice.
        /// </summary>
        public void UnsubscribeFromWallet()
        {
            new AsyncCommand(UnSubscribeToWalletAsync)
                .ExecuteAsync().FireAndForgetSafeAsync(GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<IErrorHandler>());
        }

        protected override async Task LoadDataAsync()
        {
            // These locals shadow the field of the same name; the field is replaced only after the
            // response has been checked.
            List<UserCard> userCards = new();
            List<UserCardsItemViewModel> userCardsViewModels = new();

            ResponseContainer<List<UserCard>> responseContainer = await cardRepository.GetUserCards(true);

            // An error or null data throws CardsResponseException with the response errors, and
            // the lists from the previous load stay as they were.
            if (!responseContainer.HasError && responseContainer.Data != null)
            {
                int count = responseContainer.Data.Count;
                userCards.AddRange(responseContainer.Data);
                for (int i = 0; i < count; i++)
                {
                    UserCard userCard = responseContainer.Data[i];
                    userCardsViewModels.Add(new UserCardsItemViewModel(userCard.Status, userCard.Csn,
                        userCard.ExpirationDate));
                }
            } 
            else throw new CardsResponseException(responseContainer?.Errors);

            this.userCards.Clear();
            // Latest expiration date first; for example, expiries in 2027 and in 2029 put the 2029
            // card at index 0.
            this.userCards.AddRange(userCards.OrderByDescending(o => o.ExpirationDate).ToList());

            UserCardsItems.Clear();
            UserCardsItems.AddRange(userCardsViewModels.OrderByDescending(o => o.ExpirationDate).ToList());
            RaisePropertyChanged(nameof(UserCardsItems));

            // Points the selection back at the first card, which is the one that expires last.
            CurrentUserCardIndex = 0;

            // Runs after the field is replaced, because it iterates userCards.
            await SetPaymentInformationAsync(CancellationToken.None);
        }
        
        private async Task SubscribeToWalletAsync()
        {
            paymentFacade.DigitalCardStatusChanged += ProviderOnDigitalCardStatusChanged;
        }
        
        private async Task UnSubscribeToWalletAsync()
        {
            paymentFacade.DigitalCardStatusChanged -= ProviderOnDigitalCardStatusChanged;
        }
        
        private void ProviderOnDigitalCardStatusChanged(object sender, PaymentDigitalizationEventArgs e)
        {
            // Ignores a null argument and any status change for a CSN that is not among the loaded
            // cards.
            if (e == null || userCards.Any(uc => uc.Csn == e.Csn) == false)
            {
                return;
            }
            
            // Recomputes the buttons for all cards, not only the card whose status changed.
            new AsyncCommand(UpdateWalletInformationAsync)
                .ExecuteAsync().FireAndForgetSafeAsync(GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<IErrorHandler>());
        }

        private async Task UpdateWalletInformationAsync()
        {
            await SetPaymentInformationAsync(CancellationToken.None);
        }
        
        private Task NavigateToWalletSafeAsync()
        {
            return SafeExecute(() => NavigateToWalletAsync(), true);
        }

        private Task NavigateToWalletAsync()
        {
            return NavigateToWalletAsync(CancellationToken.None);
        }

        private async Task NavigateToWalletAsync(CancellationToken cancellationToken)
        {
            var selectedCsn = UserCardsItems[CurrentUserCardIndex].Csn;
            
            // The CSN taken from the selected item must also exist in the loaded card list,
            // otherwise a GeneralPaymentException is thrown before the facade is called.
            if (userCards.Any(uc => uc.Csn == selectedCsn) == false)
            {
                throw new GeneralPaymentException(ContactLessPayment.Error, "Cannot obtain in-memory card from viewmodel csn");
            }

            try
            {
               await paymentFacade.NavigateToPaymentAsync(selectedCsn, cancellationToken);
            }
            catch (GeneralPaymentException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        
        private async Task SetPaymentInformationAsync(CancellationToken cancellationToken)
        {
            analyticsService.TrackEvent(AnalyticsStrings.WalletSetPaymentInformation);

            List<Task> allRequests = new List<Task>();
            // Keeps each card with its two tasks so that the results can be matched back to the
            // card after the wait.
            var tasks = new List<(UserCard card, Task<PaymentCardVisual> paymentCardVisualTask, Task<DigitalCardStatus> getDigitalCardStatus)>();

            // this cycle starts both tasks of every card so that they run concurrently
            // https://stackoverflow.com/questions/25744232/getting-async-tasks-to-run-in-run-concurrently-using-task-whenall-and-enumerab
            foreach (var card in userCards)
            {
                // Both calls are started before any await, so the requests for all cards run at
                // the same time.
                var paymentCardVisualTask = paymentFacade.GetPaymentCardVisualAsync(card, cancellationToken);
                var digitalCardStatusTask = paymentFacade.GetDigitalCardStatusAsync(card, cancellationToken);
                
                allRequests.Add(paymentCardVisualTask);
                allRequests.Add(digitalCardStatusTask);

                tasks.Add(new (card, paymentCardVisualTask, digitalCardStatusTask));
            }

            // If any request fails, this await throws and PaymentButtons keeps its previous value.
            await Task.WhenAll(allRequests);

            List<(string csn, PaymentButtonType, DigitalCardStatus)> cards = new ();

            // this cycle obtains data from the already created awaitables 
            foreach (var (userCard, getPaymentCardVisualTask, getDigitalCardStatusTask) in tasks)
            {
                // These tasks have already finished, so the await only reads the result.
                var visual = await getPaymentCardVisualTask;
                var digitalCardStatus = await getDigitalCardStatusTask;

                // Checked once per card after its results are read; with CancellationToken.None,
                // which every caller here passes, it never throws.
                cancellationToken.ThrowIfCancellationRequested();

                // For example, with three cards where one visual reports None, PaymentButtons gets
                // two entries.
                if (visual.PaymentButton != PaymentButtonType.None)
                {
                    cards.Add((userCard.Csn, visual.PaymentButton, digitalCardStatus));
                }
            }

            // Replaced as a new list rather than updated in place, then announced with a change
            // notification.
            PaymentButtons = cards;

            RaisePropertyChanged(nameof(PaymentButtons));
        }
        
        private void BlockCard()
        {
            // Passes the selected card's CSN and the block action to the action manager page;
            // SuspendCard and ActivateCard do the same with their own actions.
            Navigate<CardActionManagerViewModel, CardActionManagerNavigationParameter>(new CardActionManagerNavigationParameter()
            {
                Csn = UserCardsItems[CurrentUserCardIndex].Csn,
                ActionType = CardManagementActionType.Block
            });
        }

        private void SuspendCard()
        {
            Navigate<CardActionManagerViewModel, CardActionManagerNavigationParameter>(new CardActionManagerNavigationParameter()
            {
                Csn = UserCardsItems[CurrentUserCardIndex].Csn,
                ActionType = CardManagementActionType.Suspend
            });
        }
        
        private void ActivateCard()
        {
            Navigate<CardActionManagerViewModel, CardActionManagerNavigationParameter>(new CardActionManagerNavigationParameter()
            {
                Csn = UserCardsItems[CurrentUserCardIndex].Csn,
                ActionType = CardManagementActionType.Activate
            });
        }
    }
}
