/*
 * Describes an information screen about how the user's phone number is used. The title,
 * description and closing text are fixed French strings, the image is information_personnel, and
 * no button is added beyond the close button.
 */
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Interstitial.Base;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Interstitial
{
    public class InterstitialMobileInformation : InterstitialViewModelBase
    {
        public InterstitialMobileInformation(
            IDeviceInformations deviceInformations,
            ILogoutService logoutService,
            IUniverseManager universeManager,
            ReferentialRepository referentialRepository,
            CacheRepository cacheRepository,
            IErrorHandler errorHandler,
            IAnalyticsService analyticsService
        ) : base(deviceInformations, logoutService, universeManager, referentialRepository, cacheRepository, errorHandler, analyticsService)
        {
        }

        public override string TitleLabel => "Informations personnelles";

        public override string BundleImage => "information_personnel";

        /// <summary>
        /// All text here is literal rather than taken from Strings. The description contains a
        /// &lt;BR&gt; tag, which breaks the line only if the view renders DescriptionHtmlLabel as
        /// HTML.
        /// </summary>
        public override string DescriptionHtmlLabel => "Votre numéro de téléphone sera utilisé pour faciliter les échanges avec le Service Client Veltalix France.<BR>Il ne sera communiqué à quiconque et ne sera jamais employé à des fins publicitaires si vous n'avez pas donné explicitement votre accord.";

        public override string CloseButtonLabel => "Merci";
    }
}
