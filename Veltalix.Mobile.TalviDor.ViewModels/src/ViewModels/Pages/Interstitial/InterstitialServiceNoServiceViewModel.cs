/*
 * Describes the error screen shown when services are unavailable, with title and description from
 * Strings, the no_service image and an OK button. It overrides only the four abstract members, so
 * every virtual default of InterstitialViewModelBase applies, including a visible close button and
 * a 140 image height.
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
    public class InterstitialServiceNoServiceViewModel : InterstitialViewModelBase
    {
        public InterstitialServiceNoServiceViewModel(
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
        /// Title and description are separate Strings entries, read again on each access.
        /// </summary>
        public override string TitleLabel => Strings.Error_Unavailable_Services_Title;
        public override string BundleImage => "no_service";
        public override string DescriptionHtmlLabel => Strings.Error_Unavailable_Services_Description;
        public override string CloseButtonLabel => Strings.Button_Ok_Text;
    }
}
