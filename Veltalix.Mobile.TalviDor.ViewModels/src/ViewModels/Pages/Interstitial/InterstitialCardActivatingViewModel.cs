/*
 * Supplies the fixed French title and button text of the new-card activation interstitial, and
 * pulls its description and image from the assets of the current universe.
 */
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Interstitial.Base;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Interstitial
{
    public class InterstitialCardActivatingViewModel : InterstitialViewModelBase
    {
        /// <summary>
        /// Takes the cache repository before the referential one, but hands them to the base in the
        /// base's own order, referential first.
        /// </summary>
        public InterstitialCardActivatingViewModel(IDeviceInformations deviceInformations, ILogoutService logoutService, IUniverseManager universeManager, CacheRepository cacheRepository, ReferentialRepository referentialRepository, IErrorHandler errorHandler, IAnalyticsService analyticsService ) : base(deviceInformations, logoutService, universeManager, referentialRepository, cacheRepository, errorHandler, analyticsService)
        {
        }

        public override string TitleLabel => "Activation nouvelle carte";
        public override string CloseButtonLabel => "J'ai compris";
        /// <summary>
        /// Expression-bodied, so each read asks the universe manager again and picks up a universe
        /// switch without caching.
        /// </summary>
        public override string DescriptionHtmlLabel => _universeManager.GetCurrentAssets().GetWordings(UniverseWording.Activating);
        public override string BundleImage => _universeManager.GetCurrentAssets().GetAsset(UniverseAsset.Activating);
    }
}
