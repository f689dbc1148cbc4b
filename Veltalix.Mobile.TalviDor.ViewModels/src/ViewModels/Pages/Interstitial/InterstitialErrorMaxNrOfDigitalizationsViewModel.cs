/*
 * Describes the error screen shown when the digitization tokens are used up. The title and message
 * come from the Strings resources, the image is the shared error_occured bundle, and the single
 * button reads OK. It keeps every default of InterstitialViewModelBase, so there is no interaction
 * button.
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
	public class InterstitialErrorMaxNrOfDigitalizationsViewModel : InterstitialViewModelBase
	{
		public InterstitialErrorMaxNrOfDigitalizationsViewModel(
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
        /// Expression-bodied, so each read goes back to Strings instead of caching the text at
        /// construction.
        /// </summary>
        public override string TitleLabel => Strings.Digitization_Tokens_Consumed_Title;
        public override string BundleImage => "error_occured";
        public override string DescriptionHtmlLabel => Strings.Digitization_Tokens_Consumed_Message;
        public override string CloseButtonLabel => Strings.Button_Ok_Text;
    }
} 
