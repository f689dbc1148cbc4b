/*
 * Describes the error screen for incorrect user input, reusing the unknown-error title, the
 * error_occured image and the OK button text from Strings.
 */
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Interstitial.Base;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Localization;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Interstitial
{
    public class InterstitialInputDataViewModel : InterstitialViewModelBase
    {
        public InterstitialInputDataViewModel(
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
        /// Shares its title resource with InterstitialUnknownErrorViewModel, so both screens open
        /// with the same heading.
        /// </summary>
        public override string TitleLabel => Strings.Error_Unknown_Title;
       
        public override string BundleImage => "error_occured";

        /// <summary>
        /// Unlike the title and button, this message is a fixed French literal rather than a
        /// Strings entry, so it stays the same whatever resources are loaded.
        /// </summary>
        public override string DescriptionHtmlLabel => "Les informations saisies sont incorrectes. Veuillez corriger votre saisie.";

        public override string CloseButtonLabel => Strings.Button_Ok_Text;


    }
}
