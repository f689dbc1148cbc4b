/*
 * Backs the screen that asks the user to confirm prolonging a card transaction. The description,
 * cancel and confirm texts come from Strings and are read once when the instance is built; the
 * title and image are left null. ProlongDecisionYesCommand records an analytics event and then
 * returns to CardTransactionsViewModel, handing over the YesNoParameter it was executed with.
 */
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Card;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Interstitial.Base;
using Veltalix.Mobile.TalviDor.ViewModels.Parameters;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Interstitial
{
    public class InterstitialProlongDecisionViewModel : InterstitialViewModelBase
    {
        private readonly IAnalyticsService _analyticsService;

        /// <summary>
        /// These get-only overrides have no initializers, so both return null and the screen shows
        /// no title text and no image.
        /// </summary>
        public override string TitleLabel { get; }
        public override string BundleImage { get; }
        public override string DescriptionHtmlLabel { get; } = Strings.Prolong_Decision_Message;
        public override string CloseButtonLabel { get; } = Strings.Common_Button_Cancel;
        public override string InteractionButtonLabel { get; } = Strings.Confirm;

        private SyncCommand _prolongDecisionYesCommand;
        /// <summary>
        /// Expression-bodied, so every read builds a new SyncCommand. The event is tracked before
        /// navigating back, so it is recorded even if the navigation throws.
        /// </summary>
        public SyncCommand<YesNoParameter> ProlongDecisionYesCommand => new SyncCommand<YesNoParameter>(e =>
        {
            _analyticsService.TrackEvent(AnalyticsStrings.ClickProlongTransactionDecisionYes);
            this.BackTo<CardTransactionsViewModel, YesNoParameter>(e);
        });

        public InterstitialProlongDecisionViewModel(IDeviceInformations deviceInformations,
            ILogoutService logoutService,
            IUniverseManager universeManager,
            ReferentialRepository referentialRepository,
            CacheRepository cacheRepository,
            IErrorHandler errorHandler,
            IAnalyticsService analyticsService
            )
            : base(deviceInformations, logoutService, universeManager, referentialRepository, cacheRepository, errorHandler, analyticsService)
        {
            _analyticsService = analyticsService;
        }
    }
}
