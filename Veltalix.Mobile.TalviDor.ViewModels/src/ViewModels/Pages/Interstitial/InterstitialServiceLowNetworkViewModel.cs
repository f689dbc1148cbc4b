/*
 * Describes the error screen shown on a weak network connection. The title and description come
 * from Strings, the image is the no_network bundle, and the single button reads OK. Every value is
 * expression-bodied, so each read fetches the resource text again.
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
    public class InterstitialServiceLowNetworkViewModel : InterstitialViewModelBase
    {
        public InterstitialServiceLowNetworkViewModel(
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

        public override string TitleLabel => Strings.Error_LowNetwork_Title;
        /// <summary>
        /// Image names are plain strings, so a misspelled name is not caught by the compiler.
        /// </summary>
        public override string BundleImage => "no_network";
        public override string DescriptionHtmlLabel => Strings.Error_LowNetwork_Description;
        public override string CloseButtonLabel => Strings.Button_Ok_Text;
    }
} 
