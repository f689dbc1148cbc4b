/*
 * Describes the screen shown when the user's session has expired, with a title from Strings, the
 * expired_session image and a re-login button text. It keeps every virtual default of the base.
 */
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Interstitial.Base;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Interstitial
{
    public class InterstitialSessionExpiredViewModel : InterstitialViewModelBase
    {
        public InterstitialSessionExpiredViewModel(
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

        public override string TitleLabel => Strings.Error_Session_Expired_Title;

        public override string BundleImage => "expired_session";

        /// <summary>
        /// An empty string rather than null, so the screen shows only the title and image with no
        /// message text.
        /// </summary>
        public override string DescriptionHtmlLabel => string.Empty;

        /// <summary>
        /// Unlike the other error screens, which use the OK text, the button is labelled for
        /// logging in again.
        /// </summary>
        public override string CloseButtonLabel => Strings.Button_ReLogin_Text;
    }
}
