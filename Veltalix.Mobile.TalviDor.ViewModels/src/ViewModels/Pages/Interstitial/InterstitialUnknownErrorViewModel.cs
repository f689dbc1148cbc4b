/*
 * Describes the generic unknown-error screen. Its title and description come from Strings, the
 * image is error_occured, and the single button reads OK.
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
    public class InterstitialUnknownErrorViewModel : InterstitialViewModelBase
    {
        public InterstitialUnknownErrorViewModel(
                IDeviceInformations deviceInformations
            , ILogoutService logoutService
            , IUniverseManager universeManager
            , ReferentialRepository referentialRepository
            , CacheRepository cacheRepository
            , IErrorHandler errorHandler
            , IAnalyticsService analyticsService
        ) : base(deviceInformations, logoutService, universeManager, referentialRepository, cacheRepository, errorHandler, analyticsService)
        {

        }

        /// <summary>
        /// InterstitialInputDataViewModel reuses this same title resource with its own description,
        /// so changing Error_Unknown_Title changes both screens.
        /// </summary>
        public override string TitleLabel => Strings.Error_Unknown_Title;
        /// <summary>
        /// The error_occured image is also used by the input-data, digitization-limit and
        /// notifications screens.
        /// </summary>
        public override string BundleImage => "error_occured";
        public override string DescriptionHtmlLabel => Strings.Error_Unknown_Description;
        public override string CloseButtonLabel => Strings.Button_Ok_Text;
    }
}
