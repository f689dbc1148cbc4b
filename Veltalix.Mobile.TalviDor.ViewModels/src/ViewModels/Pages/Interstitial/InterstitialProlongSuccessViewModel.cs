/*
 * Backs the screen confirming that a transaction was prolonged. Its message and OK text are read
 * once from Strings at construction, and it has no title or image. Its command records the same
 * analytics event as the decision screen, then navigates to CardTransactionsViewModel with the
 * given YesNoParameter.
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
    public class InterstitialProlongSuccessViewModel : InterstitialViewModelBase
    {
        private readonly IAnalyticsService _analyticsService;

        public override string TitleLabel { get; }
        public override string BundleImage { get; }
        public override string DescriptionHtmlLabel { get; } = Strings.Prolong_Success_Message;
        public override string CloseButtonLabel { get; } = Strings.Common_PopIn_Ok;

        private SyncCommand _prolongDecisionYesCommand;
        /// <summary>
        /// Unlike the decision screen, which calls BackTo, this command calls Navigate, so
        /// CardTransactionsViewModel is reached by a fresh navigation. The command object is
        /// rebuilt on every read.
        /// </summary>
        public SyncCommand<YesNoParameter> ProlongDecisionYesCommand => new SyncCommand<YesNoParameter>(e =>
                {
                    _analyticsService.TrackEvent(AnalyticsStrings.ClickProlongTransactionDecisionYes);
                    Navigate<CardTransactionsViewModel, YesNoParameter>(e);
                });

        public InterstitialProlongSuccessViewModel(IDeviceInformations deviceInformations,
            ILogoutService logoutService,
            IUniverseManager universeManager,
            ReferentialRepository referentialRepository,
            CacheRepository cacheRepository,
            IErrorHandler errorHandler,
            IAnalyticsService analyticsService
            )
            : base(deviceInformations, logoutService, universeManager, referentialRepository, cacheRepository, errorHandler, analyticsService)
        {
            // Kept in its own field; this constructor adds no null check of its own for the
            // service.
            _analyticsService = analyticsService;
        }
    }
}
