/*
 * Shows the result of a card action using the CSN and action type passed from the action page, and
 * offers a way back to the cards list. Its only state is that navigation parameter.
 */
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.TalviDor.Models.DTO.Card;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;
using Veltalix.Mobile.Framework.Error;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Card
{
    public class CardResultManagerViewModel : ViewModelBase
    {
        public CardResultManagerViewModel(ILogoutService logoutService,
            IUniverseManager universeManager,
            CacheRepository cacheRepository,
            ReferentialRepository referentialRepository,
            IErrorHandler errorHandler,
            IAnalyticsService analyticsService) : base(logoutService,
                universeManager,
                cacheRepository,
                referentialRepository,
                errorHandler,
                analyticsService)
        {
        }

        #region Properties

        /// <summary>
        /// Filled by SetNavigationData from the parameter built in CardActionManagerViewModel.
        /// </summary>
        public CardResultNavigationParameter CardResultNavigationParameterData { get; set; }

        #endregion

        #region Commands

        /// <summary>
        /// A new command is built on every get. It goes back to CardsListManagerViewModel.
        /// </summary>
        public SyncCommand GoToCardsListCommand => new SyncCommand(() => { BackTo<CardsListManagerViewModel>(); });

        #endregion

        #region Privates Methods

        /// <summary>
        /// The parameter is cast without a null check, so a null parameter sets the property to
        /// null, and any other type must be a CardResultNavigationParameter.
        /// </summary>
        public override void SetNavigationData(object parameter)
        {
            CardResultNavigationParameterData = (CardResultNavigationParameter)parameter;
            RaisePropertyChanged(nameof(CardResultNavigationParameterData));
        }

        #endregion
    }
}
