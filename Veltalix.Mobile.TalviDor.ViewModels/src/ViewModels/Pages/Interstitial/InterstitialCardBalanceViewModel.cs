/*
 * Describes the card-balance interstitial with a fixed title and an 'Ok' button, and looks up the
 * description wording and image in the current universe's assets on every read.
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
    public class InterstitialCardBalanceViewModel : InterstitialViewModelBase
    {
        public override string TitleLabel => "Solde de votre carte";
        public override string CloseButtonLabel => "Ok";
        /// <summary>
        /// Uses the TotalBalance wording, while the image on the next line shares the Solde asset
        /// with the day-balance interstitial.
        /// </summary>
        public override string DescriptionHtmlLabel => _universeManager.GetCurrentAssets().GetWordings(UniverseWording.TotalBalance);
        public override string BundleImage => _universeManager.GetCurrentAssets().GetAsset(UniverseAsset.Solde);

        /// <summary>
        /// Only forwards all seven services to InterstitialViewModelBase, in the same order it
        /// receives them.
        /// </summary>
        public InterstitialCardBalanceViewModel(IDeviceInformations deviceInformations, ILogoutService logoutService, IUniverseManager universeManager, ReferentialRepository referentialRepository, CacheRepository cacheRepository, IErrorHandler errorHandler, IAnalyticsService analyticsService) : base(deviceInformations, logoutService, universeManager, referentialRepository, cacheRepository, errorHandler, analyticsService)
        {
        }
    }
}
