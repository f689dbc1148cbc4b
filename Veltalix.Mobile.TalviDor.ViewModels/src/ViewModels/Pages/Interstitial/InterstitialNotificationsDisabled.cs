/*
 * Describes the screen telling the user that notifications are turned off and asking them to
 * enable them in the phone settings. It uses fixed French texts and the shared error_occured
 * image.
 */
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Interstitial.Base;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Interstitial
{
    public class InterstitialNotificationsDisabled : InterstitialViewModelBase
    {
        public InterstitialNotificationsDisabled(
            IDeviceInformations deviceInformations,
            ILogoutService logoutService,
            IUniverseManager universeManager,
            ReferentialRepository referentialRepository,
            CacheRepository cacheRepository,
            IErrorHandler errorHandler,
            IAnalyticsService analyticsService)
            : base(deviceInformations, logoutService, universeManager, referentialRepository, cacheRepository, errorHandler, analyticsService)
        { }

        public override string TitleLabel => "Activer les notifications";
        public override string DescriptionHtmlLabel => "Vos notifications TalviDor sont inactives. Pour recevoir les notifications liées à vos préférences, allez dans les réglages de votre téléphone et activer les notifications TalviDor.";
        /// <summary>
        /// The close button carries the same text as the title. No InteractionButtonLabel is
        /// overridden, so this close button is the only labelled button on the screen.
        /// </summary>
        public override string CloseButtonLabel => "Activer les notifications";
        public override string BundleImage => "error_occured";
    } 
} 
