/*
 * The confirmation page shown after a card is added to the wallet. SetNavigationData stores the
 * card parameter. LoadDataAsync sets the title and tracks the event for that card. The cancel
 * command tracks the return and goes back to the cards list page. Cleanup clears the parameter and
 * the title so the next visit starts empty.
 */
using System.Threading.Tasks;
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.GlobalParameters;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Card;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Global
{
    public class ApplePaySuccessViewModel : ViewModelBase
    {
        private readonly IAnalyticsService _analyticsService;
        private CardParameter _cardParameter;
        private string _title;

        public ApplePaySuccessViewModel(
            ILogoutService logoutService,
            IUniverseManager universeManager,
            CacheRepository cacheRepository,
            ReferentialRepository referentialRepository,
            IErrorHandler errorHandler,
            IAnalyticsService analyticsService)
            : base(logoutService, universeManager, cacheRepository, referentialRepository, errorHandler, analyticsService)
        {
            _analyticsService = analyticsService;
        }

        /// <summary>
        /// A new command is built on every read.
        /// </summary>
        public IAsyncCommand CancelAsyncCommand => new AsyncCommand(() => ExecuteCancelAsync());

        public string Title
        {
            get => _title;
            private set => Set(ref _title, value);
        }

        /// <summary>
        /// The cast throws if the parameter is another type. A null parameter is allowed, because
        /// the analytics calls read it with ?.
        /// </summary>
        public override void SetNavigationData(object parameter)
        {
            _cardParameter = (CardParameter)parameter;
        }

        protected override async Task LoadDataAsync()
        {
            // The title is set through the property, so a bound view is notified of the change
            // even when it was bound before loading.
            Title = Strings.Added_To_Wallet_Title;
            _analyticsService.TrackEvent(AnalyticsStrings.ApplePayAddedToWallet(_cardParameter?.CardRef));

            // The method finishes synchronously; awaiting the completed task only meets the async
            // signature.
            await System.Threading.Tasks.Task.CompletedTask;
        }

        public override void Cleanup()
        {
            base.Cleanup();
            // Both fields are reset directly, so no change notification is raised. The next load
            // sets the title again through the property.
            _cardParameter = null;
            _title = string.Empty;
        }

        /// <summary>
        /// The event is tracked before navigating back, while _cardParameter still holds the value
        /// from navigation. If no parameter was given, the event gets a null card reference.
        /// </summary>
        private async Task ExecuteCancelAsync()
        {
            _analyticsService.TrackEvent(AnalyticsStrings.ApplePayGoBackToCardDetailsAfterAddingToWallet(_cardParameter?.CardRef));
            BackTo<CardsListManagerViewModel>();
            await System.Threading.Tasks.Task.CompletedTask;
        }
    }
}
